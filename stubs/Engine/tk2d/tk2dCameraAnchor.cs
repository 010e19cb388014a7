// Stand-in for 2D Toolkit's camera anchor: holds its camera, anchor point and pixel offset, and puts its
// transform at that point of the camera's screen extents.
using UnityEngine;

public class tk2dCameraAnchor : MonoBehaviour
{
    public Camera AnchorCamera;
    public tk2dBaseSprite.Anchor AnchorPoint = tk2dBaseSprite.Anchor.MiddleCenter;
    public Vector2 AnchorOffsetPixels = Vector2.zero;

    /// <summary>
    /// Moves the transform to the anchor point plus the offset; z is kept. Without a camera that has a
    /// tk2dCamera the transform stays where it is.
    /// </summary>
    public void ForceUpdateTransform()
    {
        if (AnchorCamera == null)
        {
            return;
        }
        tk2dCamera camera = AnchorCamera.GetComponent<tk2dCamera>();
        if (camera == null)
        {
            return;
        }
        Rect extents = camera.ScreenExtents;
        float x = extents.x + extents.width / 2f;
        float y = AnchorPoint == tk2dBaseSprite.Anchor.UpperCenter ? extents.y + extents.height : extents.y + extents.height / 2f;
        transform.localPosition = new Vector3(x + AnchorOffsetPixels.x, y + AnchorOffsetPixels.y, transform.localPosition.z);
    }
}
