/*
 * Base for infopedia panels that move sideways by local x. Activate and Deactivate either jump at
 * once or run a named iTween slide. A slide that hides its panel does so in SlideComplete, which
 * iTween calls back with the hideOnComplete flag. Each jump and slide first stops any running
 * "slideTo" tween, so a new move always replaces an unfinished one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InfopediaPanel : MonoBehaviour {
    //Common panel for infopedia, requires an "entry" panel and a "thumbnail" panel

    [SerializeField]
    protected InfopediaPopup Popup;
    [SerializeField]
    protected SwipeGrid Grid;
    [SerializeField]
    protected int slideMagnitude; 

    [SerializeField]
    protected float transitionSpeed;

    /// <summary>
    /// Distance a panel is moved off-screen. InfopediaPopup also uses it to work out where an
    /// incoming panel starts.
    /// </summary>
    public int SlideMagnitude { get { return slideMagnitude; } }

    public virtual void Activate()
    {
        gameObject.SetActive(true);
        JumpTo(0);
    }

    public virtual void Activate(int fromPosition)
    {
        // Places the panel at the start position before enabling it, then slides it to x 0 without
        // hiding it at the end.
        JumpTo(fromPosition);
        gameObject.SetActive(true);
        SlideTo(0, false);
    }

    public virtual void Deactivate()
    {
        gameObject.SetActive(false);
        // Parks a hidden panel one SlideMagnitude to the left; for a magnitude of 1400 that is x
        // -1400.
        JumpTo(0-SlideMagnitude);
    }
    
    public virtual void Deactivate(int toPosition)
    {
        // The panel stays visible while it slides out and is disabled only when SlideComplete
        // runs.
        SlideTo(toPosition, true);
    }

    public virtual void LoadData(List<DorvaDex.Data.DataObject> data)
    {
        Grid.RefreshData(data);
    }

    public virtual void OnCallForward()
    {
        Popup.TransitionTo(this, 1);
    }

    #region tweening

    protected virtual void JumpTo(int xVal) {
        iTween.StopByName(gameObject, "slideTo");
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(xVal, pos.y, pos.z);
    }
	
    protected virtual void SlideTo(int xVal, bool hideOnComplete = false) {
        iTween.StopByName(gameObject, "slideTo");
		
		Debug.Log("Starting new Tween on " + gameObject.name + " to " + xVal + " and will " + (hideOnComplete?string.Empty:"NOT ") + "dissappear");	
        Hashtable attrs = new Hashtable();
        attrs.Add("name", "slideTo");
        attrs.Add("x", xVal);
        attrs.Add("easetype", iTween.EaseType.easeOutQuad);
        attrs.Add("time", transitionSpeed);
        attrs.Add("islocal", true);
        attrs.Add("oncomplete", "SlideComplete");
        attrs.Add("oncompletetarget", this.gameObject);
        // iTween passes this flag to SlideComplete on this same object.
        attrs.Add("oncompleteparams", hideOnComplete);
        iTween.MoveTo(gameObject, attrs);
    }

    protected virtual void SlideComplete(bool hideOnComplete)
    {
        Debug.Log("Completeing Tween on " + gameObject.name + " and is "+ (hideOnComplete?"NOT ":string.Empty) +"shown");
        if (hideOnComplete)
            gameObject.SetActive(false);
    }
    #endregion
}
