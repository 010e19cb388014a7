/*
 * Shows a value between zero and Capacity as the scale of a sliced gauge sprite. It can tween
 * between values through iTween and pulse an overlay sprite's alpha. SetValue clamps the value,
 * skips unchanged fill ratios and then either animates or displays directly. The first displayed
 * value caches the gauge's designed scale as the full-size reference.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Tyrant/UI/Gauge Bar")]
public class GaugeBar : MonoBehaviour {
    public tk2dSlicedSprite Gauge;
    public tk2dSlicedSprite Pulse;
    public bool ScaleY;
    public float PulseSpeed;
    public float Capacity = 100.0f;
    public bool Animate = true;
    public float AnimationSpeed = 1.0f;
    public bool ScaleX = true;
    public float PulseAmplitude = 0.5f;

    /// <summary>
    /// Starts at 100 regardless of Capacity; the first SetValue clamps it and uses it as the
    /// animation's start.
    /// </summary>
    protected float _value = 100.0f;
    protected Vector3 _initialScale = Vector3.one;
    protected bool _initialScaleCached = false;
    /// <summary>
    /// The last fill ratio shown; starting at -1 ensures the first SetValue is not skipped.
    /// </summary>
    protected float _oldWidth = -1;

    protected virtual void Start() 
    {

    }

    protected virtual void Update()
    {
        if(Pulse != null && PulseSpeed > 0f)
        {
            // The alpha oscillates between 0 and PulseAmplitude. Sin ranges over -1 to 1, so 0.5
            // plus half the sine spans 0 to 1; an amplitude of 0.5 therefore gives alpha from 0 to
            // 0.5.
            var newAlpha = PulseAmplitude * (0.5f + Mathf.Sin(Time.time * PulseSpeed) / 2);
            Pulse.color = new Color(Pulse.color.r, Pulse.color.g, Pulse.color.b, newAlpha);
        }
    }

    public void AdjustValue(float value)
    {
        // Adds a delta to the stored value, and SetValue then clamps it; adding 30 to 90 with a
        // capacity of 100 gives 100.
        SetValue(_value + value);
    }

    public void SetValue(float value)
    {
        float oldValue = _value;
        // The previous value is clamped too, because the default of 100 can exceed a smaller
        // Capacity before the first SetValue.
        oldValue = Mathf.Clamp(oldValue, 0.0f, this.Capacity);
        _value = Mathf.Clamp(value, 0.0f, this.Capacity);

        // Break out if the bar isn't visually changing.
        float rate = _value / this.Capacity;
        // The comparison uses the ratio, so a value with the same fill as the last one shown, at
        // the current Capacity, is not redrawn.
        if (_oldWidth == rate)
        {
            return;
        }
        _oldWidth = rate;

        if (Animate)
        {
            DoAnimation(oldValue, _value);
        }
        else
        {
            DisplayValue(_value);
        }
    }

    public void Refresh()
    {

    }

    protected virtual void DoAnimation(float fromValue, float toValue)
    {
        if (fromValue == toValue)
        {
            return;
        }

        // Stops any tween on this object first, so the new value replaces the animation in
        // progress.
        iTween.Stop(this.gameObject);

        Hashtable settings = new Hashtable();
        settings.Add("from", fromValue);
        settings.Add("to", toValue);
        settings.Add("time", AnimationSpeed);
        // iTween passes each interpolated value to AnimationCallback.
        settings.Add("onupdate", "AnimationCallback");

        iTween.ValueTo(this.gameObject, settings);
    }

    protected virtual void AnimationCallback(float newValue)
    {
        DisplayValue(newValue);
    }

    protected void DisplayValue(float value)
    {
        // The designed scale is cached before the first change, which may come before Start.
        if (!_initialScaleCached)
        {
            _initialScale = this.Gauge.scale;
            _initialScaleCached = true;
        }
        // Width scales by value over Capacity, so 25 of 100 gives a quarter of the cached width;
        // height scales only when ScaleY is set.
        float widthAdjustment = ScaleX ? value / Capacity : 1f;
        float heightAdjustment = 1f;
        if (ScaleY)
        {
            heightAdjustment = value / Capacity;
        }

        this.Gauge.scale = new Vector3(_initialScale.x * widthAdjustment, _initialScale.y * heightAdjustment, _initialScale.z);

        if (Pulse != null)
        {
            // The pulse overlay copies the gauge's scale so both stay the same size.
            Pulse.scale = this.Gauge.scale;
        }
    }

}
