/*
 * Holds an owned item's ID and count. Both fields are readonly, so the JSON constructor fills
 * them, and Create builds a fresh instance for each payload instead of mapping into an existing
 * one.
 */
using Json = DorvaDex.Data.JSONObject;
using JSONUtils = DorvaDex.Data.JSONUtils;

public class ServiceInventoryData : DorvaDex.Data.ServiceData
{
    #region Properties
    public readonly int ItemID;
    public readonly int NumOwned;
    #endregion
    public ServiceInventoryData ( Json json )
    {
        json.FieldValue( "item_id" , out ItemID );
        json.FieldValue( "num_owned" , out NumOwned );
    }

    public override DorvaDex.Data.ServiceData Create ( Json json )
    {
        return new ServiceInventoryData( json );
    }

    public ServiceInventoryData ( )
    {
    }
}
