/*
 * Turns a combat payload into a battle record. Map reads ids, both decks, enemy and player stats,
 * the per-turn log, the card map, the outcome and the rewards, and hands each list entry to its
 * own data class. Optional fields fall back to empty lists or leave the property as it was.
 * HasOutcome and HasRewards record whether the outcome and reward fields were present. GetTurn and
 * the typed Equals let two records be compared turn by turn.
 */
using System;
using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

public static class JSONObjectHelper_ServiceCombatData
{
    /// <summary>
    /// Leaves result null when the field is absent, so callers must check it before use.
    /// </summary>
    public static void FieldValue(this JSONObject json, string name, out ServiceCombatData result)
    {
        JSONObject _result;
        if (json.TryGetField(name, out _result)) result = new ServiceCombatData(_result);
        else result = null;
    }
}

public class ServiceCombatData : ServiceData
{
    /// <summary>
    /// Starts every list empty. The JSON constructor does not chain here, so after it the lists
    /// hold only what Map assigns.
    /// </summary>
    public ServiceCombatData()
    {
        Turns = new List<ServiceCombatTurnData>();
        AttackDeck = new List<ServiceCombatCardMapData>();
        DefendDeck = new List<ServiceCombatCardMapData>();
        CardMap = new List<ServiceCombatCardMapData>();
        Rewards = new List<ServiceRewardData>();
    }
    public ServiceCombatData(JSONObject json) { Map(json); }

    public long BattleID { get; set; }
    public int HostID { get; set; }
    public bool HostIsAttacker { get; set; }

    public int AttackCommanderID { get; set; }
    public List<ServiceCombatCardMapData> AttackDeck { get; set; }

    public int DefendCommanderID { get; set; }
    public List<ServiceCombatCardMapData> DefendDeck { get; set; }

    public int EnemySize { get; set; }
    public int EnemyID { get; set; }
    public string EnemyName { get; set; }
    public int EnemyMaxHealth { get; set; }
    public int PlayerMaxHealth { get; set; }

    public int MissionID { get; set; }
    public bool IsLeagueBattle { get; set; }

    public List<ServiceCombatTurnData> Turns { get; set; }
    public List<ServiceCombatCardMapData> CardMap { get; set; }

    public string EndTime { get; set; }
    public bool IsWinner { get; set; }
    public bool IsLoser { get; set; }

    public bool HasOutcome { get; set; }
    public bool HasRewards { get; set; }
    public List<ServiceRewardData> Rewards { get; set; }
    public ServiceBattleMessage BattleMessage { get; set; }

    public long RandomSeed { get; set; }
    public int MaxTurns { get; private set; }
    public int EnemyEquipmentID { get; private set; }
    public int PlayerEquipmentID { get; private set; }

    public List<ServiceCardLevelUpData> CardLevelUpData { get; set; } 
    public List<ServiceBattlegroundEffectData> BattlegroundEffects { get; set; } 

