/*
 * Describes one item offered in the store, read from JSON in the constructor into readonly fields:
 * what the purchase grants, what it costs and how it is shown. Event boxes carry their contents in
 * a ServiceGachaData parsed from the same JSON, while other item types read a unit and an item
 * bonus directly. The price shown to the player is worked out lazily: the first read of Cost,
 * CostType, CostIcon or CostIconScale calls PopulateCostData, which picks one currency and caches
 * the result in private fields.
 */
using DorvaDex.Data;

public class ServiceStoreItemData : ServiceData
{
    /// <summary>
    /// Values of the "item_type" field; only EventBox changes how the constructor parses.
    /// </summary>
    public enum Type
    {
        DirectPackage = 1,
        EventBox = 2,
        RaidBox = 3
    }

    public readonly int ItemID;
    public readonly int ItemType;
    public readonly int UnitID;
    public readonly int UnitLevel;
    public readonly int TraitID;
    public readonly int ItemBonus;
    public readonly int HardCurrencyBonus;
    public readonly int ScrapBonus;
    public readonly int GoldCost;
    public readonly int WarBondCost;
    public readonly int ItemCost;
    public readonly int ItemCostID;
    public readonly bool HasBanner;
    public readonly int Priority;
    public readonly string Portrait;
    public readonly string Name;
    public readonly string ItemName;
    public readonly string Desc;
    public readonly string Picture;
    public readonly string WebPicture;
    public readonly string AnimPicture;
    public readonly string MeshName;
    public readonly string Discount;
    public readonly string Bundle;
    public readonly long EndTime;
    public readonly int Duration;
    public readonly int numPurchasesThisTimePeriod;
    public readonly ServiceUnitSetDescription UnitSetDescription;
    // gacha
    public readonly ServiceGachaData gachaData;

    /// <summary>
    /// Cached display cost, filled once by PopulateCostData; isCostDataPopulated records whether
    /// that has happened.
    /// </summary>
    string cost;
    int costType;
    string costIcon;
    float costIconScale;
    bool isCostDataPopulated = false;

    public ServiceStoreItemData(JSONObject json)
    {
        json.FieldValue("id", out ItemID, 0);
        json.FieldValue("item_type", out ItemType, 0);

        // For an event box UnitID and ItemBonus keep 0; for every other type gachaData stays null.
        if( ItemType == (int)Type.EventBox)
        {
            // use another parsing method for event box
            gachaData = new ServiceGachaData(json);
        }
        else
        {
            json.FieldValue("card", out UnitID, 0);
            json.FieldValue("item", out ItemBonus, 0);
        }

        // A missing level defaults to 1, not 0.
        json.FieldValue("card_level", out UnitLevel, 1);
        json.FieldValue("card_trait", out TraitID, 0);
        json.FieldValue("tokens", out HardCurrencyBonus, 0);
        json.FieldValue("sp", out ScrapBonus, 0);
        json.FieldValue("sc_cost", out GoldCost, 0);
        json.FieldValue("hc_cost", out WarBondCost, 0);
        // The item price and the ID of the item paid are read from a nested "cost" object.
        json.Path("cost").FieldValue("num", out ItemCost, 0);
        json.Path("cost").FieldValue("item", out ItemCostID, 0);
        json.FieldValue("banner", out HasBanner, false);
        json.FieldValue("priority", out Priority, 0);
        json.FieldValue("portrait", out Portrait, string.Empty);
        json.FieldValue("name", out Name, string.Empty);
        json.FieldValue("item_name", out ItemName, string.Empty);
        json.FieldValue("desc", out Desc, string.Empty);
        json.FieldValue("picture", out Picture, string.Empty);
        json.FieldValue("web_picture", out WebPicture, string.Empty);
        json.FieldValue("anim_picture", out AnimPicture, string.Empty);
        json.FieldValue("model", out MeshName, string.Empty);
        json.FieldValue("discount", out Discount, string.Empty);
        // Amazon builds read "amazon_bundle" and all others "google_bundle"; BundleFieldName reads
        // only static AppInfo, so calling it during construction does not depend on fields set
        // later.
        json.FieldValue(BundleFieldName, out Bundle, string.Empty);
        json.FieldValue("end_time", out EndTime, 0L);
        json.FieldValue("time", out Duration, 0);
        json.FieldValue("num_purchases", out numPurchasesThisTimePeriod, 0);
        // The unit set is parsed from the "unit" field inside the nested "units" object into a
        // ServiceUnitSetDescription.
        json.Path("units").FieldValue("unit", out UnitSetDescription);
    }

    public ServiceStoreItemData()
    {
    }

    /// <summary>
    /// Returns a new instance parsed from json; the instance it is called on is left unchanged.
    /// </summary>
    public override ServiceData Create(JSONObject json)
    {
        return new ServiceStoreItemData(json);
    }

    private string BundleFieldName
    {
        get
        {
            if (AppInfo.IsAmazonBuild)
            {
                return "amazon_bundle";
            }
            return "google_bundle";
        }
    }

    /// <summary>
    /// Each of the four cost accessors triggers PopulateCostData on first use, so whichever is read
    /// first fills all four.
    /// </summary>
    public string Cost
    {
        get
        {
            if (!isCostDataPopulated)
            {
                PopulateCostData();
            }
            return cost;
        }
    }

    public int CostType
    {
        get
        {
            if (!isCostDataPopulated)
            {
                PopulateCostData();
            }
            return costType;
        }
    }

    public string CostIcon
    {
        get
        {
            if (!isCostDataPopulated)
            {
                PopulateCostData();
            }
            return costIcon;
        }
    }

    public float CostIconScale
    {
        get
        {
            if (!isCostDataPopulated)
            {
                PopulateCostData();
            }
            return costIconScale;
        }
    }

    void PopulateCostData()
    {
        // The flag is set before the checks, so an item with no positive cost and no bundle is not
        // checked again; Cost and CostIcon then stay null and CostType and CostIconScale stay 0.
        isCostDataPopulated = true;

        // Precedence is gold, then war bonds, then an item, then a bundle; only the first positive
        // cost is used. For example GoldCost 12500 with WarBondCost 50 gives Cost "12,500"
        // (grouped by the current culture through the "n0" format) and CostType 2.
        if (GoldCost > 0)
        {
            cost = GoldCost.ToString("n0");
            costType = 2;
            costIcon = "icon_currency_soft";
            costIconScale = 1.0f;
        }
        else if (WarBondCost > 0)
        {
            // Unlike gold, the war bond amount is shown without digit grouping.
            cost = WarBondCost.ToString();
            costType = 1;
            costIcon = "icon_currency_hard";
            costIconScale = 1.0f;
        }
        else if (ItemCost > 0)
        {
            // The paid item's image becomes the icon, drawn at 0.3 scale; if the equipment manager
            // returns null for ItemCostID the icon is an empty string.
            ServiceEquipmentData equipment = Managers.Equipment.getEquipmentByID(ItemCostID);
            cost = ItemCost.ToString();
            costType = 0;
            costIcon = (equipment == null)? string.Empty : equipment.Image;
            costIconScale = 0.3f;
        }
        else if (!string.IsNullOrEmpty(Bundle))
        {
            // The price text for a bundle comes from the IAP manager's lookup of the bundle ID,
            // with no icon.
            cost = Managers.IAP.getBundleCost(Bundle);
            costType = 0;
            costIcon = string.Empty;
            costIconScale = 1.0f;
        }
    }
}
