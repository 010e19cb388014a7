/*
 * Hydrates a player profile from a JSON object, covering identity, currencies, timers, ratings,
 * progression and caps. It also builds a nested ServiceUserFlagData from "flags". Both
 * constructors give Flags a default object before any mapping, and Map replaces it. Create is a
 * factory that returns a new instance built from JSON. Each Map call that runs to the end sends
 * the trophy rating to Managers.Tutorial as a "battleRating" event.
 */
using System;

using DorvaDex.Data;


public class ServiceUserData : ServiceData
{
    // 
    // Public Members
    //
    public int? RealmID { get; set; }
    public string UserID { get; set; }
    public string Name { get; set; }
    public string UserKey { get; set; }

    public DateTime InstallDate { get; set; }
    public int ActiveDeckID { get; set; }
    public int DefenseDeckID { get; set; }
    public int LocationID { get; set; }
    public int LastUpdateTime { get; set; }
    public int Tokens { get; set; }
    public int Money { get; set; }
    public int MaxMoney { get; set; }
    public int TokensBought { get; set; }
    public int TokensSpent { get; set; }
    public int Energy { get; set; }
    public int EnergyRechargeTime { get; set; }
    public int MaxStamina { get; set; }
    public int Stamina { get; set; }
    public int StaminaRechargeTime { get; set; }
    public long LastStaminaTime { get; set; }
    public long ShieldEndTime { get; set; }
    public int SalvagePoints { get; set; }
    public int MaxSalvage { get; set; }
    public int MaxCards { get; set; }
    public int NameChanges { get; set; }
    public int Stars { get; set; }
    public int HuntingLevel { get; set; }
    public int TrophyRating { get; set; }
    public int ArenaRating { get; set; }
    public int ArenaWins { get; set; }
    public int ArenaLosses { get; set; }
    public int HuntingWins { get; set; }
    public int CommanderUnlockRarity { get; set; }

    // Player Progression System
    public int PromotionPoints { get; set; }
    public int BaseXP { get; set; }
    public int NextXP { get; set; }
    public int XP { get; set; }
    public int Level { get; set; }
    public int FactionID { get; set; }
    public int FactionPoints { get; set; }
    public string LevelName { get; set; }

    // Kong Credentials
    public bool HasKongCreds { get; set; }
    public bool ReturnToMap { get; private set; }
    public int UnitCap { get; private set; }
    public int GuildCreationCost { get; private set; }

    
    //
    // Flags
    //
    public ServiceUserFlagData Flags { get; set; }

    // 
    // ctors
    // 
    public ServiceUserData()
    {
        // Gives a default-built player non-null flags, with music and sound on as set by
        // ServiceUserFlagData's own constructor.
        Flags = new ServiceUserFlagData();
    }

    public ServiceUserData( JSONObject json )
    {
        // Set before Map because Map returns early on null JSON, which would otherwise leave Flags
        // null.
        Flags = new ServiceUserFlagData();
        Map(json);
    }

