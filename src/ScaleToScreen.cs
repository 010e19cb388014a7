/*
 * On Awake, scales the target sprite by the ratio of the camera's screen width to its native
 * width.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/UI/Scale To Screen")]
public class ScaleToScreen : MonoBehaviour
{
    public tk2dSprite ResizeTarget;

	void Awake ()
    {
        Resize();
	}

    void Start()
    {
    }

    void Update()
    {
    }

    void Resize()
    {
        tk2dCamera camera = Managers.ScreenMgr.ActiveCamera;
        // With a screen 2048 units wide and a native width of 1024, both axes are scaled by 2,
        // because the height uses the width ratio too.
        float sizeRatio = camera.ScreenExtents.width / camera.nativeResolutionWidth;
        float scaleRatio = sizeRatio;
        if (ResizeTarget == null)
        {
            Debug.Log("Error resizing");
            return;
        }

        ResizeTarget.scale = new Vector3(sizeRatio, scaleRatio, 1);

    }
}
