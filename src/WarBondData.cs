using DorvaDex.Data;

/// <summary>
/// One premium-currency package of the store, built by the purchase managers from a platform
/// product and the server's purchase identifiers.
/// </summary>
public class WarBondData : DataObject
{
    public string ProductID { get; set; }
    public string WarBondCost { get; set; }
    public int WarBondAmount { get; set; }
    public string WarBondIcon { get; set; }
    public string Discount { get; set; }
    public string SpecialIcon { get; set; }
    public int Hidden { get; set; }
    public long EndTime { get; set; }
}
