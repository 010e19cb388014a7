/*
 * Parsed guild war event holding the event ID, rules, rank and points, reward list and timing.
 * Derived properties compare the stored times with GameTime.seconds to give the remaining war
 * time, the claim buffer window and the claim deadline. Field initializers hold only for instances
 * made with the parameterless constructor.
 */
using static DorvaDex.AbstractManagers;
using DorvaDex.Data;
using System.Collections.Generic;
using Tyrant.Data;
using UnityEngine;

public class ServiceGuildWarEventData : ServiceData
{
    public readonly int EventID;

    public readonly long MatchStartTime;
    public readonly long WarEndTime;
    public readonly long ClaimBufferDuration;
    public readonly long ClaimEndTime;

    // Messages
    public readonly string Name                 = "The Prototype War";
    public readonly int    MinMembers           = 2;
    public readonly bool   HasMinMembers        = true;
    public readonly int    MaxDefeats           = 3;
    public readonly int    RetryCost            = 15;
    public readonly int    TotalMatches         = 14;

    // Guild info
    public readonly int    GuildRank            = 21;
    public readonly int    GuildPoints          = 12345;
    public readonly int    PersonalPoints       = 10;

    // Rewards
    public readonly List<ServiceClaimRewardData> Rewards = new List<ServiceClaimRewardData>();
    public readonly long ViewedMatchHistoryTime;
    public readonly bool HasRewardsToClaim;

    #region Constructors
	
    public ServiceGuildWarEventData(JSONObject json) : base(json)
    {		
        json.FieldValue("id", out EventID, 0);
        json.FieldValue("name", out Name, string.Empty);
        json.FieldValue("min_members", out MinMembers, 0);
        json.FieldValue("has_min_members", out HasMinMembers, false);            
        json.FieldValue("max_defeats", out MaxDefeats, 0);
        // The JSON key "refresh_cost" fills RetryCost.
        json.FieldValue("refresh_cost", out RetryCost, 0);
        json.FieldValue("total_matches", out TotalMatches, 14);
        json.FieldValue("guild_rank", out GuildRank, 0);
        json.FieldValue("guild_points", out GuildPoints, 0);
        json.FieldValue("personal_points", out PersonalPoints, 0);            
        json.FieldValue("match_start_time", out MatchStartTime, 0L);
        json.FieldValue("tracking_end_time", out WarEndTime, 0L);
        // The buffer duration is in minutes and is turned into seconds in ClaimBufferEndTime.
        json.FieldValue("tracking_buffer_duration_minutes", out ClaimBufferDuration, 0L);
        json.FieldValue("end_time", out ClaimEndTime, 0L);
        json.FieldValue("_____", out ViewedMatchHistoryTime, 0L);
        json.FieldValue("has_rewards", out HasRewardsToClaim, false);
        json.FieldValue("event_reward", out Rewards);
    }

    public ServiceGuildWarEventData() : base() { }

    #endregion

    public override ServiceData Create(JSONObject json)
    {
        return new ServiceGuildWarEventData(json);
    }

    /// <summary>
    /// Positive while the war is still running, zero or negative once it has ended.
    /// </summary>
    public long WarTimeRemaining                { get { return WarEndTime - GameTime.seconds; } }
    /// <summary>
    /// For example, WarEndTime 1000 with a 30-minute buffer gives 1000 + 1800 = 2800.
    /// </summary>
    public long ClaimBufferEndTime              { get { return WarEndTime + ClaimBufferDuration * 60; } }
    public long ClaimBufferTimeRemaining        { get { return ClaimBufferEndTime - GameTime.seconds; } }
    public long ClaimTimeRemaining              { get { return ClaimEndTime - GameTime.seconds; } }

    /// <summary>
    /// True once the war is over and the buffer has not yet ended, with both edges included. With
    /// the times above, at game time 1500 the war is 500 seconds past and 1300 seconds of buffer
    /// remain, so this is true.
    /// </summary>
    public bool IsInClaimBuffer                 { get { return WarTimeRemaining <= 0 && ClaimBufferTimeRemaining >= 0; } }
    /// <summary>
    /// True if at least one reward in the list is marked earned.
    /// </summary>
    public bool EarnedRewards
    {
        get
        {
            for (int i = 0; i < Rewards.Count; i++)
            {
                if (Rewards[i].Earned) { return true; }
            }
            return false;
        }
    }
}
