/*
 * Maps one league tier: display strings, a color parsed from a six-digit hex string, and the
 * rank-percent range that bounds the tier.
 */
using UnityEngine;

using Json = DorvaDex.Data.JSONObject;
using JSONUtils = DorvaDex.Data.JSONUtils;

/// <summary>
/// Represents a single server league tier.
/// </summary>
public class ServiceLeagueData : DorvaDex.Data.ServiceData
{
    public ServiceLeagueData()
    {

    }

    public ServiceLeagueData( Json json )
    {
        Map( json );
    }

    #region Properties

    public string image { get; private set; }
    public string name { get; private set; }
    public string costIcon { get; private set; }
    public Color color { get; private set; }
    public float lowerCutoff { get; private set; }
    public float upperCutoff { get; private set; }

    #endregion

    public override void Map( DorvaDex.Data.JSONObject json )
    {
        base.Map( json );

        image = JSONUtils.ToJSONString( json, "image" );
        name = JSONUtils.ToJSONString( json, "name" );
        costIcon = JSONUtils.ToJSONString( json, "icon" );
        // "FFFFFF", which is white, is passed as the default for the color key.
        color = HexToColor( JSONUtils.ToJSONString( json, "color", "FFFFFF" ) );

        Json req = null;
        // Without a req object the tier covers the whole range, 0 to 1; with one, a missing up
        // value still defaults to 1.
        if( json.TryGetField( "req", out req ) )
        {
            lowerCutoff = JSONUtils.ToJSONFloat( req, "min_rank_percent_down" );
            upperCutoff = JSONUtils.ToJSONFloat( req, "min_rank_percent_up", 1f );
        }
        else
        {
            lowerCutoff = 0;
            upperCutoff = 1;
        }
    }

    /// <summary>
    /// Reads the first six characters as red, green and blue hex pairs, with alpha fixed at 255.
    /// For example, "FF8000" gives 255, 128, 0, which becomes a Color of about 1, 0.5, 0. Fewer
    /// than six characters makes Substring throw.
    /// </summary>
    private Color HexToColor( string hex )
    {
        byte r = byte.Parse( hex.Substring( 0, 2 ), System.Globalization.NumberStyles.HexNumber );
        byte g = byte.Parse( hex.Substring( 2, 2 ), System.Globalization.NumberStyles.HexNumber );
        byte b = byte.Parse( hex.Substring( 4, 2 ), System.Globalization.NumberStyles.HexNumber );

        return new Color32( r, g, b, 255 );
    }
}
