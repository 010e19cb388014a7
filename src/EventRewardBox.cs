/*
 * Renders one event reward tier. Requirement slots show the rank and point thresholds, and the
 * reward is an item or card thumbnail that opens the matching info popup on tap. UpdateElement may
 * reuse the box for any row, so it resets every slot, returns any pooled mesh and clears the tap
 * callback before applying the new data.
 */
using UnityEngine;
using System;
using DorvaDex;
using DorvaDex.Data;
using Tyrant;

public class EventRewardBox : SwipeElement
{
	/// <summary>
	/// Pairs a value label with its icon for one requirement slot; its fields are references, so
	/// passing the struct by value still changes the scene objects.
	/// </summary>
	[Serializable]
	private struct RewardReq
	{
		[SerializeField] private tk2dTextMesh value;
		[SerializeField] private WebLoadingSprite icon;

		public tk2dTextMesh Value {get {return value;}}
		public WebLoadingSprite Icon {get {return icon;}}
	}

	[SerializeField] private tk2dSlicedSprite background;
	[SerializeField] private tk2dSlicedSprite foregroundDimmer;
	[SerializeField] private tk2dSprite lockedOverlay;
	[SerializeField] private UnitInfoThumbnail unit;
	[SerializeField] private EquipmentThumbnail item;
	[SerializeField] private GameObject crate;
	[SerializeField] private RewardReq[] rewardReqs;
	[SerializeField] private WebLoadingSprite pointsIcon;
	[SerializeField] private tk2dSpriteReference lockIcon;
	[SerializeField] private tk2dTextMesh tierName;

	private ServiceEventRewardData rewardData;
	private GameObject mesh;
	private bool isLocked;
	private Action onTapCallback;
	
	public override void UpdateElement (int index, DataObject data)
	{
		_index = index;
		rewardData = data as ServiceEventRewardData;
		isLocked = false;

		ServiceEventData eventData = Managers.Events.FindEvent(rewardData.EventID);
		// Slots fill in order with rank first: RankReq 3 with PointReq 0 puts "#3+" in slot 0 and
		// hides the rest, while setting both uses slots 0 and 1.
		int countIndex = 0;
		if (eventData != null && rewardData.RankReq > 0)
		{
			SetRewardReq(rewardReqs[countIndex++], rewardData.RankReq, "#" + rewardData.RankReq + "+", rewardData.IsSelected, "guild_war_rank_icon_trophy");
		}
		if (eventData != null && rewardData.PointReq > 0)
		{
			SetRewardReq(rewardReqs[countIndex++], rewardData.PointReq, "" + rewardData.PointReq + "+", rewardData.IsSelected, eventData.PointsIcon);
		}
		// Clears every remaining slot by passing a zero requirement.
		for (; countIndex < rewardReqs.Length; countIndex++)
		{
			SetRewardReq(rewardReqs[countIndex], 0, "", false);
		}

		if (mesh != null)
		{
			// Returns the mesh to the shared pool before the box is reused.
			Managers.meshPool.releaseMesh(mesh);
			mesh = null;
		}

		item.gameObject.SetActive(false);
		unit.gameObject.SetActive(false);
		// The crate stays hidden, and a reward with neither item nor card shows no thumbnail.
		crate.gameObject.SetActive(false);
		onTapCallback = null;
		
		if (rewardData.Item != null)
		{
			item.Load(rewardData.Item.itemID);
			item.gameObject.SetActive(true);
			// The callback is only set for item or card rewards, so otherwise a tap does
			// nothing.
			onTapCallback = () => {
				Managers.ScreenMgr.InfopediaPopup.OpenItem(rewardData.Item.itemID);};
		}
		else if (rewardData.Card != null)
		{
			unit.LoadCard(rewardData.Card);
			unit.gameObject.SetActive(true);
			onTapCallback = () => {
				Managers.ScreenMgr.InfopediaPopup.OpenUnit(rewardData.Card.CardID);};
		}
	}

	public void OnTappedBox()
	{
		if (onTapCallback == null)
		{
			return;
		}
		
		onTapCallback();
	}

	private void SetRewardReq(RewardReq req, int reqValue, string reqValueString, bool isSelected, string icon = null)
	{
		if (reqValue > 0)
		{
			req.Icon.gameObject.SetActive(true);
			req.Value.gameObject.SetActive(true);

			req.Value.text = "" + reqValueString;
			if (!string.IsNullOrEmpty(icon))
			{
				// The same icon name is passed for both sprite arguments.
				req.Icon.SetSprite(TSprite.UI, icon, icon);
			}

			// The value is white when the tier is selected and red otherwise.
			req.Value.color = isSelected ? Color.white : Color.red;
		}
		else
		{
			req.Icon.gameObject.SetActive(false);
			req.Value.gameObject.SetActive(false);
		}
	}
}
