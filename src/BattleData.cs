/*
 * Wraps one service-side battle record (campaign, rival, event, raid, raid battle or guild war) in
 * a single object that map and battle screens read the same way. Every constructor except the
 * parameterless one calls InitBaseData first to store the source record and copy the shared
 * fields, then sets or overwrites the fields specific to that record type. The derived properties
 * work out lock state, health regrowth, respawn progress and death on each read. They use the
 * stored values, the current GameTime and the Guild, Inventory, Equipment and Raid managers, so
 * their results change over time without new data arriving. A raid parent is told apart from the
 * battles inside a raid by having raid_id set while battle_id stays empty.
 */
using System.Collections.Generic;

using UnityEngine;

using static DorvaDex.AbstractManagers;

public class BattleData
{
    #region Instance cached values

    /// <summary>
    /// Stored lock flag: InitBaseData clears it and the raid battle constructor sets it, but the
    /// IsLocked getter can override it for raid content.
    /// </summary>
    private bool isLocked;
    /// <summary>
    /// When non-empty, IsLockedMessage returns this text ahead of any computed message.
    /// </summary>
    private string isLockedMessage;

    /// <summary>
    /// Raw health as of ServerUpdateTimestamp; the CurrentHealth getter adds the health regrown
    /// since then.
    /// </summary>
    private int currentHealth;

    #endregion

    #region Instantiation

    /// <summary>
    /// Sets nothing, so ServiceData stays null and every property keeps its default value.
    /// </summary>
    public BattleData()
    {
        // this is weird backwards compatibility for new system
        // ignore this
    }

    public BattleData(ServiceCampaignData campaignData)
    {
        InitBaseData(campaignData);

        // specific parameters for mission data
        campaign_id = campaignData.CampaignID;
        // The campaign number becomes a string ID, e.g. 7 gives "7". A non-empty battle_id also
        // keeps IsRaidParent false.
        battle_id = campaignData.CampaignID.ToString();

        EndTime = campaignData.EndTime;
        sensorLevel = campaignData.SensorLevelReq;
        dominanceLevel = campaignData.DominanceReq;
        desc = campaignData.Description;

        IntroSpeech = campaignData.SpeechMap;
    }

    public BattleData(ServiceRivalData rivalData)
    {
        InitBaseData(rivalData);

        FactionName = rivalData.FactionName;
        // Rival battles are identified by the rival's user ID.
        battle_id = rivalData.user_id;

        EndTime = rivalData.EndTime;
        sensorLevel = 0;
        dominanceLevel = 0;
        desc = rivalData.Description;
    }

    public BattleData(ServiceEventData eventData)
    {
        // I hate this type of pattern...
        // this guarantees a new object for every instance
        // this way the events don't share the same battle data objects
        // InitBaseData assigns a reference object to the service data
        // this was done for another reason on another day
        InitBaseData(eventData.BattleData);

        // Assigned after InitBaseData so that event battles report EventBattle whatever BattleType
        // the nested record carries.
        battleType = TCombatType.EventBattle;
        EndTime = eventData.EndTime; // they have a batter display anyway, not a huge deal
    }

    public BattleData(ServiceRaidData raidData)
    {
        InitBaseData(raidData);

        // Setting raid_id and leaving battle_id null makes IsRaidParent true when the record's
        // type is Raid. ResetTime alone is enough to make IsTimed true.
        raid_id = raidData.RaidID;
        EndTime = raidData.EndTime;
        ResetTime = raidData.ResetTime;
    }

    public BattleData(ServiceRaidBattleData raidBattleData)
    {
        InitBaseData(raidBattleData);

        battle_id = raidBattleData.BattleID.ToString();
        BattleSubtype = raidBattleData.BattleSubtype;
        sensorLevel = 0;
        dominanceLevel = 0;
        // Reassigns the Name that InitBaseData already copied from the same record.
        Name = raidBattleData.Name;
        desc = raidBattleData.Description;
        // The private setter only stores the flag; the getter still reports locked for raid
        // content while the player is outside a guild.
        IsLocked = raidBattleData.IsLocked;

        // store some things to calculate R/T health
        HealthPerHour = raidBattleData.HealthPerHour;

        // This timestamp and CurrentHealth come from the same server snapshot, and together they
        // anchor the regrowth calculation in the CurrentHealth getter.
        ServerUpdateTimestamp = raidBattleData.ServerUpdateTimestamp;

        TotalHealth = raidBattleData.TotalHealth;
        CurrentHealth = raidBattleData.CurrentHealth;
        RespawnTime = raidBattleData.RespawnTime;
        RespawnDuration = raidBattleData.RespawnDuration;
        CommandID = raidBattleData.CommandID;
    }

