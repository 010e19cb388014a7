/// <summary>
/// Popup offering the premium currency packages; the store controller and the map open it when
/// war bonds are needed.
/// </summary>
public class BuyWarBondPopup : Popup
{
}
