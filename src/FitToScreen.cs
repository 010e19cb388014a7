/*
 * Stretches a sliced sprite to the active camera's screen width, height or both, keeping the other
 * dimension as it is. Awake tries once. If the managers or camera aren't ready, the component
 * marks itself dirty, and Update retries each frame until Resize succeeds.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/UI/Fit To Screen")]
public class FitToScreen : MonoBehaviour {

    public tk2dSlicedSprite ResizeTarget;
    public bool FitWidth;
    public bool FitHeight;

    private bool _isDirty = false;

    private void Awake()
    {
        // Try to resize only if the managers are ready.
        _isDirty = !Resize();
    }

    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {
        if (_isDirty)
        {
            _isDirty = !Resize();
        }
    }

    public bool Resize()
    {
        // Returns false without making changes, so the caller retries later.
        if (!DorvaDex.AbstractManagers.IsReady)
        {
            return false;
        }

        tk2dCamera tk2dCam = Managers.ScreenMgr.ActiveCamera;
        if (tk2dCam == null)
        {
            return false;
        }

        // Falls back to a sliced sprite on this object when none is assigned.
        if (ResizeTarget == null)
        {
            ResizeTarget = gameObject.GetComponent<tk2dSlicedSprite>();
        }

        // Screen extents are rounded up; for example, a width of 1023.4 becomes 1024.
        float width = FitWidth ? Mathf.Ceil(tk2dCam.ScreenExtents.width) : ResizeTarget.dimensions.x;
        float height = FitHeight ? Mathf.Ceil(tk2dCam.ScreenExtents.height) : ResizeTarget.dimensions.y;

        ResizeTarget.dimensions = new Vector3(width, height);

        return true;
    }
}
