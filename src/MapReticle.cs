using System;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Moves the reticle to a chosen battle, then types the title and after it the subtitle.
/// </summary>
public class MapReticle : MonoBehaviour
{
    /// <summary>
    /// battleLabelTitle is the label that appears above the reticle. It contains the battle name
    /// </summary>
    [SerializeField] private TypeWriterLabel battleLabelTitle;

    /// <summary>
    /// battleLabelSubtitle is the label that appears below the reticle. It contains the battle desc
    /// </summary>
    [SerializeField] private TypeWriterLabel battleLabelSubtitle;

    private bool isSettingTarget = false;

    [SerializeField] private float transitionDuration = 0.5f;

    public bool IsSettingTarget { get { return isSettingTarget; } }
    public Action OnSetTargetComplete { get; set; }

    // this component should complete the following procedure whenever a new battle is selected
    public void SetTarget(Vector3 pos, string title, string subtitle)
    {
        isSettingTarget = true;

        // move the reticle to the target destination
        Hashtable itweenArgs = new Hashtable();
        itweenArgs.Add("position", new Vector3(pos.x, pos.y, transform.position.z));
        itweenArgs.Add("time", transitionDuration);
        itweenArgs.Add("easetype", iTween.EaseType.easeInOutCubic);
        // Text typing starts only once the move has finished, so the captions appear at the new
        // spot.
        itweenArgs.Add("oncomplete", (Action)(() => { StartCoroutine(Coroutine_SetText(title, subtitle)); }));
        iTween.MoveTo(gameObject, itweenArgs);
    }

    public void ClearText()
    {
        battleLabelTitle.SetTextNow(string.Empty);
        battleLabelSubtitle.SetTextNow(string.Empty);
    }

    IEnumerator Coroutine_SetText(string title, string subtitle)
    {
        battleLabelTitle.SetText(title);

        while (battleLabelTitle.isTyping()) {
            yield return null;
        }

        // no setnow because we want to start this typing after the title
        battleLabelSubtitle.SetText(subtitle);

        while (battleLabelSubtitle.isTyping()) {
            yield return null;
        }

        // The callback runs once and is then cleared, so every SetTarget call needs a fresh
        // callback.
        isSettingTarget = false;
        if (OnSetTargetComplete != null) {
            OnSetTargetComplete();
            OnSetTargetComplete = null;
        }
    }
}
