/*
 * Reads a rival player for a hunting battle: identity, commander, gold, sp, faction, bounty flag
 * and carried items. SelectionID prefixes user_id with "Bounty" or "PVP" depending on IsBounty. As
 * a result, the same user gives two distinct selection ids in the two modes.
 */
using UnityEngine;
using DorvaDex.Data;
using System.Collections.Generic;

public class ServiceRivalData : ServiceBattleData
{
    public ServiceRivalData() {}
    public ServiceRivalData(JSONObject json) : base(json) {
        Map(json);
    }

    #region ServiceData Interface

    public override void Map( JSONObject json ) {
        base.Map( json );
        user_id = JSONUtils.ToJSONString( json, "user_id", "0" );
        commander = JSONUtils.ToJSONInt( json, "commander", 0 );
        gold = JSONUtils.ToJSONInt( json, "gold", 0 );
        sp = JSONUtils.ToJSONInt( json, "sp", 0 );
        faction_id = JSONUtils.ToJSONInt( json, "faction_id", 0 );
        FactionName = JSONUtils.ToJSONString( json, "faction_name", string.Empty );
        IsBounty = JSONUtils.ToJSONBool( json, "is_bounty", false );

        items = new List<ServiceItemData>();
        // Items are keyed by id. keys[dataIndex] supplies the id for each list entry, so dataIndex
        // advances on every entry, including skipped ones, to stay aligned with keys. Entries
        // whose Key is null are skipped. Convert.ToInt32 throws if a key is not numeric.
        if( json.HasField( "items" ) ) {
            int dataIndex = 0;
            JSONObject jsonItems = json.GetField( "items" );

            foreach( JSONObject obj in jsonItems.list ) {
                if( obj.Key != null ) {
                    items.Add( new ServiceItemData( System.Convert.ToInt32( jsonItems.keys[dataIndex] ), obj ) );
                }
                dataIndex++;
            }                
        }
    }

    public override ServiceData Create( JSONObject json ) {
        return new ServiceRivalData( json );
    }

    #endregion

    #region Battle Service Overrides

    public override TCombatType BattleType {
        get { return TCombatType.Hunting; }
    }
    
    public override string SelectionID {
        get { return (IsBounty ? "Bounty" : "PVP") + user_id; }
    }

    #endregion

    public string user_id { get; private set; }
    public int commander { get; private set; }
    public int gold { get; private set; }
    public int sp { get; private set; }
    public List<ServiceItemData> items { get; private set; }
    public int faction_id { get; private set; }
    public string FactionName { get; private set; }

    public bool IsBounty { get; private set; }

    /// <summary>
    /// Builds its text from the Level value supplied by the base battle data.
    /// </summary>
    protected virtual string defaultDescription { get { return "Level: " + Level; } }
}