    public override void Map(JSONObject json)
    {
        base.Map(json);

        Debug.LogWarning("parsing combat data: " + json.ToString());

        if (json.HasField("battleground_effects"))
        {
            BattlegroundEffects = json.ToJSONList<ServiceBattlegroundEffectData>("battleground_effects");
        }
        else
        {
            BattlegroundEffects = new List<ServiceBattlegroundEffectData>();
        }

        BattleID = json.ToJSONLong("battle_id", 0);
        HostID = json.ToJSONInt("host_id", 0);
        HostIsAttacker = json.ToJSONBool("host_is_attacker", false);

        AttackCommanderID = json.ToJSONInt("attack_commander", 0);
        RandomSeed = json.ToJSONLong("random_seed", 0);
        // MaxTurns falls back to 50, not 0, when max_turns is missing.
        MaxTurns = json.ToJSONInt("max_turns", 50);
        AttackDeck = json.ToJSONList<ServiceCombatCardMapData>("attack_deck");
        if (json.HasField("defend_deck"))
        {
            DefendDeck = json.ToJSONList<ServiceCombatCardMapData>("defend_deck");
        }
        else
        {
            DefendDeck = new List<ServiceCombatCardMapData>();
        }

        // BattleMessage is assigned only when present, so a fresh instance keeps null.
        if (json.HasField("battle_message"))
        {
            BattleMessage = new ServiceBattleMessage(json.GetField("battle_message"));
        }

        DefendCommanderID = json.ToJSONInt("defend_commander", 0);

        EnemySize = json.ToJSONInt("enemy_size", 0);
        EnemyName = json.ToJSONString("enemy_name", string.Empty);
        EnemyID = json.ToJSONInt("enemy_id",0);
        PlayerMaxHealth = json.ToJSONInt("player_maxhealth", 0);
        EnemyMaxHealth = json.ToJSONInt("enemy_maxhealth", 0);
        PlayerEquipmentID = json.ToJSONInt("player_equipment_id", 0);
        EnemyEquipmentID = json.ToJSONInt("enemy_equipment_id", 0);


        MissionID = json.ToJSONInt("mission_id", 0);

        JSONObject kvStore;
        // IsLeagueBattle is only read from the nested kv_store object; without that object the
        // flag keeps its prior value.
        if (json.TryGetField("kv_store", out kvStore))
        {
            IsLeagueBattle = kvStore.ToJSONBool("is_league_battle", false);
        }

        Turns = json.ToJSONList<ServiceCombatTurnData>("turn");
        CardMap = json.ToJSONList<ServiceCombatCardMapData>("card_map");

        // Without a winner field, none of HasOutcome, IsWinner or IsLoser is written, so on a new
        // instance all three stay false. With the field, IsLoser is always the opposite of
        // IsWinner.
        if (json.HasField("winner"))
        {
            HasOutcome = true;
            IsWinner = json.ToJSONBool("winner", false);
            IsLoser = !IsWinner;
        }

        if (json.HasField("rewards"))
        {
            HasRewards = true;
            Rewards = json.ToJSONList<ServiceRewardData>("rewards");
        }
        else
        {
            HasRewards = false;
            Rewards = new List<ServiceRewardData>();
        }
    }

    /// <summary>
    /// Always false, whatever data was parsed.
    /// </summary>
    public bool InLiveBattle { get { return false; } }
    /// <summary>
    /// Zero or negative mission ids count as no mission, including the default 0 when mission_id is
    /// absent.
    /// </summary>
    public bool MissionExists { get { return MissionID > 0; } }

    public override string ToString()
    {
        return string.Format("[ServiceCombatData: BattleID={0}, HostID={1}, HostIsAttacker={2}, AttackCommanderID={3}, AttackDeck={4}, DefendCommanderID={5}, EnemySize={6}, MissionID={7}, Turns={8}, CardMap={9}, EndTime={10}, IsWinner={11}, IsLoser={12}, InLiveBattle={13}, MissionExists={14}]", BattleID, HostID, HostIsAttacker, AttackCommanderID, AttackDeck, DefendCommanderID, EnemySize, MissionID, Turns, CardMap, EndTime, IsWinner, IsLoser, InLiveBattle, MissionExists);
    }

    /// <summary>
    /// Defers to base equality. The turn-based comparison below runs only when the argument is
    /// statically typed ServiceCombatData.
    /// </summary>
    public override bool Equals(object obj)
    {
        return base.Equals(obj);
    }

    /// <summary>
    /// Linear scan that returns the first turn whose number matches, or null when none does.
    /// </summary>
    public ServiceCombatTurnData GetTurn(int t)
    {
        foreach (ServiceCombatTurnData data in Turns)
        {
            if (data.Turn == t) return data;
        }

        return null;
    }

    /// <summary>
    /// Compares only the turns of this record, and each must find an equal turn by number in other.
    /// Turns that exist only in other are ignored: with this holding turns 1 and 2 and other
    /// holding 1, 2 and 3, matching turns 1 and 2 give true. An empty Turns list gives true.
    /// </summary>
    public bool Equals(ServiceCombatData other)
    {
        if (other == null) return false;

        foreach (ServiceCombatTurnData turn in Turns)
        {
            // A missing turn gives null here, and the typed turn Equals returns false for null.
            ServiceCombatTurnData otherTurn = other.GetTurn(turn.Turn);
            if (!turn.Equals(otherTurn)) return false;
        }

        return true;
    }
}
