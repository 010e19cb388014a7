/*
 * Reads a reward payout from JSON: gold, card ids, arena and trophy ratings, SP, XP, a message,
 * damage, league points and a list of items. The parameterless constructor starts Cards as an
 * empty list. The JSON constructor instead takes whatever ToJSONIntList returns.
 */
using UnityEngine;
using DorvaDex.Data;
using System.Collections.Generic;


public class ServiceRewardData : ServiceData
{

    public ServiceRewardData() : base() {
        Cards = new List<int>();
    }

    public ServiceRewardData(JSONObject json) {
        Map(json);
    }

    public string UserID { get; set; }
    public int Gold { get; set; }
    public List<int> Cards { get; set; }
    public int ArenaRating { get; set; }
    public int TrophyRating { get; set; }
    public int SP { get; set; }
    public float XP { get; private set; }
    public List<ServiceItemData> Items { get; set; }
    public string Message { get; set; }
    public int Damage { get; set; }
    //league
    public int LeaguePoints { get; private set; }

    public override void Map( JSONObject json ) {
        base.Map( json );
        UserID = JSONUtils.ToJSONString( json, "user_id", "0" );
        Gold = JSONUtils.ToJSONInt( json, "gold", 0 );
        Cards = JSONUtils.ToJSONIntList( json, "card" );
        ArenaRating = JSONUtils.ToJSONInt( json, "rating", 0 );
        // TrophyRating and XP both read the same "xp" field, one as an int and one as a float.
        TrophyRating = JSONUtils.ToJSONInt( json, "xp", 0 );
        SP = JSONUtils.ToJSONInt( json, "sp", 0 );
        XP = JSONUtils.ToJSONFloat( json, "xp", 0f );
        Message = JSONUtils.ToJSONString( json, "message" , string.Empty );
        Damage = JSONUtils.ToJSONInt( json, "damage", 0 );
        LeaguePoints = JSONUtils.ToJSONInt( json, "league_points", 0 );
        Items = JSONObjectExtension_ServiceData.ToJSONList< ServiceItemData >( json, "items" );
    }
}
