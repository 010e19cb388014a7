/// <summary>
/// A grid whose contents the general filter popup narrows down.
/// </summary>
public interface IInventoryFilter
{
    InventoryFilter Filter { get; }
}
