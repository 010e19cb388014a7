/*
 * Copies one guild member's fields out of a JSON object in Map; all setters are private, so only
 * Map changes these values.
 */
using Json = DorvaDex.Data.JSONObject;
using JSONUtils = DorvaDex.Data.JSONUtils;

public class ServiceGuildMemberData : DorvaDex.Data.ServiceData
{
    public ServiceGuildMemberData ( )
    {
    }

    public string guild_id { get; private set; }
    public string user_id { get; private set; }
    public string name { get; private set; }
    public int level { get; private set; }
    public int rating { get; private set; }
    public int memberRank { get; private set; }
    public int online { get; private set; }
    public long lastActiveTime { get; private set; }
    public float powerLevel { get; private set; }
    public string message { get; private set; }

    public override void Map ( DorvaDex.Data.JSONObject json )
    {
        base.Map( json );

        Json data = json;
        // The guild ID is read from the faction_id key, and memberRank from is_leader.
        guild_id = JSONUtils.ToJSONString( data , "faction_id" );
        user_id = JSONUtils.ToJSONString( data , "user_id" );
        name = JSONUtils.ToJSONString( data , "name" );
        rating = JSONUtils.ToJSONInt( data , "rating" );
        memberRank = JSONUtils.ToJSONInt( data , "is_leader" );
        online = JSONUtils.ToJSONInt( data , "online" );
        lastActiveTime = JSONUtils.ToJSONLong( data , "last_active" );

        // Level falls back to 1 and power level to the string "1", parsed with the invariant
        // culture so decimal points read the same in every locale.
        level = JSONUtils.ToJSONInt( data , "level" , 1 );
        powerLevel = float.Parse( JSONUtils.ToJSONString( json , "power_level", "1" ) , System.Globalization.CultureInfo.InvariantCulture );
    }
}
