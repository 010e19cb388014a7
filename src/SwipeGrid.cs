/// <summary>
/// A paged grid of swipe elements; everything it does is PagedGrid's.
/// </summary>
public class SwipeGrid : PagedGrid
{
}
