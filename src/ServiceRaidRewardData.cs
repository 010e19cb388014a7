/*
 * Holds one player's damage record for a raid battle event and whether its reward was claimed, all
 * read by Map. Missing fields fall back to "0" for the user id, zero for the numbers and false for
 * the claim flag.
 */
using UnityEngine;
using DorvaDex.Data;

public class ServiceRaidRewardData : ServiceData
{
    public ServiceRaidRewardData() : base() { }

    public ServiceRaidRewardData(JSONObject json)
    {
        Map(json);
    }

    public string UserID { get; private set; }
    public int BattleID { get; private set; }
    public int EventID { get; private set; }
    public int DamageDealt { get; private set; }
    public bool ClaimedReward { get; private set; }

    public override void Map(JSONObject json)
    {
        base.Map(json);

        UserID = JSONUtils.ToJSONString(json, "user_id", "0");
        BattleID = JSONUtils.ToJSONInt(json, "raid_battle_id", 0);
        EventID = JSONUtils.ToJSONInt(json, "raid_event_index", 0);
        DamageDealt = JSONUtils.ToJSONInt(json, "damage_dealt", 0);
        ClaimedReward = JSONUtils.ToJSONBool(json, "claimed_reward", false);
    }
}
