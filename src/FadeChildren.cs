/*
 * Fades the alpha of the tk2d sprites and text meshes under this object by having an iTween value
 * tween call setAlpha on each step. An optional callback object and message can be set beforehand
 * to receive the completion. Without them, the object can hide itself when the fade ends.
 */
using UnityEngine;
using System.Collections;

public class FadeChildren : MonoBehaviour {
	/// <summary>
	/// The callback persists across fades until setCallback replaces it, so every later fade
	/// reports to it too.
	/// </summary>
	protected GameObject fadeCallback;
	protected string fadeMessage;
	
	public void setCallback(GameObject fadeCallback, string fadeMessage) {
		this.fadeCallback = fadeCallback;
		this.fadeMessage = fadeMessage;
	}
	
	public void setAlpha(float alpha) {
		// The children are searched again on each call, including this object itself; only alpha
		// changes, and RGB is kept.
		tk2dBaseSprite[] sprites = this.gameObject.GetComponentsInChildren<tk2dBaseSprite>();
		foreach(tk2dBaseSprite sprite in sprites) {
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
		}
		
		tk2dTextMesh[] labels = this.gameObject.GetComponentsInChildren<tk2dTextMesh>();
		foreach(tk2dTextMesh label in labels) {
			label.color = new Color(label.color.r, label.color.g, label.color.b, alpha);
		}
	}
	
	public void fade(float fromAlpha, float toAlpha, float time, bool hideOnFinish=false) {
		// On an inactive object nothing happens, including the hide and the callback.
		if(!this.gameObject.activeSelf) {
			return;
		}
		
		Hashtable settings = new Hashtable();
		settings.Add("from", fromAlpha);
		settings.Add("to", toAlpha);
		settings.Add("time", time);
		settings.Add("onupdate", "setAlpha");
		
		// A registered callback takes priority: when one is set, hideOnFinish is ignored and the
		// object stays active.
		if(this.fadeCallback != null) {
			settings.Add("oncomplete", this.fadeMessage);
			settings.Add("oncompletetarget", this.fadeCallback);
		} else if(hideOnFinish == true) {
			settings.Add("oncomplete", "hide");
			settings.Add("oncompletetarget", this.gameObject);
		}
		
		iTween.ValueTo(this.gameObject, settings);
	}
	
	public void hide() {
		this.gameObject.SetActive(false);
	}
}
