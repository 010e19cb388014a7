/*
 * Floating combat text that rises and fades out. DoFloat sets the text, colour, optional shadow
 * text and optional icon, then starts two iTween tweens that both last FloatSpeed seconds. One
 * tween drives alpha from 2 down to 0 through AnimationCallback. The other moves the object
 * linearly by FloatX, FloatY. When the move finishes, AnimationComplete destroys the object, so
 * each instance is shown only once.
 */
using System.Collections;
using UnityEngine;

public class CombatFloatText : MonoBehaviour
{
	public Transform battleCamera { get; set; }

	public tk2dTextMesh TextSlot;
	public tk2dTextMesh ShadowSlot;
	public tk2dSprite sprite;

	public float FloatSpeed;
	public float FloatX = 5.0f;
	public float FloatY = 50.0f;

	// Update is called once per frame
	void Update ()
	{
		// Once a camera is assigned, this matches its facing every frame, so the text stays
		// readable as the camera turns.
		if (battleCamera != null) {
			transform.rotation = Quaternion.LookRotation(battleCamera.forward);
		}
	}

	public void DoFloat(string text, Color color, string icon = null)
	{
		TextSlot.text = text;
		TextSlot.color = color;
		if(ShadowSlot != null)
		{
			ShadowSlot.text = text;
		}

		if(sprite != null)
		{
			// With no icon, the sprite is hidden rather than left showing a previous image.
			if(icon != null)
			{
				Managers.Sprite.SwapSprite(sprite, TSprite.UI, icon);
				sprite.gameObject.SetActive(true);
			}
			else
			{
				sprite.gameObject.SetActive(false);
			}
		}

		DoAnimation();
	}

	private void DoAnimation()
	{
		// Stops tweens already running on this object so a second DoFloat does not stack extra
		// fades and moves.
		iTween.Stop(gameObject);

		Hashtable args = new Hashtable();
		args.Add("from", 2);
		args.Add("to", 0);
		args.Add("time", FloatSpeed);
		args.Add("onupdate", "AnimationCallback");
		iTween.ValueTo(gameObject, args);

		args = new Hashtable();
		args.Add("x", FloatX);
		args.Add("y", FloatY);
		args.Add("easetype", "linear");
		args.Add("time", FloatSpeed);
		args.Add("oncomplete", "AnimationComplete");
		iTween.MoveBy(gameObject, args);
	}

	private void AnimationCallback(float newValue)
	{
		TextSlot.color = new Color(TextSlot.color.r, TextSlot.color.g, TextSlot.color.b, newValue);
		if(ShadowSlot != null)
		{
			ShadowSlot.color = new Color(ShadowSlot.color.r, ShadowSlot.color.g, ShadowSlot.color.b, newValue);
		}
	}

	private void AnimationComplete()
	{
		Destroy(gameObject);
	}
}
