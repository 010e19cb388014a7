/*
 * Fills the tooltip popup and opens it. With no sprite name, the icon is hidden and the name is
 * centred at x 0. Otherwise the sprite is swapped in and the name moves to x -100, left-aligned.
 */
using UnityEngine;

public class TooltipPopup : Popup
{
	public tk2dTextMesh nameLabel;
	public tk2dTextMesh label;
	public tk2dSprite icon;
	
	public void showTooltip (string spriteName, TSprite type, string name, string message, float scale = 1f)
	{
		if (string.IsNullOrEmpty (spriteName))
		{
			icon.gameObject.SetActive (false);
			nameLabel.transform.localPosition = new Vector3 (0f, nameLabel.transform.localPosition.y, nameLabel.transform.localPosition.z);
			nameLabel.anchor = TextAnchor.MiddleCenter;
		}
		else
		{
			Managers.Sprite.SwapSprite (icon, type, spriteName);
			icon.gameObject.SetActive (true);
			nameLabel.transform.localPosition = new Vector3 (-100f, nameLabel.transform.localPosition.y, nameLabel.transform.localPosition.z);
			nameLabel.anchor = TextAnchor.MiddleLeft;
		}
		
		label.text = message;
		nameLabel.text = name;
		// The icon is scaled the same on all three axes. Example: a scale of 2 gives (2, 2, 2).
		icon.scale = scale * Vector3.one;
		OpenPopup ();
	}
}
