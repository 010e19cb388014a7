using UnityEngine;
using Tyrant.Utils;

/// <summary>
/// The other part of ScreenManager: popup clearing, screen reload and pixel snapping.
/// </summary>
public partial class ScreenManager
{
    /// <summary>
    /// Closes every open popup and forgets the queued ones.
    /// </summary>
    public void clearPopups()
    {
        _popupQueue.Clear();
        _popupModalQueue.Clear();
        DorvaDex.AbstractManagers.Popup.CloseAllPopups();
        PagedGrid.CheckForTop();
    }

    /// <summary>
    /// Loads the current screen again, so it shows the state as it is now.
    /// </summary>
    public void ReloadState()
    {
        NavigateTo(_curScreen, true);
    }

    /// <summary>
    /// Moves every camera-anchored object onto whole pixels, so the sprites it holds are drawn
    /// sharp.
    /// </summary>
    public void SnapToWholePixels()
    {
        foreach (tk2dCameraAnchor anchor in FindObjectsOfType(typeof(tk2dCameraAnchor)))
        {
            anchor.transform.position = ScreenUtil.ToWholeVector(anchor.transform.position);
        }
    }
}
