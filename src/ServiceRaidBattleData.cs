/*
 * Reads a raid battle's fixed description from JSON, then layers its live status on top through a
 * separate ReadStatus call. Map reads the static fields, builds the card and item reward lists
 * from rewards.loot, and resets CurrentHealth to TotalHealth. ReadStatus should therefore run
 * after Map, because it overwrites health, lock state and respawn time, and it falls back to
 * TotalHealth when health is absent. The derived properties combine these values with
 * GameTime.seconds to pick an icon and to decide whether the enemy is dead and waiting to respawn.
 */
using UnityEngine;
using System.Collections.Generic;
using DorvaDex.Data;
using static DorvaDex.AbstractManagers;

public class ServiceRaidBattleData : ServiceBattleData
{
    public ServiceRaidBattleData()
        : base()
    {
    }

    public ServiceRaidBattleData(JSONObject json)
        : base(json)
    {
        Map(json);
    }

    public int BattleID { get; private set; }
    public int BattleSubtype { get; private set; }
    public int RaidEventIndex { get; private set; }
    public string EnemyName { get; private set; }
    public string EnemyIcon { get; private set; }
    public bool IsLocked { get; private set; }
    public int CombatHealth { get; private set; }
    public int HealthPerHour { get; private set; }
    public int CurrentHealth { get; private set; }
    public int TotalHealth { get; private set; }
    public int RespawnTime { get; private set; }
    public int RespawnDuration { get; private set; }
    public long ServerUpdateTimestamp { get; private set; }
    public List<CardLevelPair> Rewards { get; private set; }
    public List<ItemCountPair> ItemRewards { get; private set; }
    public ServiceRankingBoardData Rankings { get; private set; }

    public int CommandID { get; private set; }

    /// <summary>
    /// Raid subtype:
    /// 0 - Boss
    /// 2 - Mob
    /// </summary>
    public bool IsRaidBoss { get { return BattleSubtype == 0; } }

    public bool IsRaidMob { get { return BattleSubtype == 2; } }

    public string EffectiveIconName
    {
        get
        {
            // When the battle is locked or the player is not in a guild, the boss and mob subtypes
            // show a locked icon instead. Any other subtype falls through to EnemyIcon.
            if (IsLocked || !Managers.Guild.IsInGuild)
            {
                if (IsRaidBoss) return "locked_boss";
                if (IsRaidMob) return "locked_bge_icon";
            }

            return EnemyIcon;
        }
    }


    public float RespawnFraction
    {
        // RespawnTime is compared against GameTime.seconds, while RespawnDuration is scaled by 60
        // as minutes. Example: RespawnTime 1300, now 1000, duration 10 gives 300 / 600 = 0.5. A
        // zero duration returns 1 and skips the division. Once RespawnTime has passed, the result
        // goes to zero or below.
        get { return RespawnDuration == 0 ? 1f : (float)(RespawnTime - GameTime.seconds) / (float)(RespawnDuration * 60); } 
    }

    public bool IsDead
    {
        // The enemy counts as dead only while its health is spent and the respawn countdown is
        // still running. After the fraction reaches zero it reads as alive again, even at zero
        // health. With a zero RespawnDuration the fraction is always 1, so zero health stays dead.
        get { return CurrentHealth <= 0 && RespawnFraction > 0f; }
    }

    /// <summary>
    /// A unit reward. Its level defaults to 1 when the JSON entry has no level.
    /// </summary>
    public struct CardLevelPair
    {
        public int id;
        public int level;
    }

    /// <summary>
    /// An item reward. Its count defaults to 1 when the JSON entry has no num.
    /// </summary>
    public struct ItemCountPair
    {
        public int id;
        public int num;
    }

    public override TCombatType BattleType
    {
        get { return TCombatType.Raid; }
    }

    public override string SelectionID
    {
        get { return "RaidBattle" + BattleID; }
    }

    public override void Map(JSONObject json)
    {
        base.Map(json);

        Debug.Log(json.baseString);

        BattleID = JSONUtils.ToJSONInt(json, "id", 0);
        BattleSubtype = JSONUtils.ToJSONInt(json, "type", 0);
        EnemyName = JSONUtils.ToJSONString(json, "enemy_name", string.Empty);
        EnemyIcon = JSONUtils.ToJSONString(json, "icon", string.Empty);
        CombatHealth = JSONUtils.ToJSONInt(json, "health", 0);
        HealthPerHour = JSONUtils.ToJSONInt(json, "health_per_hour", 0);
        TotalHealth = JSONUtils.ToJSONInt(json, "raid_health", 0);
        RespawnDuration = JSONUtils.ToJSONInt(json, "respawn_time", 0);

        // Rewards
        Rewards = new List<CardLevelPair>();
        ItemRewards = new List<ItemCountPair>();

        JSONObject obj;
        // Both lookups write into obj, so inside the block obj is rewards.loot. If either field is
        // missing, both reward lists stay empty, not null.
        if (json.TryGetField("rewards", out obj) &&
            obj.TryGetField("loot", out obj))
        {
            JSONObject unitsObj;
            if (obj.TryGetField("unit", out unitsObj))
            {
                foreach (var child in unitsObj.list)
                {
                    Rewards.Add(new CardLevelPair
                    {
                        id = JSONUtils.ToJSONInt(child, "id", 0),
                        level = JSONUtils.ToJSONInt(child, "level", 1)
                    });
                }
            }

            JSONObject itemsObj;
            if (obj.TryGetField("item", out itemsObj))
            {
                foreach (var child in itemsObj.list)
                {
                    ItemRewards.Add(new ItemCountPair
                    {
                        id = JSONUtils.ToJSONInt(child, "id", 0),
                        num = JSONUtils.ToJSONInt(child, "num", 1)
                    });
                }
            }
        }

        // Map treats the enemy as being at full health. ReadStatus later replaces this with the
        // live value.
        CurrentHealth = TotalHealth;
    }

    public void ReadStatus(JSONObject json)
    {
        RaidEventIndex = JSONUtils.ToJSONInt(json, "raid_event_index", 0);
        // A missing health field falls back to TotalHealth, which must already have been set by
        // Map.
        CurrentHealth = JSONUtils.ToJSONInt(json, "health", TotalHealth);
        IsLocked = JSONUtils.ToJSONBool(json, "is_locked", false);
        RespawnTime = JSONUtils.ToJSONInt(json, "respawn_time", 0);
        CommandID = JSONUtils.ToJSONInt(json, "marker_id", 0);
        ServerUpdateTimestamp = JSONUtils.ToJSONLong(json, "last_update_time", 0);

        JSONObject rankings = null;
        // Rankings is replaced only when damage_rankings is present. Otherwise it keeps its
        // previous board, or null if none was ever read.
        if (json.TryGetField("damage_rankings", out rankings))
        {
            Rankings = new ServiceRankingBoardData(rankings);
        }
    }

    public override ServiceData Create(JSONObject json)
    {
        return new ServiceRaidBattleData(json);
    }
}
