/*
 * Replaces the slide with a two-step scale animation. The panel first widens from minScale to full
 * width while staying thin. Then it grows to full height, and at the same time a screen-sized
 * cover fades out. Closing collapses the height back to minScale and then uses the base
 * HideComplete to run the callback. iTween calls "ShowComplete", "VerticalComplete" and
 * "AnimationCallback" by name.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Tyrant/UI/Scale In - Techy")]
public class ScaleInTechy : ScaleIn
{
    public GameObject fadeCover;
    public float vertSpeed = 0.1f;

    protected override void DoAnimationShow()
    {
        if (fadeCover != null)
        {
            // The cover is moved under this panel, placed 500 units toward the camera, and sized
            // to the screen extents. It starts at half alpha.
            fadeCover.transform.parent = this.transform;
            fadeCover.transform.localPosition = new Vector3(0, 0, -500);
            tk2dCamera camera = Managers.ScreenMgr.ActiveCamera;
            fadeCover.transform.localScale = new Vector3 (camera.ScreenExtents.width, camera.ScreenExtents.height, 1);
            fadeCover.SetActive(true);
            fadeCover.renderer.material.SetColor("_TintColor", new Color(1.0f, 1.0f, 1.0f, 0.5f));
        }

        // Step one: the panel starts at minScale on both axes and widens only along x.
        transform.localScale = new Vector3(minScale, minScale, 1);
        Hashtable args = new Hashtable();
        args.Add("scale", new Vector3(1, minScale, 1));
        args.Add("easetype", iTween.EaseType.easeOutQuad);
        args.Add("time", scaleSpeed);
        args.Add("oncomplete", "ShowComplete");
        iTween.ScaleTo(gameObject, args);
    }

    /// <summary>
    /// Step two shows the children and starts the fade and the vertical growth together, and both
    /// use vertSpeed.
    /// </summary>
    protected override void ShowComplete()
    {
        ShowListedChildren(true);
        FadeCover();
        Hashtable args = new Hashtable();
        args.Add("scale", Vector3.one);
        args.Add("time", vertSpeed);
        args.Add("oncomplete", "VerticalComplete");
        iTween.ScaleTo(gameObject, args);
    }

    void VerticalComplete()
    {
        if (fadeCover != null)
        {
            // The cover is deactivated only after the vertical growth ends, so it is gone once the
            // panel reaches full size.
            fadeCover.SetActive(false);
        }
    }

    void FadeCover()
    {
        // Sends values from 0.5 down to 0 to AnimationCallback, which writes them into the cover's
        // tint alpha.
        Hashtable args = new Hashtable();
        args.Add("from", 0.5f);
        args.Add("to", 0);
        args.Add("time", vertSpeed);
        args.Add("onupdate", "AnimationCallback");
        iTween.ValueTo(gameObject, args);
    }

    void AnimationCallback(float newValue)
    {
        if (fadeCover != null)
        {
            fadeCover.renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, newValue));
        }
    }

    /// <summary>
    /// Collapses only the height, using linear easing, and leaves the width at full size.
    /// </summary>
    protected override void DoAnimationHide(CallbackPopup callback)
    {
        Hashtable args = new Hashtable();
        args.Add("scale", new Vector3(1, minScale, 1));
        args.Add("easetype", iTween.EaseType.linear);
        args.Add("time", vertSpeed);
        args.Add("oncomplete", "HideComplete");
        args.Add("oncompleteparams", callback);
        iTween.ScaleTo(gameObject, args);
    }
}
