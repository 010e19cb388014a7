// Stand-in for 2D Toolkit's sliced sprite: a tk2dBaseSprite that holds its dimensions.
using UnityEngine;

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions;

    /// <summary>
    /// Local bounds: the dimensions times the sprite's scale.
    /// </summary>
    public override Bounds GetBounds()
    {
        return new Bounds(Vector3.zero, Vector3.Scale(new Vector3(dimensions.x, dimensions.y, 0f), scale));
    }
}
