// Stand-in for 2D Toolkit's sprite collection size: how texture pixels map to units. The only size used is
// the tk2dCamera's, one pixel per unit.
public class tk2dSpriteCollectionSize
{
    public static tk2dSpriteCollectionSize ForTk2dCamera()
    {
        return new tk2dSpriteCollectionSize();
    }
}
