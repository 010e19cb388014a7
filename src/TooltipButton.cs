/*
 * Sends its icon, name, description and scale to the shared tooltip popup when tapped.
 */
using UnityEngine;

public class TooltipButton : MonoBehaviour
{
	public string iconName;
	public string name;
	public string desc;
	public float scale = 1f;
	
	public void onTapTooltip ()
	{
		Managers.ScreenMgr.Tooltip.showTooltip (iconName, TSprite.UI, name, desc, scale);
	}
}
