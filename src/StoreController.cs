/*
 * Coordinates store purchases and the data the store screens show. The most recently awakened
 * controller is exposed as Instance. It listens for purchase results, item updates and requests
 * for more currency, and rebuilds its item list on each STORE_ITEMS_UPDATED before broadcasting
 * STORE_ITEMS_REFRESHED. BuyStoreItem chooses between opening a confirmation popup and buying at
 * once. It remembers the item so that BuyAgain can repeat it without confirming. The getter
 * methods split the store items into standard boxes, raid boxes and banners, each sorted by
 * Priority, and filter the IAP packages by Hidden.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DorvaDex.Data;
using Tyrant.Data;

[AddComponentMenu("Tyrant/Store/Store Controller")]
public class StoreController : MonoBehaviour
{
    public const string SOFT_CURRENCY_NAME = "Credits";
    public const string HARD_CURRENCY_NAME = "Volt Coins";

    private static StoreController instance;

    #region PROPERTIES

    public NewUnitPopup newUnitsPopup;
    public StoreInfoPopup storeInfoPopup;
    public GachaPopup gachaPopup;

    public BuyWarBondPopup WarBondPopup;
    public BuyCoinsPopup buyCoinsPopup;

    public AudioClip ButtonTapSound;

    public StoreConfirmPurchase ConfirmPurchase;
    public tk2dTextMesh cardCountLabel;
    public tk2dTextMesh wbLabel;
    #endregion

    protected LocalTimer storeTimer;

    protected ServiceStoreItemData _lastPromoItem;
    protected List<DataObject> items;

    public static StoreController Instance
    {
        get { return instance; }
    }

    #region UNITY_CALLBACKS

    void Awake()
    {
        // Each Awake overwrites the static, so Instance returns whichever controller woke last.
        instance = this;
        Messenger<BuyResponse>.AddListener("STORE_PURCHASE", OnPurchase);
        Messenger.AddListener("STORE_ITEMS_UPDATED", OnItemsUpdated);
        Messenger<int>.AddListener("PREMIUM_CURRENCY_REQUESTED", onWarBondsNeeded);
        Messenger<int>.AddListener("SOFT_CURRENCY_REQUESTED", AddResources);
        OnItemsUpdated();
        Managers.IAP.RefreshItems();
        Managers.Store.Refresh();
    }

    void Start()
    {
        Managers.Tutorial.SendEvent("nav", "store");
        Managers.Tutorial.SendEvent("inCombat", "0");

        storeTimer = gameObject.AddComponent<LocalTimer>();
        // NotifyMethod names checkForForgeItem, the public method below that forwards to
        // Managers.Store.
        storeTimer.Interval = 5.0f;
        storeTimer.NotifyMethod = "checkForForgeItem";
    }

    void OnDestroy()
    {
        Messenger<BuyResponse>.RemoveListener("STORE_PURCHASE", OnPurchase);
        Messenger.RemoveListener("STORE_ITEMS_UPDATED", OnItemsUpdated);
        Messenger<List<ServiceCardData>, string>.RemoveListener("NEW_UNITS_RECEIVED", onNewUnitsReceived);
        Messenger<int>.RemoveListener("PREMIUM_CURRENCY_REQUESTED", onWarBondsNeeded);
        Messenger<int>.RemoveListener("SOFT_CURRENCY_REQUESTED", AddResources);
    }
    #endregion

    private void OnPurchase(BuyResponse response)
    {
        // A success goes through OnSuccessPromoItem to OnSuccessPack; a failure shows the server's
        // result message.
        if (response.Response.Result)
        {
            Debug.Log("buy success, with message: "+response.Response.ResultMessage);
            OnSuccessPromoItem(response);
        }
        else
        {
            Managers.ScreenMgr.Say("Purchase failed", response.Response.ResultMessage);
        }
    }

    protected void OnSuccessPack(BuyResponse response)
    {
        List<Card> cards = Managers.Card.BuildFromCardData(response.NewCards);
        string cratePicture = _lastPromoItem.Picture;
        Managers.ScreenMgr.Say("Purchase did not return any cards.");
    }

    protected void OnSuccessPromoItem(BuyResponse response)
    {
        OnSuccessPack(response);
    }
    
    private void OnItemsUpdated()
    {
        // The list is rebuilt from scratch. It holds a fixed "Get Volt Coins" entry with empty
        // cost first, then one StoreData per store item in store order, e.g. three store items
        // give four entries.
        items = new List<DataObject>();
        StoreData gpCred = new StoreData();
        gpCred.ItemTitle = "Get Volt Coins";
        gpCred.ItemImage = "voltcoin_package_5";
        gpCred.Cost = string.Empty;
        gpCred.CostIcon = string.Empty;
        items.Add(gpCred);

        for (int i = 0; i < Managers.Store.StoreItems.Count; i++)
            items.Add(StoreData.Create(Managers.Store.StoreItems[i]));

        Messenger.Broadcast("STORE_ITEMS_REFRESHED");
    }

    public List<DataObject> getStoreItems()
    {
        return items;
    }

    public void AddWarBondsTapped()
    {
        Managers.Audio.PlaySound(ButtonTapSound);
        AddWarBonds(0);
    }

    protected void AddWarBonds(int minWarBondsNeeded)
    {
        minWarBondsNeeded -= Managers.Player.WarBonds;
        Managers.ScreenMgr.Open(WarBondPopup);
    }

    /// <summary>
    /// Opens the coin popup first and then refreshes it with the requested amount.
    /// </summary>
    protected void AddResources(int amount)
    {
        Managers.ScreenMgr.Open(buyCoinsPopup);
        buyCoinsPopup.Refresh(amount);
    }

    public void BuyStoreItem(int itemID, bool previewOnly = false)
    {
        ServiceStoreItemData item = Managers.Store.GetStoreItem(itemID);
        // Confirmation is asked when the item costs war bonds, is a real-money bundle, costs
        // another item, or is only a preview. An item with none of these is bought directly. An
        // unknown id does nothing.
        if (item != null)
            BuyStoreItem(item, ((item.WarBondCost > 0) || !string.IsNullOrEmpty(item.Bundle) || item.ItemCostID > 0 || previewOnly), previewOnly);
    }

    public void BuyStoreItem(ServiceStoreItemData item, bool confirm, bool previewOnly = false)
    {
        // The item is remembered even when a popup opens, so a later BuyAgain buys this same item.
        _lastPromoItem = item;
        if (confirm)
        {
            // Items with gacha data get the gacha popup; all others get the info popup.
            if (item.gachaData == null)
            {
                storeInfoPopup.OpenPopup(this, item, previewOnly);
            }
            else
            {
                gachaPopup.OpenPopup(this, item, previewOnly);
            }
        }
        else
        {
            // A bundle goes to in-app purchase and is removed from the store list at once, then
            // the list is rebuilt and STORE_ITEMS_REFRESHED is broadcast.
            if ((item.Bundle != null) && (item.Bundle.Length > 0))
            {
                Managers.IAP.Purchase(item.Bundle);
                Managers.Store.removeItem(item);
                OnItemsUpdated();
            }
            else if (item.WarBondCost > 0 && !VerifyFunds(item.WarBondCost))
            {
                AddWarBonds(item.WarBondCost);
            }
            else if (item.WarBondCost <= 0 && !Managers.Store.canAffordCoins(item.GoldCost))
            {
                return;
            }
            else
            {
                Managers.Store.BuyStoreItem(item);
            }
        }
    }

    /// <summary>
    /// Battle-ticket offers go through the same confirmation rules as a store item bought by id.
    /// </summary>
    public void BattleTicketPurchase(ServiceStoreItemData item)
    {
        BuyStoreItem(item.ItemID);
    }

    /// <summary>
    /// The free crate is bought at once, without a confirmation popup.
    /// </summary>
    public void OpenOneFreeCrate(ServiceStoreItemData item)
    {
        BuyStoreItem(item, false);
    }

    public void onWarBondsNeeded(int wbNeeded)
    {
        AddWarBonds(wbNeeded);
    }

    public void BuyAgain()
    {
        if (_lastPromoItem != null)
        {
            // Passing confirm as false skips every popup, so a confirmation's Yes goes straight to
            // the buying branches.
            BuyStoreItem(_lastPromoItem, false);
        }
    }

    public void clearLastItem()
    {
        _lastPromoItem = null;
    }

    public ServiceStoreItemData getLastItem()
    {
        return _lastPromoItem;
    }

    protected bool VerifyFunds(int warBondPrice)
    {
        return Managers.Player.WarBonds >= warBondPrice;
    }

    public void onNewUnitsReceived(List<ServiceCardData> newUnits, string meshName)
    {
        newUnitsPopup.OpenPopupWithCard(newUnits, meshName);
    }

    public void checkForForgeItem()
    {
        Managers.Store.checkForForgeItem();
    }
    #region Getter Data Methods

    // For Volt Coin popup
    public List<DataObject> GetHardCurrencyPackages()
    {
        // A new list is returned on each call, and a null IAP list gives an empty one. Packages
        // with Hidden at zero or below are kept.
        List<DataObject> newItems = new List<DataObject>();

        List<WarBondData> storeItems = Managers.IAP.Items;
        if (storeItems == null)
        {
            Debug.Log("No IAP packages found.");
            return newItems;
        }

        foreach (WarBondData item in Managers.IAP.Items)
        {
            if (item.Hidden <= 0)
            {
                newItems.Add(item);
            }
        }

        return newItems;
    }

    public bool IsHardCurrencyOnSale()
    {
        return Managers.Store.IsVoltCoinSaleActive;
    }

    // For the standard supplies category
    public List<DataObject> GetStandardBoxes()
    {
        List<DataObject> newItems = new List<DataObject>();

        List<ServiceStoreItemData> storeItems = Managers.Store.StoreItems;
        if (storeItems == null)
        {
            Debug.Log("No store items found.");
            return newItems;
        }

        foreach (ServiceStoreItemData item in storeItems)
        {
            // Every item except ItemType 3 counts as standard, and ItemType 3 goes to
            // GetRaidBoxes, so each item lands in exactly one of the two lists.
            if (item.ItemType != 3)
            {
                newItems.Add(StoreData.Create(item));
            }
        }

        newItems.Sort(StablePriority);

        return newItems;
    }

    // To retrieve raid items
    public List<DataObject> GetRaidBoxes()
    {
        List<DataObject> newItems = new List<DataObject>();

        List<ServiceStoreItemData> storeItems = Managers.Store.StoreItems;
        if (storeItems == null)
        {
            Debug.Log("No store items found.");
            return newItems;
        }

        foreach (ServiceStoreItemData item in storeItems)
        {
            if (item.ItemType == 3)
            {
                newItems.Add(StoreData.Create(item));
            }
        }
        
        newItems.Sort(StablePriority);

        return newItems;
    }

    // Used by storefront
    public List<DataObject> GetBanners()
    {
        List<DataObject> newBanners = new List<DataObject>();

        List<ServiceStoreItemData> storeItems = Managers.Store.StoreItems;
        if (storeItems == null)
        {
            Debug.Log("No store items found.");
            return newBanners;
        }

        foreach (ServiceStoreItemData item in storeItems)
        {
            // HasBanner is checked on its own, so a banner entry can also appear in the standard
            // or raid list.
            if (item.HasBanner)
            {
                newBanners.Add(StoreData.Create(item));
            }
        }

        newBanners.Sort(StablePriority);

        return newBanners;
    }


    /// <summary>
    /// Sorts ascending by Priority, so lower numbers come first. On a tie it returns 0, so equal
    /// items are treated as equal, and List.Sort does not guarantee stable order.
    /// </summary>
    private int StablePriority(DataObject a, DataObject b)
    {
        if (a == b)
        {
            return 0;
        }
        // The difference gives the order, e.g. priorities 2 and 5 give -3, so the first comes
        // ahead. Every entry must be a StoreData, or the cast throws.
        return ((StoreData)a).Priority - ((StoreData)b).Priority;
    }
    #endregion

    public bool IsRaidStoreAvailable
    {
        // Each read rebuilds and sorts the raid list, so the answer follows the current store
        // items.
        get { return GetRaidBoxes().Count > 0; }
    }

    public bool IsLeagueStoreAvailable
    {
        // Depends only on the "pvp" feature lock, not on any store data.
        get { return !Managers.Player.isFeatureLocked("pvp"); }
    }
}
