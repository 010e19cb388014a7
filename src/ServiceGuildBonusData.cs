/*
 * Holds one guild bonus tier read from JSON and turns it into two display strings. Map sets the
 * level, the active-member count and the active flag. It then fills each of the four nullable
 * bonus fields only when its key is present. Title shows the first non-null bonus in a fixed
 * order, and Value shows the member threshold.
 */
using UnityEngine;
using System.Globalization;
using Json = DorvaDex.Data.JSONObject;
using JSONUtils = DorvaDex.Data.JSONUtils;
using DorvaDex.Data;

public class ServiceGuildBonusData : DorvaDex.Data.ServiceData
{
    public ServiceGuildBonusData ( )
    {
    }

    public int level { get; private set; }
    public int numActiveMembers { get; private set; }
    public bool isActive { get; private set; }

    public int? commanderHealth { get; private set; }
    public float? goldBonus { get; private set; }
    public float? upgradeTime { get; private set; }
    public float? researchTime { get; private set; }
    public string Title
    {
        get
        {
            // Checks run in the order health, credits, upgrade, research, so when several are set
            // only the first is shown; with none set the result is "Unknown Bonus".
            if ( commanderHealth != null )
            {
                return "Command Pod Health +" + commanderHealth;
            }
            else if ( goldBonus != null )
            {
                // Fractions become whole percentages by truncation: 0.25 shows +25% and 0.125
                // shows +12%.
                return "Credits from battles +" + (int)( ( (float)goldBonus ) * 100 ) + "%";
            }
            else if ( upgradeTime != null )
            {
                return "Upgrade Times -" + (int)( ( (float)upgradeTime ) * 100 ) + "%";
            }
            else if ( researchTime != null )
            {
                return "Research Times -" + (int)( ( (float)researchTime ) * 100 ) + "%";
            }
            else
            {
                return "Unknown Bonus";
            }
        }
    }
    public string Value { get { return "Active Members: " + numActiveMembers + "+"; } }
    public override void Map ( JSONObject data )
    {
        base.Map( data );
        Json json = data;

        level = JSONUtils.ToJSONInt( json , "level" );
        numActiveMembers = JSONUtils.ToJSONInt( json , "active_members" );
        isActive = JSONUtils.ToJSONBool( json , "active" );

        // A key missing from this payload leaves its field unchanged, which is null on a fresh
        // instance; Title relies on that null.
        if ( data.HasField( "commander_health" ) )
        {
            commanderHealth = JSONUtils.ToJSONInt( json , "commander_health" );
        }
        if ( data.HasField( "gold_bonus" ) )
        {
            // The invariant culture reads "0.1" the same in every device locale; a non-numeric
            // string makes float.Parse throw.
            goldBonus = float.Parse( JSONUtils.ToJSONString( json , "gold_bonus" , "0" ) , CultureInfo.InvariantCulture );
        }
        if ( data.HasField( "upgrade_time" ) )
        {
            upgradeTime = float.Parse( JSONUtils.ToJSONString( json , "upgrade_time" , "0" ) , CultureInfo.InvariantCulture );
        }
        if ( data.HasField( "research_time" ) )
        {
            researchTime = float.Parse( JSONUtils.ToJSONString( json , "research_time" , "0" ) , CultureInfo.InvariantCulture );
        }
    }
}
