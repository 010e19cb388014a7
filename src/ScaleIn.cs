/*
 * Plays open and close animations for a UI panel. OnEnable records which children are active,
 * hides them, and slides the panel up from 768 units below over 0.1 seconds. When the slide ends,
 * ShowComplete shows those children again. Disappear slides the panel back down and then calls the
 * given callback. Subclasses replace the two animations but keep this order of steps.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Tyrant/UI/Scale In")]
public class ScaleIn : MonoBehaviour
{
    protected List<GameObject> _childrenToShow;

    public float minScale = 0.03f;
    public float scaleSpeed = 0.1f;

    public delegate void CallbackPopup();

    void OnEnable()
    {
        ListChildrenToShow();
        ShowListedChildren(false);
        DoAnimationShow();
    }

    void OnDisable()
    {
        // Stops any tween still running and re-enables the recorded children. Otherwise children
        // hidden mid-animation would be inactive on the next OnEnable and would drop out of the
        // recorded list.
        iTween.Stop(gameObject);
        ShowListedChildren(true);
    }

    public virtual void Disappear(CallbackPopup callback)
    {
        DoAnimationHide(callback);
    }

    protected void ListChildrenToShow()
    {
        _childrenToShow = new List<GameObject>();
        foreach (Transform child in transform)
        {
            GameObject childGO = child.gameObject;
            // Only children active at enable time are recorded, so children hidden on purpose stay
            // hidden.
            if (childGO.activeSelf)
            {
                _childrenToShow.Add(childGO);
            }
        }
    }

    protected void ShowListedChildren(bool show)
    {
        foreach (GameObject child in _childrenToShow)
        {
            child.SetActive(show);
        }
    }

    protected virtual void DoAnimationShow()
    {
        Vector3 currentPosition = transform.position;
        transform.position = new Vector3(currentPosition.x, currentPosition.y - 768, currentPosition.z);

        // iTween calls "ShowComplete" on this object by name, so renaming that method stops the
        // children from reappearing.
        iTween.MoveTo(gameObject, iTween.Hash("position", currentPosition, "time", 0.1f, "oncomplete", "ShowComplete"));
    }

    protected virtual void ShowComplete()
    {
        ShowListedChildren(true);
    }

    protected virtual void DoAnimationHide(CallbackPopup callback)
    {
        Vector3 currentPosition = transform.position;
        Vector3 nextPosition = new Vector3(currentPosition.x, currentPosition.y - 768, currentPosition.z);

        // The callback given to Disappear is passed on to HideComplete when the slide ends.
        iTween.MoveTo(gameObject, iTween.Hash("position", nextPosition, "time", 0.1f, "oncomplete", "HideComplete", "oncompleteparams", callback));
    }

    /// <summary>
    /// The callback must not be null, because it is called without a check.
    /// </summary>
    protected virtual void HideComplete(CallbackPopup callback)
    {
        callback();
    }
}
