/*
 * Copies the player's league state from JSON in Map: tokens and their cap, points, rank, tier, end
 * time and a server message. The setters are private, so only Map writes these values.
 */
using Json = DorvaDex.Data.JSONObject;
using JSONUtils = DorvaDex.Data.JSONUtils;

/// <summary>
/// Represents the player's current League data.
/// </summary>
public class ServiceLeaguePlayerData : DorvaDex.Data.ServiceData
{
    public ServiceLeaguePlayerData( )
    {

    }

    public ServiceLeaguePlayerData(Json json )
    {
        Map( json );
    }

    #region Properties

    public int tokens { get; private set; }
    public int maxTokens { get; private set; }
    public int points { get; private set; }
    public int rank { get; private set; }
    public int tier { get; private set; }
    public long endtime { get; private set; }
    public string serverMessage { get; private set; }

    #endregion

    public override void Map(DorvaDex.Data.JSONObject json)
    {
        base.Map(json);

        // Tokens and points come from the league_tokens and league_points keys, whose names differ
        // from the property names.
        tokens = JSONUtils.ToJSONInt( json, "league_tokens" );
        maxTokens = JSONUtils.ToJSONInt( json, "max_tokens" );
        points = JSONUtils.ToJSONInt( json, "league_points" );
        rank = JSONUtils.ToJSONInt( json, "rank" );
        tier = JSONUtils.ToJSONInt( json, "tier" );
        endtime = JSONUtils.ToJSONLong( json, "end_time" );
        serverMessage = JSONUtils.ToJSONString( json, "server_message" );
    }
}
