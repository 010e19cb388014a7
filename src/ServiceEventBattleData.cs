/*
 * Adds event-specific attempt tracking to a battle entry. Attempts recharge one per
 * RechargeDuration seconds since LastUpdateTime, up to MaxAttempts.
 */
using UnityEngine;
using DorvaDex.Data;
using static DorvaDex.AbstractManagers;

public class ServiceEventBattleData : ServiceBattleData
{
    public ServiceEventBattleData(){}
	public ServiceEventBattleData(int event_id, JSONObject json) : base(json)
	{
		EventID = event_id;
		NumAttempts = json.ToJSONInt("num_attempts", 0);
		RefillCost = json.ToJSONInt("refill_cost", 0);
		LastUpdateTime = json.ToJSONLong("attempt_update_time", 0);
		MaxAttempts = json.ToJSONInt("max_attempts", 0);
		RechargeDuration = json.ToJSONInt("attempt_recharge_duration", 0);
	}

	public int EventID{get;private set;}
	public int NumAttempts{get;private set;}
	public int RefillCost{get;private set;}
	public long LastUpdateTime{get;private set;}
	public int MaxAttempts{get;private set;}
	public int RechargeDuration{get;private set;}

	public int GetNumAttemptsWithRecharge()
	{
		int retVal = NumAttempts;
		// Example: LastUpdateTime 1000, RechargeDuration 300 and current time 1700 give 2
		// recharges, so 3 stored attempts become 5, capped to a MaxAttempts of 4.
		int rechargeClips = Mathf.FloorToInt((GameTime.seconds - LastUpdateTime)/RechargeDuration);
		if(rechargeClips > 0)
		{
			retVal += rechargeClips;
			if(retVal > MaxAttempts) retVal = MaxAttempts;
		}

		return retVal;
	}

	public long GetNextUpdateTime()
	{
		int rechargeClips = Mathf.FloorToInt((GameTime.seconds - LastUpdateTime)/RechargeDuration);
		// Same example: the next recharge lands at 1000 + 3 × 300 = 1900.
		long nextTime = LastUpdateTime +((rechargeClips+1) * RechargeDuration);
		return nextTime;	
	}

	public bool IsTrackingComplete()
	{
		ServiceEventData ed = Managers.Events.FindEvent(this.EventID);
		// An event that can no longer be found counts as finished.
		if(ed == null) return true;

		return (ed.TrackingEndTime <= GameTime.seconds);
	}

	public override TCombatType BattleType{
		get{
			return TCombatType.EventBattle;
		}
	}

	public override string SelectionID{
		get{
			// Prefixing the event id keeps each event battle's selection key distinct.
			return "EventBattle" + EventID;
		}
	}


}
