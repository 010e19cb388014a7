/*
 * Parses one item fusion recipe: From gets the item IDs listed under components, and Into gets the
 * IDs listed under used_in.
 */
using System.Collections.Generic;

using Json = DorvaDex.Data.JSONObject;
using JSONUtils = DorvaDex.Data.JSONUtils;

/// <summary>
/// represents the data for a single item fusion recipe
/// </summary>
public class ServiceItemFusionData : DorvaDex.Data.ServiceData
{
    #region Properties
    public int ItemID { get; set; }
    public List<int> From { get; set; }
    public List<int> Into { get; set; }
    #endregion
    public ServiceItemFusionData ()
    {
        From = new List<int>( );
        Into = new List<int>( );
    }
    public ServiceItemFusionData ( Json json )
    {
        Map( json );
    }
    public override void Map ( DorvaDex.Data.JSONObject json )
    {
        base.Map( json );

        // The lists are rebuilt here because the JSON constructor calls Map without running the
        // parameterless constructor, and so that mapping twice does not add duplicates.
        From = new List<int>( );
        Into = new List<int>( );

        ItemID = JSONUtils.ToJSONInt( json , "item_id" );

        Json components = null;
        if ( json.TryGetField( "components" , out components ) )
        {
            // Entries without item_id are skipped, not added as a default; components is reused as
            // the out variable for used_in below.
            foreach ( Json comp in components.list )
                if ( comp.HasField( "item_id" ) )
                    From.Add( JSONUtils.ToJSONInt( comp , "item_id" ) );
        }

        if ( json.TryGetField( "used_in" , out components ) )
        {
            foreach ( Json used in components.list )
                if ( used.HasField( "item_id" ) )
                    Into.Add( JSONUtils.ToJSONInt( used , "item_id" ) );
        }
    }
}
