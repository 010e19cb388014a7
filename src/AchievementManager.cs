using System;
using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;


[AddComponentMenu("Tyrant/Managers/Achievement Manager")]
public class AchievementManager : GameManager
{
	// Amazon game circle achievement IDs
	private const string ACHIEVEMENT_MISSION_3     = "YOUR_ACHIEVEMENT_ID_MISSION_3"; // Mt. Fuji
	private const string ACHIEVEMENT_MISSION_503   = "YOUR_ACHIEVEMENT_ID_MISSION_503"; // Precision Strike
	private const string ACHIEVEMENT_MISSION_619   = "YOUR_ACHIEVEMENT_ID_MISSION_619"; // Unknown
	private const string ACHIEVEMENT_FUSE_EQUIPMENT= "YOUR_ACHIEVEMENT_ID_FUSE_EQUIPMENT"; //3-star fusion
	private const string ACHIEVEMENT_FUSE_EQUIPMENT_8 = "";
	private const string ACHIEVEMENT_FUSE_DARIUS   = "YOUR_ACHIEVEMENT_ID_FUSE_DARIUS"; // Firestorm = Darius
	private const string ACHIEVEMENT_GET_T3        = "YOUR_ACHIEVEMENT_ID_GET_T3";
	private const string ACHIEVEMENT_GET_T4        = "YOUR_ACHIEVEMENT_ID_GET_T4";
	private const string ACHIEVEMENT_GET_T5        = "YOUR_ACHIEVEMENT_ID_GET_T5";
	private const string ACHIEVEMENT_BARREL_ROLL   = "YOUR_ACHIEVEMENT_ID_BARREL_ROLL"; // Somebody said He-Man?
	private const string ACHIEVEMENT_PVP_1000      = "YOUR_ACHIEVEMENT_ID_PVP_1000";
	private const string ACHIEVEMENT_PVP_2000      = "YOUR_ACHIEVEMENT_ID_PVP_2000";
	private const string ACHIEVEMENT_PVP_4000      = "YOUR_ACHIEVEMENT_ID_PVP_4000";
	private const string LEADERBOARD_PVP           = "YOUR_LEADERBOARD_ID_PVP"; // Leaderboard id

	private List<DataObject> _achievements;
	private List<DataObject> _completed;
	private ServiceAchievementData newAchievement;

	List<ServiceRankingBoardData> boards;
	private Action<ServiceRankingBoardData> _callback;

	public AchievementManager() {}

	public bool hasViewedAchievement(int achievement_id)
	{
		var key = "viewed_achievement."+achievement_id;
		return PlayerPrefs.HasKey(key);
	}

	public void setViewedAchievement(int achievement_id)
	{
		var key = "viewed_achievement."+achievement_id;
		PlayerPrefs.SetInt(key, 1);
	}

	public bool HasCompleted {
		get {
			return _completed != null && _completed.Count > 0;
		}
	}

	public void SaveBoards (List<ServiceRankingBoardData> allBoards)
	{
		boards = allBoards;
	}

	public List<ServiceRankingBoardData> GetBoards ()
	{
		return boards != null ? boards : new List<ServiceRankingBoardData>();
	}

	public ServiceRankingBoardData GetBoard (string name_id)
	{
		return boards.Find (b => b.Key == name_id);
	}

	public void UpdateRankingBoardData(string ranking_id, string ranking_index, Action<ServiceRankingBoardData> callback)
	{
		StartCoroutine(Service.getRankings(ranking_id, ranking_index, onRankingBoardDataUpdated));
		_callback = callback;
	}

	public void onRankingBoardDataUpdated(APIResponse response)
	{
		_callback(response.RequestedBoard);
		_callback = null;
	}

	public override void Startup()
	{
		_status = TManagerStatus.Started;
		Messenger.AddListener("SCREEN_LOADED",  onScreenLoaded);
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
		Messenger.RemoveListener("SCREEN_LOADED",  onScreenLoaded);
	}

	private bool hasReadyAchievement(int achievement_id)
	{
		if(_achievements == null)
		{
			return false;
		}

		foreach(ServiceAchievementData achievementData in _achievements)
		{
			if(achievementData.achievement_id == achievement_id)
			{
				return true;
			}
		}

		return false;
	}

	public void UpdateAchievements(List<ServiceAchievementData> data)
	{
		foreach(ServiceAchievementData achievementData in data)
		{
			if(!hasReadyAchievement(achievementData.achievement_id)
			   && achievementData.speechOpen.Count > 0
			   && !hasViewedAchievement(achievementData.achievement_id))
			{
				newAchievement = achievementData;
			}
		}

		_achievements = DataObject.convertDataList<ServiceAchievementData>(data);
		Messenger.Broadcast("ACHIEVEMENTS_UPDATED");
	}

	public List<DataObject> getAchievements()
	{
		return _achievements;
	}

	public void UpdateCompleted(List<ServiceAchievementData> data)
	{
		_completed = DataObject.convertDataList<ServiceAchievementData>(data);
		if (Managers.ScreenMgr.CurrentScreen == TScreen.Battle)
		{
			// do not show on the battle screen
			return;
		}
	
		Messenger<List<DataObject>>.Broadcast("ACHIEVEMENTS_COMPLETED", _completed);
	}

