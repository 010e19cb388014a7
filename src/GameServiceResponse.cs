/*
 * Common base of every service reply. The JSON constructor reads the basic response and request
 * data from the reply's root and forwards any user or completed achievements to the achievement
 * manager. It finally lets the initialization manager check the reported version. Derived
 * constructors run only after all of this.
 */
using System;
using DorvaDex.Data;
using System.Collections.Generic;

public abstract class GameServiceResponse
{
	public ServiceBasicData Response { get; set; }
	public ServiceRequestData Request { get; set; }
	
	public GameServiceResponse ()
	{
	}
	
	public GameServiceResponse (JSONObject json)
	{
		Response = new ServiceBasicData(json);
		Request = new ServiceRequestData(json);

		if( json.HasField("user_achievements"))
		{
			List<ServiceAchievementData> achievements = new List<ServiceAchievementData>();

			JSONObject achievementData = json.GetField("user_achievements");
			foreach(JSONObject data in achievementData.list)
			{
				// Every entry is converted; unlike the card and deck lists elsewhere, nothing is
				// skipped here.
				achievements.Add( new ServiceAchievementData(data));
			}

			Managers.Achievement.UpdateAchievements(achievements);
		}

		if( json.HasField("completed_achievements"))
		{
			List<ServiceAchievementData> completed = new List<ServiceAchievementData>();
			
			JSONObject completeData = json.GetField("completed_achievements");
			foreach(JSONObject data in completeData.list)
			{
				completed.Add( new ServiceAchievementData(data));
			}
			
			Managers.Achievement.UpdateCompleted(completed);
		}

		// change version if need to.
		Managers.Initialization.CheckVersion(Response.Version);
	}
}
