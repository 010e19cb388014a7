// Stand-in for 2D Toolkit's camera: one unit is one pixel, the origin is the screen's centre. The native
// resolution holds what is set on it (the screen size unless set). It requires the engine's Camera.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
    public float nativeResolutionWidth = Screen.width;
    public float nativeResolutionHeight = Screen.height;

    /// <summary>
    /// The screen size in pixels.
    /// </summary>
    public Vector2 ScaledResolution
    {
        get { return new Vector2(Screen.width, Screen.height); }
    }

    /// <summary>
    /// The visible area, centred on the origin.
    /// </summary>
    public Rect ScreenExtents
    {
        get { return new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height); }
    }

    /// <summary>
    /// The area of the native resolution, centred on the origin.
    /// </summary>
    public Rect NativeScreenExtents
    {
        get { return new Rect(-nativeResolutionWidth / 2f, -nativeResolutionHeight / 2f, nativeResolutionWidth, nativeResolutionHeight); }
    }
}
