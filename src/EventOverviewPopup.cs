/*
 * Shows one event's name, description, points, rank, countdown and rewards, and routes to view,
 * rankings or claim actions. Refresh opens the popup, stores the event and lazily adds a
 * LocalTimer that calls updateTime each second. OnEnable and OnDisable start and stop the timer
 * along with the popup. updateTime switches the popup to its finished state once the tracked end
 * time passes.
 */
using UnityEngine;
using System;
using Tyrant;
using DorvaDex;
using DorvaDex.Data;

public class EventOverviewPopup : Popup
{
	public tk2dTextMesh nameLabel;
	public tk2dTextMesh descLabel;
	public tk2dTextMesh timeLeftLabel;
	public tk2dTextMesh pointsLabel;
	public WebLoadingSprite pointsIcon;
	public tk2dTextMesh rankLabel;
	public WebLoadingSprite rankIcon;
	public SwipeGrid rewardGrid;
	public GameObject viewButton;
	public GameObject claimButton;

	protected ServiceEventData eventData;
	protected LocalTimer timer;
	
	public void Refresh(ServiceEventData eventData)
	{
		// During the tutorial nothing opens and no event is stored.
		if (Managers.Tutorial.InTutorial)
		{
			return;
		}
		
		OpenPopup();
		
		this.eventData = eventData;
		
		nameLabel.text = "" + eventData.Name;
		descLabel.text = "" + eventData.Desc;
		timeLeftLabel.color = Color.yellow;
		// Resets the buttons to the running state; updateTime may flip them if the event has
		// already ended.
		claimButton.SetActive (false);
		viewButton.SetActive (true);
		if (eventData.Points > 0)
		{
			pointsLabel.gameObject.SetActive (true);
			pointsLabel.text = "" + eventData.Points;
			if (!string.IsNullOrEmpty(eventData.PointsIcon))
			{
				pointsIcon.SetSprite(TSprite.UI, "", eventData.PointsIcon);
			}
		}
		else
		{
			pointsLabel.gameObject.SetActive (false);
		}
		if (eventData.Rank > 0)
		{
			rankLabel.gameObject.SetActive (true);
			rankLabel.text = "#" + eventData.Rank;
			if (!string.IsNullOrEmpty(eventData.RankIcon))
			{
				rankIcon.SetSprite(TSprite.UI, "", eventData.RankIcon);
			}
		}
		else
		{
			rankLabel.gameObject.SetActive (false);
		}
		// The timer is added only once and reused on later refreshes.
		if (timer == null)
		{
			timer = gameObject.AddComponent<LocalTimer>();
			timer.Interval = 1;
			timer.NotifyMethod = "updateTime";
		}
		timer.StartTimer();

		Managers.Events.setViewedEvent();
		rewardGrid.RefreshData (DataObject.convertDataList<ServiceEventRewardData>(eventData.EventRewards));
		// Called directly so the countdown is correct before the first timer tick.
		updateTime();
	}
	
	public int getSelectedEvent()
	{
		return eventData.EventID;
	}

	public void OnEnable()
	{
		if (timer != null)
		{
			timer.StartTimer();
		}
	}

	public void OnDisable()
	{
		if (timer != null)
		{
			timer.StopTimer();
		}
	}
	
	private void updateTime()
	{
		if (eventData == null)
		{
			return;
		}
		
		// An EndTime of 0 or less means there is no countdown, and the label is hidden.
		if (eventData.EndTime > 0)
		{
			// Remaining seconds: a tracking end of 1000 at game time 940 gives 60, which is passed
			// to the digital time format.
			long t = eventData.TrackingEndTime - DorvaDex.AbstractManagers.GameTime.seconds;
			if (t <= 0)
			{
				timeLeftLabel.text = "Event Finished";
				timeLeftLabel.color = Color.red;
				// The claim button appears only if the rewards are still unclaimed.
				claimButton.SetActive(!eventData.HasClaimedRewards);
				viewButton.SetActive(false);
			}
			else
			{
				timeLeftLabel.text = FormatUtils.TimeDigital(t);
			}
			timeLeftLabel.gameObject.SetActive(true);
		}
		else
		{
			timeLeftLabel.gameObject.SetActive(false);
		}
	}

	public void onViewTapped()
	{
		ClosePopup();

		// Only endless-dungeon events go to the map with the event battle preselected; other types
		// just close the popup.
		if (eventData.Type == EndlessDungeonManager.EVENT_TYPE)
		{
			MapInputInterface.OverridePreviouslySelectedBattleID("EventBattle" + eventData.EventID);
			Managers.ScreenMgr.NavigateTo(TScreen.Map);
		}
	}
	
	public void onRankingsTapped ()
	{
		Managers.ScreenMgr.RankingPopup.LoadRankingBoard("event", "" + eventData.EventID);
	}
	
	public void onClaimTapped ()
	{
		Managers.Events.ClaimRewards (eventData.EventID);
	}
}
