/*
 * Faction screen that shows either the player's own faction with its totals or a grid for picking
 * and joining one. onShow runs on display and on each FACTION_INFO_UPDATED message while the popup
 * is enabled, refreshing the grid and the detail panel. updateFaction stores the selection and
 * then picks the member view or the join view. Boxes in the grid read the selection back through
 * getSelectedFaction and report taps through onFactionTapped.
 */
using UnityEngine;
using DorvaDex.Data;
using Tyrant.Utils;

public class FactionPopup : Popup
{
	public PagedGrid factionGrid;
	public tk2dSprite portrait;
	public tk2dSprite icon;
	public tk2dTextMesh nameLabel;
	public tk2dTextMesh descLabel;
	public tk2dButton joinButton;
	public tk2dTextMesh levelReqLabel;
	public GameObject factionInfoPanel;
	public tk2dTextMesh ratingLabel;
	public tk2dTextMesh numMembersLabel;

	protected ServiceFactionData factionData;
	
	private void Start()
	{
		base.Start();
	}

	private void OnEnable()
	{
		Messenger.AddListener("FACTION_INFO_UPDATED", onFactionsUpdated);
	}

	private void OnDisable()
	{
		Messenger.RemoveListener("FACTION_INFO_UPDATED", onFactionsUpdated);
	}

	public void onFactionsUpdated()
	{
		onShow();
	}

	public override void onShow()
	{
		updateGrid();
		// An ID above 0 means the player already belongs to a faction.
		if (Managers.Faction.getMyFactionID() > 0)
		{
			updateFaction(Managers.Faction.getFaction(Managers.Faction.getMyFactionID()));
		}
		else
		{
			updateFaction(null);
		}
	}

	public void updateMyFaction()
	{
		ServiceFactionInfoData factionInfo = Managers.Faction.getMyFactionInfo();
		numMembersLabel.text = "" + factionInfo.numMembers.ToString("n0") + " Members";
		ratingLabel.text = "" + factionInfo.totalRating.ToString("n0");
		factionInfoPanel.gameObject.SetActive(true);
	}
	
	public void updateJoinFaction()
	{
		factionInfoPanel.gameObject.SetActive(false);
		// The level label takes priority, so players below the required level never see the join
		// button, even with a faction selected.
		if (Managers.Faction.levelReq > Managers.Player.Level)
		{
			levelReqLabel.gameObject.SetActive(true);
			levelReqLabel.text = "Requires Lv. " + Managers.Faction.levelReq;
			levelReqLabel.Commit();
		}
		else if (factionData != null)
		{
			joinButton.gameObject.SetActive(true);
		}
	}

	public void updateFaction(ServiceFactionData factionData = null)
	{
		this.factionData = factionData;
		if (factionData == null)
		{
			Managers.Sprite.SwapSprite(portrait, TSprite.UI, "elia");
			icon.gameObject.SetActive(false);
			nameLabel.text = "Join a Faction!";
			descLabel.text = "Battle with allies and earn exclusive rewards";
		}
		else
		{
			Managers.Sprite.SwapSprite(portrait, TSprite.UI, factionData.character);
			Managers.Sprite.SwapSprite(icon, TSprite.UI, factionData.picture);
			icon.gameObject.SetActive(true);
			nameLabel.text = "" + factionData.name;
			descLabel.text = "" + factionData.desc;
		}

		// Both are hidden first, and updateJoinFaction re-enables at most one of them.
		joinButton.gameObject.SetActive(false);
		levelReqLabel.gameObject.SetActive(false);

		if (Managers.Faction.getMyFactionID() > 0)
		{
			updateMyFaction();
		}
		else
		{
			updateJoinFaction();
		}
	}

	public void updateGrid()
	{
		if (Managers.Faction.getMyFactionID() == 0)
		{
			factionGrid.gameObject.SetActive(true);
			var data = Managers.Faction.factions;
			factionGrid.RefreshData(DataObject.convertDataList<ServiceFactionData>(data));
		}
		else
		{
			factionGrid.gameObject.SetActive(false);
		}
	}

	public void onFactionTapped(ServiceFactionData factionData)
	{
		updateFaction(factionData);
		// Refreshing the grid redraws every box so the highlight moves to the new selection.
		updateGrid();
	}

	public int getSelectedFaction()
	{
		if (factionData == null)
		{
			// Returning 0 matches the no-faction ID, so no box is highlighted.
			return 0;
		}
		return factionData.id;
	}

	public void onJoinTapped()
	{
		Managers.Faction.joinFaction(factionData.id);
	}

	public void onLeaveTapped()
	{
		// Leaving happens only through the confirm popup's callback.
		Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(onLeave);
		Managers.ScreenMgr.ConfirmPopup.openConfirm("Leave Faction","Leave your faction and lose all Faction points?","OK","Cancel");
	}

	public void onLeave()
	{
		Managers.Faction.leaveFaction();
	}
}
