/*
 * Shows the current guild war event: guild rank, points, time left and rewards, plus a ranking
 * board that can replace the overview. OnEnable fills everything from CurrentEvent and listens for
 * the rankings message until OnDisable. ShowGuildRankings and ShowMemberRankings store which board
 * to load, then request rankings. When the message arrives, UpdateRankings swaps the overview for
 * the board and runs the stored loader.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DorvaDex.Data;

/// <summary>
/// Left and right margins in the same units as ScreenExtents; width is their sum and is subtracted
/// from the screen width.
/// </summary>
[Serializable]
public struct Padding {
	public float left;
	public float right;
	public float width { get { return left+right; } }
}

public class GuildWarPopup : Popup
{
	[SerializeField] private tk2dTextMesh guildRank;
	[SerializeField] private tk2dTextMesh guildPoints;
	[SerializeField] private tk2dTextMesh personalPoints;
	[SerializeField] private tk2dTextMesh timeLabel;
	[SerializeField] private UITimer timeLeft;
	[SerializeField] private tk2dTextMesh rewardsHeader;
	[SerializeField] private tk2dTextMesh rewardsEarned;
	[SerializeField] private RewardList rewardsList;

	[SerializeField] private PrefabProxy rankingsProxy;
	
	private GeneralRankingBoard rankings;
	
	[SerializeField] private GameObject overviewContents;

	[SerializeField] private tk2dSlicedSprite headerBackground;
	[SerializeField] private Padding headerBackgroundPadding;

	[SerializeField] private Transform scores;
	[SerializeField] private Padding scoresPadding;

	[SerializeField] private Transform eventTime;
	[SerializeField] private Padding eventTimePadding;

	[SerializeField] private Transform rewards;
	[SerializeField] private Padding rewardsPadding;

	void Start() {
		// The header stretches to the screen width minus its padding; an extents width of 1024
		// with 20 on each side gives 984.
		var width = Managers.ScreenMgr.ActiveCamera.ScreenExtents.width - headerBackgroundPadding.width;
		headerBackground.dimensions = new Vector2(width, headerBackground.dimensions.y);

		// With the camera centered, this is the left screen edge: -512 for a width of 1024. Each
		// block sits at that edge plus its own left padding.
		var xOrigin = Managers.ScreenMgr.ActiveCamera.ScreenExtents.width / -2f;
		scores.localPosition = new Vector3(xOrigin + scoresPadding.left, scores.localPosition.y, scores.localPosition.z);
		eventTime.localPosition = new Vector3(xOrigin + eventTimePadding.left, eventTime.localPosition.y, eventTime.localPosition.z);
		rewards.localPosition = new Vector3(xOrigin + rewardsPadding.left, rewards.localPosition.y, rewards.localPosition.z);

		// The board comes from the proxy's instance and stays hidden until rankings arrive. If
		// there is no instance it stays null, and UpdateRankings and ClosePopup skip it.
		if(rankingsProxy != null && rankingsProxy.InstantiatedPrefab != null) {
			rankings = rankingsProxy.InstantiatedPrefab.GetComponent<GeneralRankingBoard>();
			rankings.gameObject.SetActive(false);
		}
	}

    void OnEnable() {
		Messenger.AddListener("GUILD_WAR_RANKINGS_UPDATED", UpdateRankings);

		rewardsList.GetRewardsCallback = GetRewards;
		// The list counts as in flux while either the war time or the claim buffer time is not
		// below zero.
		rewardsList.IsInFlux = Managers.GuildWar.CurrentEvent.WarTimeRemaining >= 0 || Managers.GuildWar.CurrentEvent.ClaimBufferTimeRemaining >= 0;
		rewardsList.RefreshData();

		if (Managers.GuildWar.CurrentEvent.HasRewardsToClaim) { // The rewards will have already been sent when the event ended. We'll just make the call to make sure it comes through.
			Managers.GuildWar.ClaimRewards();
		}

		// The claim buffer is checked first, so the earned-rewards header only shows once the
		// buffer has ended.
		if(Managers.GuildWar.CurrentEvent.ClaimBufferTimeRemaining >= 0) {
			rewardsHeader.text = "Event Rewards";
			rewardsEarned.gameObject.SetActive(false);
		} else if(Managers.GuildWar.CurrentEvent.EarnedRewards) {
			rewardsHeader.text = "You've earned rewards!";
			rewardsEarned.gameObject.SetActive(true);
		} else {
			rewardsHeader.text = "You didn't earn any rewards.";
			rewardsEarned.gameObject.SetActive(false);
		}

		setTitle(Managers.GuildWar.CurrentEvent.Name);

		// War time above zero shows the war end, then the claim buffer end, and otherwise the
		// claim end.
		if(Managers.GuildWar.CurrentEvent.WarTimeRemaining > 0) {
			timeLabel.text = "Event Time Left:";
			timeLeft.Reset(Managers.GuildWar.CurrentEvent.WarEndTime);
		} else if(Managers.GuildWar.CurrentEvent.IsInClaimBuffer) {
			timeLabel.text = "Rewards Pending:";
			timeLeft.Reset(Managers.GuildWar.CurrentEvent.ClaimBufferEndTime);
		} else {
			timeLabel.text = "Claim Time Left:";
			timeLeft.Reset(Managers.GuildWar.CurrentEvent.ClaimEndTime);
		}

        UpdatePoints();
    }

	void OnDisable() {
		Messenger.RemoveListener("GUILD_WAR_RANKINGS_UPDATED", UpdateRankings);
	}

	/// <summary>
	/// Sets flags on the event's own reward entries before collecting them. The primary cost is a
	/// worst guild rank still reached (rank 3 reaches 5, rank 8 does not). The secondary cost needs
	/// at least that many personal points.
	/// </summary>
	private List<DataObject> GetRewards() {
		List<DataObject> data = new List<DataObject>(Managers.GuildWar.CurrentEvent.Rewards.Count);
		for(int i = 0; i < Managers.GuildWar.CurrentEvent.Rewards.Count; i++) {
			var reward = Managers.GuildWar.CurrentEvent.Rewards[i];
			reward.PrimaryCostReached = reward.PrimaryCost >= Managers.GuildWar.CurrentEvent.GuildRank;
			reward.SecondaryCostReached = reward.SecondaryCost <= Managers.GuildWar.CurrentEvent.PersonalPoints;
			data.Add(Managers.GuildWar.CurrentEvent.Rewards[i]);
		}
		return data;
	}

    private void UpdatePoints()
    {
        guildRank.text = Managers.GuildWar.CurrentEvent.GuildRank.ToString();
        guildPoints.text = Managers.GuildWar.CurrentEvent.GuildPoints.ToString();
        personalPoints.text = Managers.GuildWar.CurrentEvent.PersonalPoints.ToString();
    }
	
	/// <summary>
	/// Set by ShowGuildRankings or ShowMemberRankings; while it is null, rankings messages are
	/// ignored.
	/// </summary>
	System.Action LoadRankingsBoard;

    private void ShowGuildRankings()
    {
		LoadRankingsBoard = () => {
        	rankings.LoadRankingBoard(Managers.GuildWar.LocalRankings);
		};
		Managers.GuildWar.GetGuildWarRankings();
    }
    
    private void ShowMemberRankings()
    {
        LoadRankingsBoard = () => {
        	rankings.LoadRankingBoard(Managers.GuildWar.MemberRankings);
		};
		Managers.GuildWar.GetGuildWarRankings();
    }
	
	void UpdateRankings() {
		if(LoadRankingsBoard == null || rankings == null) return;
		overviewContents.SetActive(false);
		rankings.gameObject.SetActive(true);
		LoadRankingsBoard();
	}

	/// <summary>
	/// The first close backs out of the ranking board to the overview; a second close shuts the
	/// popup.
	/// </summary>
	public override void ClosePopup() {
		if(rankings != null && rankings.gameObject.activeInHierarchy) {
			rankings.gameObject.SetActive(false);
			overviewContents.SetActive(true);
		} else {
			base.ClosePopup();
		}
	}

	public static GuildWarPopup Instantiate()
    {
        return DorvaDex.AbstractManagers.Popup.LoadPopup(Resources.Load<GameObject>("Popups/GuildWarPopup")).GetComponent<GuildWarPopup>();
    }
}