    public BattleData(ServiceGuildWarBattleData guildWarBattleData)
    {
        InitBaseData(guildWarBattleData);

        battle_id = guildWarBattleData.rivalID;
        FactionName = guildWarBattleData.FactionName;
        desc = guildWarBattleData.Description;
    }

    #endregion

    #region Generic Interface

    /// <summary>
    /// The record given to InitBaseData. IsLocked, IsLockedMessage, IsDead and
    /// IsOnlySupportingDeadBosses cast it to a concrete record type depending on battleType.
    /// </summary>
    public ServiceBattleData ServiceData { get; private set; }

    public string Name { get; private set; }
    public string FactionName { get; private set; }

    public long EndTime { get; private set; }

    public long ResetTime { get; private set; }

    public bool IsTimed {
        get {
            // Zero or less in both means the battle has no timer.
            return EndTime > 0 || ResetTime > 0;
        }
    }

    public bool ShouldIndicateTimed { get; private set; }

    public bool IsLocked {
        // Checked in this order: raid content outside a guild is locked; a raid parent is locked
        // while the player owns none of its required item; otherwise the stored flag decides.
        get {
            // raids can't access regular battle data
            if (!Managers.Guild.IsInGuild && 
                (IsRaidBoss || IsRaidMob || IsRaidParent)) {
                return true;
            }

            if (IsRaidParent) {
                // raids get locked in a different way
                return Managers.Inventory.getNumOwned(((ServiceRaidData)ServiceData).ItemRequirement) <= 0;
            }

            return isLocked;
        }

        private set { isLocked = value; }
    }

    public string IsLockedMessage {
        get {
            // Explicit text wins, then raid parent text (guild or required item), then raid mob or
            // boss text, then a generic line.
            if (!string.IsNullOrEmpty(isLockedMessage)) {
                return isLockedMessage;
            }

            if (IsRaidParent) {
                if (!Managers.Guild.IsInGuild) {
                    return "You must join a guild to fight these battles.";
                } else {
                    var item = Managers.Equipment.getEquipmentByID(((ServiceRaidData)ServiceData).ItemRequirement);
                    return "Access denied. You must first obtain the " + item.Name + ".";
                }
            }

            if (IsRaidMob || IsRaidBoss) {
                return "Defeat more bosses to gain access to this area.";
            }

            return "This battle is locked.";
        }
    }

    public long RespawnTime { get; private set; }
    public int RespawnDuration { get; private set; }

    public int PowerLevel { get; private set; }
    public float PowerLevelRating { get; private set; }

    public List<MissionSpeechLine> IntroSpeech { get; private set; }

    private int HealthPerHour { get; set; }
    public int CurrentHealth {
        get {
            // Health regrows linearly from the snapshot, e.g. currentHealth 100 with HealthPerHour
            // 60 and 1800 seconds since ServerUpdateTimestamp gives 100 + round(0.5 × 60) = 130,
            // clamped to TotalHealth. A snapshot at zero or below gets no regrowth.
            int recuperatedHealth = currentHealth <= 0 ? 0 : Mathf.RoundToInt((GameTime.seconds - ServerUpdateTimestamp) / 3600f * HealthPerHour);
            return Mathf.Clamp(currentHealth + recuperatedHealth, 0, TotalHealth);
        }
        private set { currentHealth = value; }
    }
    private long ServerUpdateTimestamp { get; set; }

    public int TotalHealth { get; private set; }

    private int BattleSubtype { get; set; }

    public int CommandID { get; private set; }

    #endregion

    #region Base Properties

