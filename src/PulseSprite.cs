/*
 * Pulses a sprite's alpha along a sine wave while PulseSpeed is above zero. clear sets the color
 * back to white.
 */
using UnityEngine;

public class PulseSprite : MonoBehaviour {
	
	public  tk2dBaseSprite	sprite;
	public float            PulseSpeed		= 0;
	public float            PulseAmplitude  = 0.5f;
	
	protected virtual void Update() 
	{
		if( sprite != null && PulseSpeed > 0 )
		{
			// Alpha stays between 0 and PulseAmplitude. With the default 0.5, it swings from 0 to
			// 0.5.
			float newAlpha = PulseAmplitude * ( 0.5f + Mathf.Sin(Time.time * PulseSpeed ) / 2.0f);
			sprite.color = new Color( sprite.color.r, sprite.color.g, sprite.color.b, newAlpha );
		}
	}
	
	public void clear() 
	{
		if(sprite!=null)
			sprite.color=UnityEngine.Color.white;
	}
}
