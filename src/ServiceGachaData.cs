/*
 * Builds a gacha from a JSON payload: simple fields first, then a list of GachaUnit cards and a
 * list of GachaItem items. Each entry also gets a count, looked up in a separate "received" object
 * keyed by that entry's ID. GetGachaType and IsChancePack only read the lists that Map fills, so
 * Map must run before they are called.
 */
using System.Collections.Generic;

using UnityEngine;

using Json = DorvaDex.Data.JSONObject;
using JSONUtils = DorvaDex.Data.JSONUtils;

/// <summary>
/// a gacha uses multiple GachaUnits and gacha pack cards
/// </summary>
public class ServiceGachaData : DorvaDex.Data.ServiceData
{
    #region Properties
    public int ID { get; set; }
    public string Name { get; set; }
    public string WebBanner { get; set; }
    public long EndTime { get; set; }
    public long StartTime { get; set; }
    public int Cost { get; set; }
    public List<GachaUnit> Cards;
    public List<GachaItem> Items;
    #endregion
    public ServiceGachaData () { }
    public ServiceGachaData ( Json json )
    {
        Map( json );
    }
    public override void Map ( DorvaDex.Data.JSONObject json )
    {
        base.Map( json );

        ID = JSONUtils.ToJSONInt( json , "id" );
        Name = JSONUtils.ToJSONString( json , "name" );
        WebBanner = JSONUtils.ToJSONString( json , "web_banner" );
        EndTime = JSONUtils.ToJSONLong( json , "end_time" );
        StartTime = JSONUtils.ToJSONLong( json , "start_time" );
        Cost = JSONUtils.ToJSONInt( json , "wb_cost" );

        // Both lists are rebuilt on every Map, so mapping again replaces the earlier entries
        // instead of appending to them.
        this.Cards = new List<GachaUnit>( );
        Json cardsReceived = json.Path( "cards_received" );
        Json cards = json.GetField( "card" );
        if ( cards && cards.list.Count > 0 )
        {
            foreach ( Json card in cards.list )
            {
                GachaUnit unit = new GachaUnit( card );
                // A card's count comes from the cards_received object, with the unit ID as the
                // field name: a card with unitID 12 reads the field "12" into unit.num.
                cardsReceived.FieldValue( unit.unitID.ToString( ) , out unit.num );
                this.Cards.Add( unit );
            }
        }

        this.Items = new List<GachaItem>( );
        Json itemReceived = json.Path( "items_received" );
        Json items = json.GetField( "item" );
        if ( items && items.list.Count > 0 )
        {
            foreach ( Json item in items.list )
            {
                GachaItem gachaItem = new GachaItem( item );
                // Items pair with items_received in the same way, keyed by itemID.
                itemReceived.FieldValue( gachaItem.itemID.ToString( ) , out gachaItem.num );
                this.Items.Add( gachaItem );
            }
        }
    }

    public string GetGachaType ( )
    {
        // Any card at all makes this a unit gacha; an empty or null card list falls back to
        // "item".
        string retVal = "item";
        if ( Cards != null && Cards.Count > 0 )
            retVal = "unit";
        return retVal;
    }

    public bool IsChancePack ( )
    {
        // A null card list returns false without looking at Items.
        if ( Cards == null )
            return false;

        // One entry with a max of zero or less is enough: cards with max 3 and 0 make this a
        // chance pack.
        foreach ( GachaUnit card in Cards )
            if ( card.max <= 0 )
                return true;

        foreach ( GachaItem item in Items )
            if ( item.max <= 0 )
                return true;

        return false;
    }
}
