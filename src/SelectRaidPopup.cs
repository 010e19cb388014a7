/*
 * Popup that reloads the current raids into its grid each time it opens, then activates itself and
 * scales to full size.
 */
using UnityEngine;

public class SelectRaidPopup : Popup
{
	[SerializeField]
	private SelectRaidGrid selectRaidGrid;

	public void OpenWithRaidSelected(int raidID)
	{
		this.selectRaidGrid.LoadRaids(Managers.Raid.CurrentRaids);
		base.gameObject.SetActive(true);
		base.GetComponent<UITransition>().ScaleFull();
	}
}
