using UnityEngine;

/// <summary>
/// The other part of MapCameraController: the elastic edge of the map bounds.
/// </summary>
public partial class MapCameraController
{
    /// <summary>
    /// Limits a camera move near the map bounds. A move further out past a bound is damped by
    /// dragDamper, and stops once the view is boundsElasticity world units past it; moves back in
    /// are left as they are.
    /// </summary>
    void ConstrainToElasticBounds(ref Vector3 movedBy)
    {
        CheckBounds();
        float worldPerPixel = (ScreenToMapPoint(Vector2.zero) - ScreenToMapPoint(new Vector2(camera.pixelWidth, 0))).magnitude / camera.pixelWidth;

        if (movedBy.x < 0)
            movedBy.x = ConstrainElastic(movedBy.x, BoundsScreenLeft, worldPerPixel);
        else if (movedBy.x > 0)
            movedBy.x = ConstrainElastic(movedBy.x, BoundsScreenRight, worldPerPixel);

        if (movedBy.y > 0)
            movedBy.y = ConstrainElastic(movedBy.y, BoundsScreenTop, worldPerPixel);
        else if (movedBy.y < 0)
            movedBy.y = ConstrainElastic(movedBy.y, BoundsScreenBottom, worldPerPixel);
    }

    /// <summary>
    /// screenMargin is the CheckBounds value of the edge the move heads for: negative pixels past
    /// the bound.
    /// </summary>
    float ConstrainElastic(float move, float screenMargin, float worldPerPixel)
    {
        if (screenMargin >= 0)
            return move;

        if (-screenMargin * worldPerPixel >= boundsElasticity)
            return 0f;

        return move * dragDamper;
    }
}