	// Brokadcasts the Completed if active. Helps to show the achievement after a battle
	public void BroadcastCompleted()
	{
		Messenger<List<DataObject>>.Broadcast("ACHIEVEMENTS_COMPLETED", _completed);
	}

	public bool hasReadyAchievements()
	{
		if(_achievements == null)
		{
			return false;
		}

		foreach(ServiceAchievementData data in _achievements)
		{
			if(data.progress >= data.max_progress)
			{
				return true;
			}
		}
		return false;
	}

	public void completeAchievement(int achievement_id)
	{
		StartCoroutine(Service.completeAchievement(achievement_id, onUpdateAchievements));
	}

	public void onUpdateAchievements(APIResponse response)
	{
		Messenger.Broadcast("ACHIEVEMENTS_UPDATED");
	}

	#region handle new achievements
	public void onScreenLoaded()
	{
		if(Managers.ScreenMgr.CurrentScreen != TScreen.Base)
		{
			return;
		}

		if(newAchievement != null)
		{
			handleNewAchievement(newAchievement);
			newAchievement = null;
		}
	}

	private void handleNewAchievement(ServiceAchievementData achievement)
	{
		if(achievement.speechOpen.Count > 0 )
		{
			Managers.ScreenMgr.DialogPopup.loadLines(achievement.speechOpen);
			setViewedAchievement(achievement.achievement_id);
		}
	}
	#endregion

	public void recordMissionProgress(int mission_id)
	{
		switch(mission_id)
		{
			case 3: recordProgress(ACHIEVEMENT_MISSION_3, 100); break;
			case 503: recordProgress(ACHIEVEMENT_MISSION_503, 100); break;
			case 619: recordProgress(ACHIEVEMENT_MISSION_619, 100); break;
		}
	}

	public void recordPvpRating(int rating)
	{
		recordProgress(ACHIEVEMENT_PVP_1000, rating * 100f / 1000f);
		recordProgress(ACHIEVEMENT_PVP_2000, rating * 100f / 2000f);
		recordProgress(ACHIEVEMENT_PVP_4000, rating * 100f / 4000f);

		if(AppInfo.IsAmazonBuild && AGSClient.IsServiceReady())
		{
#if UNITY_ANDROID && ( AMAZON_BUILD_DEBUG || AMAZON_BUILD_RELEASE )
			AGSLeaderboardsClient.SubmitScoreCompleted += delegate(AGSSubmitScoreResponse response)
			{
				if (response.IsError())
				{
					Debug.LogError("Amazon leaderboard error (" + response.leaderboardId + "): " + response.error);
				}
				else
				{
					Debug.Log("Amazon leaderboard recorded (" + response.leaderboardId + ")");
				}
			};
			AGSLeaderboardsClient.SubmitScore(LEADERBOARD_PVP, rating);
#endif
		}
		else
		{
			Social.ReportScore(rating, LEADERBOARD_PVP, null);
		}
	}

	public void recordUnitAcquired(int rarity)
	{
		if(rarity >= 3)
		{
			recordProgress(ACHIEVEMENT_GET_T3, 100);
		}

		if(rarity >= 4)
		{
			recordProgress(ACHIEVEMENT_GET_T4, 100);
		}

		if (!Managers.Player.UserData.RealmID.HasValue && rarity >= 5)
		{
			recordProgress(ACHIEVEMENT_GET_T5, 100);
		}
	}

	public void recordFuseEquipment(int item_id)
	{
		recordProgress(ACHIEVEMENT_FUSE_EQUIPMENT, 100);
	}

	public void recordFusion(int unit_id)
	{
		if(Managers.Player.UserData.RealmID.HasValue)
		{
			// cooperative server does not have all towers
			return;
		}

		switch(unit_id)
		{
			case 503: recordProgress(ACHIEVEMENT_FUSE_DARIUS, 100); break;
		}
	}

	public void recordBarrelRoll()
	{
		recordProgress(ACHIEVEMENT_BARREL_ROLL, 100);
	}

	private void recordProgress(string id, float progress)
	{
		if(AppInfo.IsAmazonBuild && AGSClient.IsServiceReady())
		{
#if UNITY_ANDROID && ( AMAZON_BUILD_DEBUG || AMAZON_BUILD_RELEASE )
			AGSAchievementsClient.UpdateAchievementCompleted += delegate(AGSUpdateAchievementResponse response)
			{
				if (response.IsError())
				{
					Debug.LogError("Amazon achievement error (" + response.achievementId + "): " + response.error);
				}
				else
				{
					Debug.Log("Amazon achievement recorded (" + response.achievementId + ")");
				}
			};
			Debug.Log("GameCircleAchievemnt sent (" + id + ")...");
			AGSAchievementsClient.UpdateAchievementProgress(id, progress);
#endif
		}
		else if(Social.localUser != null && Social.localUser.authenticated && !string.IsNullOrEmpty(id))
		{
			Social.ReportProgress(id, progress, delegate(bool success) {
				Debug.Log ("Record progress id=" + id + " success=" + success);
			});
		}
	}
}
