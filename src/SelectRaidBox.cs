/*
 * One swipe-list entry for a raid. UpdateElement keeps the raid data, shows the raid name and
 * loads its web image when it has one. OnRaidSelected opens that raid in the infopedia popup and
 * scales the selection popup down to zero.
 */
using DorvaDex.Data;
using UnityEngine;

public class SelectRaidBox : SwipeElement
{
	[SerializeField]
	private SelectRaidPopup selectRaidPopup;
	[SerializeField]
	private tk2dTextMesh raidName;
	[SerializeField]
	private WebLoadingSprite raidImage;
	private ServiceRaidData raidData;

	public override void UpdateElement(int index, DataObject data)
	{
		this.raidData = (data as ServiceRaidData);
		this.raidName.text = this.raidData.Name;
		if (!string.IsNullOrEmpty(this.raidData.WebImageName))
		{
			this.raidImage.ResetSprite(TSprite.Global, string.Empty, this.raidData.WebImageName, true);
		}
	}

	private void OnRaidSelected()
	{
		// This relies on UpdateElement having already stored raidData.
		Managers.ScreenMgr.InfopediaPopup.OpenRaid(this.raidData.RaidID);
		this.selectRaidPopup.GetComponent<UITransition>().ScaleZero();
	}
}