    // 
    // Hydration
    //
    public override void Map(JSONObject json)
    {
        // A null object changes nothing, so an existing instance keeps all its earlier values.
        if (json == null) return;

        base.Map(json);
        JSONObject jsonField = null;

        // RealmID changes only when "realm_id" exists. A value whose StringValue is the text null
        // clears it, and any other value is read as an int. When the key is absent, the previous
        // RealmID stays.
        if (json.TryGetField("realm_id", out jsonField))
        {
            RealmID = jsonField.StringValue == @"null" ? null : (int?)jsonField.IntValue;
        }
        UserID = json.ToJSONString("user_id");
        FactionID = json.ToJSONInt("faction_id");
        // The fallback name uses UserID, so UserID has to be mapped first. For example, user_id
        // "42" with no name gives "Player42".
        Name = json.ToJSONString("name", "Player" + UserID);
        // DateTime.Parse uses the current culture and throws FormatException on text it can't
        // read. The time-only fallback parses to midnight of the current date.
        InstallDate = DateTime.Parse(json.ToJSONString("install_date", "00:00:00"));

        // 
        // Flags
        //
        if (json.HasField("flags"))
        {
            // The nested "flags" object gets its own ServiceUserFlagData, which applies its own
            // defaults.
            Flags = new ServiceUserFlagData(json.GetField("flags"));
        }
        else
        {
            // Missing "flags" resets to default flags rather than keeping the ones from an earlier
            // Map.
            Flags = new ServiceUserFlagData();
        }


        LocationID = json.ToJSONInt("location_id");
        LastUpdateTime = json.ToJSONInt("last_update_time");
        Tokens = json.ToJSONInt("tokens");
        Money = json.ToJSONInt("money");
        MaxMoney = json.ToJSONInt("money_cap");
        Energy = json.ToJSONInt("energy");
        Stamina = json.ToJSONInt("stamina");
        MaxStamina = json.ToJSONInt("max_stamina");
        // Missing recharge times fall back to 60 for energy and 300 for stamina.
        EnergyRechargeTime = json.ToJSONInt("energy_recharge_time",60);
        StaminaRechargeTime = json.ToJSONInt("stamina_recharge_time",300);
        LastStaminaTime = json.ToJSONLong("last_stam_update_time");
        SalvagePoints = json.ToJSONInt("salvage");
        ActiveDeckID = json.ToJSONInt("active_deck");
        NameChanges = json.ToJSONInt("name_changes");
        Stars = json.ToJSONInt("stars");
        HuntingLevel = json.ToJSONInt("hunting_level");
        // TrophyRating is read from "hunting_elo" and is also the value sent as the battleRating
        // event at the end of Map.
        TrophyRating = json.ToJSONInt("hunting_elo");
        ArenaRating = json.ToJSONInt("arena_rating");
        ArenaWins = json.ToJSONInt("arena_wins");
        ArenaLosses = json.ToJSONInt("arena_losses");
        TokensBought = json.ToJSONInt("tokens_bought");
        TokensSpent = json.ToJSONInt("tokens_spent");
        ShieldEndTime = json.ToJSONInt("hunting_protection");
        HuntingWins = json.ToJSONInt("hunting_wins");
        CommanderUnlockRarity = json.ToJSONInt("commander_unlock_rarity");

        // 
        // Player Progression System
        //
        PromotionPoints = json.ToJSONInt("promotion_points");
        BaseXP = json.ToJSONInt("base_xp");
        NextXP = json.ToJSONInt("next_xp");
        XP = json.ToJSONInt("xp");
        // A profile with no progression data starts at level 1 with the level name "General".
        Level = json.ToJSONInt("level", 1);
        LevelName = json.ToJSONString("level_name", "General");

        //
        // Kong Creds
        //
        HasKongCreds = json.ToJSONInt("has_kong_id") > 0;
        // ReturnToMap, UnitCap and GuildCreationCost have private setters, so Map is the only
        // place they change.
        ReturnToMap = json.ToJSONBool("return_to_map");

        GuildCreationCost = json.ToJSONInt("guild_creation_fee", 0);

        UnitCap = json.ToJSONInt("unit_cap", 0);

        //
        // Caps
        //
        if (json.HasField("caps"))
        {
            // MaxSalvage and MaxCards are only touched when "caps" exists. Without it they keep
            // their previous values, which are 0 on a new instance.
            JSONObject caps = json.GetField("caps");

            // The fallbacks 150 and 50 apply only when "caps" is present but lacks the key.
            MaxSalvage = caps.ToJSONInt("max_salvage", 150);
            MaxCards = caps.ToJSONInt("max_cards",50);
        }

        // Fires on every completed Map, including re-hydration of an existing instance. A rating
        // of 1200 is sent as "1200".
        Managers.Tutorial.SendEvent("battleRating", TrophyRating.ToString());
    }

    public override ServiceData Create( JSONObject json )
    {
        // Builds a fresh instance rather than re-mapping this one.
        return new ServiceUserData(json);
    }
}
