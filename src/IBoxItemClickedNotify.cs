/// <summary>
/// Told when a box in a promotions flyout is clicked.
/// </summary>
public interface IBoxItemClickedNotify
{
}
