/*
 * Turns one store item into display fields for the store grids. Create builds a new instance and
 * fills it. Exactly one image field is chosen, in the order animation, web picture, mesh, then
 * plain picture. Cost text and icon come from the first positive price among gold, war bonds and
 * item cost; failing those, they come from a bundle's IAP price. The remaining fields are copied
 * straight across.
 */
using System;
using DorvaDex.Data;

public class StoreData : DataObject
{
    public string ProductID { get; set; }
    public string ItemTitle { get; set; }
    public string ItemDescription { get; set; }
    public string Cost { get; set; }
    public string CostIcon { get; set; }
    public float CostIconScale { get; set; }
    public string ItemImage { get; set; }
    public string WebImage { get; set; }
    public string AnimImage { get; set; }
    public double EndTime { get; set; }
    public string DiscountString { get; set; }
    public string Bundle { get; set; }
    public string SpecialIcon { get; set; }
    public string MeshName { get; set; }
    public bool IsWarBondPackage { get; set; }
    public int ItemID { get; set; }
    public int Priority { get; set; }
    public string Portrait { get; set; }

    public static StoreData Create(ServiceStoreItemData data)
    {
        StoreData n = new StoreData();
        n._Create(data);
        return n;
    }
    
    private void _Create(ServiceStoreItemData item)
    {
        ItemTitle = item.Name;
        ItemDescription = item.Desc;

        // Only the first non-empty source is set and the others stay null, e.g. an item with both
        // a web picture and a mesh name gets WebImage only.
        if (!string.IsNullOrEmpty(item.AnimPicture))
            AnimImage = item.AnimPicture;
        else if (!String.IsNullOrEmpty(item.WebPicture))
            WebImage = item.WebPicture;
        else if (!String.IsNullOrEmpty(item.MeshName))
            MeshName = item.MeshName;
        else
            ItemImage = item.Picture;
        
        CostIconScale = 1.0f;
        // Gold cost is formatted with group separators, e.g. 12500 becomes "12,500" where the
        // culture uses commas; war bond cost is not. With no price and no bundle, Cost and
        // CostIcon stay null.
        if (item.GoldCost > 0)
        {
            Cost = string.Empty+item.GoldCost.ToString("n0");
            CostIcon = "icon_currency_soft";
        }
        else if (item.WarBondCost > 0)
        {
            Cost = string.Empty+item.WarBondCost;
            CostIcon = "icon_currency_hard";
        }
        else if (item.ItemCost > 0)
        {
            Cost = item.ItemCost.ToString();
            ServiceEquipmentData equipment = Managers.Equipment.getEquipmentByID(item.ItemCostID);
            if (equipment != null)
            {
                CostIcon = equipment.Image;
            }
            // Item-cost icons are drawn at 0.3 scale, and CostIcon stays null when the equipment
            // lookup finds nothing.
            CostIconScale = 0.3f;
        }
        else if (!String.IsNullOrEmpty(item.Bundle))
        {
            Cost = string.Empty+Managers.IAP.getBundleCost(item.Bundle);
            CostIcon = string.Empty;
        }
        ItemID = item.ItemID;
        DiscountString = item.Discount;
        EndTime = item.EndTime;
        Bundle = item.Bundle;
        Priority = item.Priority;
        Portrait = item.Portrait;
    }
}
