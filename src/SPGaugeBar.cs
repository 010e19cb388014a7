/*
 * Gauge bar that also shows a "value / target" text, updated during its tween, and can run a
 * one-shot callback when the tween ends. UpdateBar sets the bar at once without animating, while
 * SetValue with a callback lets the animation play and calls back at its end.
 */
using UnityEngine;
using System.Collections;
using System;

public class SPGaugeBar : GaugeBar
{
    public tk2dTextMesh level;
    private Action CallOnComplete;

    public void SetValue(float value, Action callback)
    {
        SetValue(value);
        // The callback is stored after SetValue and is read only when the tween completes.
        CallOnComplete = callback;
    }
    public void UpdateBar( float val, float target )
    {
        // Turns animation off for this update only and then restores the caller's setting, so the
        // bar jumps straight to the value.
        bool previousAnimateValue = Animate;
        Animate = false;
        Capacity = target;
        SetValue( val );
        UpdateText( val, target );
        Animate = previousAnimateValue;
    }

    public void UpdateText( float val, float target )
    {
        if ( level )
        {
            level.text = "" + (int)val + " / " + (int)target;
        }
    }

    protected override void DoAnimation(float fromValue, float toValue)
    {
        iTween.Stop(gameObject);

        Hashtable hash = new Hashtable();
        hash.Add("from", fromValue);
        hash.Add("to", toValue);
        hash.Add("time", AnimationSpeed);
        hash.Add("onupdate", "AnimationCallback");
        // The completion callback makes AnimationComplete run the stored one-shot callback.
        hash.Add("oncomplete", "AnimationComplete");

        iTween.ValueTo(gameObject, hash);
    }
    protected override void AnimationCallback(float newValue)
    {
        base.AnimationCallback(newValue);
        // Text follows the tweened value, cast to int; e.g. 42.7 of 100 shows "42 / 100".
        UpdateText(newValue, Capacity);
    }

    private void AnimationComplete()
    {
        if(CallOnComplete != null)
        {
            // Cleared before it is invoked, so it runs at most once and the callback can store a
            // new one.
            Action callback = CallOnComplete;
            CallOnComplete = null;
            callback();
        }
    }
}
