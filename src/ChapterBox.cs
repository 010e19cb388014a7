/*
 * Fills in a chapter title and description, activates the box and fades its children in; closing
 * fades them out and lets the fader deactivate the box.
 */
using UnityEngine;

public class ChapterBox : MonoBehaviour {
	public tk2dTextMesh titleLabel;
	public tk2dTextMesh descLabel;
	public FadeChildren fader;
	
	public void open(string title, string desc, float fadeTime) {
		titleLabel.text = title;
		descLabel.text = desc;
		
		// Activation must come before the fade, because FadeChildren.fade does nothing on an
		// inactive object.
		gameObject.SetActive(true);
		fader.fade(0.0f, 1.0f, fadeTime, false);
	}
	
	public void close(float fadeTime) {
		fader.fade(1.0f, 0.0f, fadeTime, true);
	}
}