    /// <summary>
    /// Copies the fields shared by all record types and clears the lock flag. Constructors may
    /// overwrite these afterwards.
    /// </summary>
    private void InitBaseData(ServiceBattleData data)
    {
        ServiceData = data;

        battleType = data.BattleType;
        Name = data.Name;
        location_id = data.Location;
        IsLocked = false;

        ShouldIndicateTimed = data.ShowPing;

        PowerLevel = (int)data.PowerLevel;
        PowerLevelRating = data.PowerLevelRating;
    }

    public int location_id { get; private set; }

    public TCombatType battleType { get; private set; }
    public string battle_id { get; set; }

    public string desc { get; private set; }

    public int campaign_id { get; private set; }

    public int raid_id { get; set; }

    public int sensorLevel { get; private set; }
    public int dominanceLevel { get; private set; }

    #endregion

    #region Extended properties

    public bool IsRaidParent {
        // A raid parent is a Raid-type entry with a raid ID but no battle ID of its own.
        get { return battleType == TCombatType.Raid && raid_id > 0 && string.IsNullOrEmpty(battle_id); }
    }

    public bool HasHealth {
        get {
            return TotalHealth > 0;
        }
    }

    public float HealthFraction {
        get {
            // For example, 50 of 200 health gives 0.25. A TotalHealth of zero returns 0 instead of
            // dividing.
            return HasHealth ? ((float)CurrentHealth / (float)TotalHealth) : 0;
        }
    }

    public bool IsRespawning {
        get {
            return RespawnFraction > 0f;
        }
    }

    public float RespawnFraction {
        get {
            // RespawnDuration is in minutes, hence × 60. For example, RespawnTime 600 seconds
            // ahead with a 20-minute duration gives 600 / 1200 = 0.5. Once RespawnTime has passed
            // the value goes negative. A zero duration returns 1, which IsRespawning reads as
            // respawning.
            return RespawnDuration == 0 ? 1f : (RespawnTime - GameTime.seconds) / (RespawnDuration * 60f);
        }
    }

    public bool IsDead {
        get {
            switch (battleType) {
            case TCombatType.Raid:
                // A raid battle counts as dead only while its health is zero and its respawn is
                // still pending; with RespawnDuration 0 the fraction is 1, so zero health alone is
                // enough.
                return !IsRaidParent && CurrentHealth <= 0 && RespawnFraction > 0;

            case TCombatType.GuildWar:
                // Guild war battles take their death state straight from the record.
                return ((ServiceGuildWarBattleData)ServiceData).IsDead;
            
            default:
                return false;
            }
        }
    }

    public bool IsRaidBattle {
        get {
            return battleType == TCombatType.Raid && !IsRaidParent;
        }
    }

    public bool IsRaidBoss {
        get {
            // Subtype 0 is a boss and subtype 2 a mob; any other subtype is neither, but
            // IsRaidBattle still holds for it.
            return battleType == TCombatType.Raid && BattleSubtype == 0 && !IsRaidParent;
        }
    }

    public bool IsRaidMob {
        get {
            return battleType == TCombatType.Raid && BattleSubtype == 2 && !IsRaidParent;
        }
    }

    public string IconName { 
        get { 
            // Only raid battle records carry an icon name; every other record type gets the fixed
            // fallback.
            if (ServiceData is ServiceRaidBattleData) {
                return ((ServiceRaidBattleData)ServiceData).EffectiveIconName;
            }

            return "no_name";
        } 
    }

    public bool IsOnlySupportingDeadBosses {
        get {
            // Only raid mobs can answer true.
            if (!IsRaidMob) {
                return false;
            }

            ServiceRaidData Raid = Managers.Raid.getRaid(raid_id);
            ServiceRaidBattleData rbattle = ServiceData as ServiceRaidBattleData;
            if (Raid != null) {
                // Each link whose Source is this battle points to a battle it supports. A single
                // linked battle with health above zero makes the answer false. If the raid is not
                // found or has no such links, the answer is true.
                foreach (ServiceRaidData.BattleLink Link in Raid.BattleLinks) {
                    if (Link.Source == rbattle.BattleID) {
                        ServiceRaidBattleData DestBattle = Managers.Raid.GetBattleData(Link.Dest);
                        if (DestBattle.CurrentHealth > 0) {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
    }


    #endregion
}
