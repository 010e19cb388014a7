/*
 * Popup for a gacha store item. OpenPopup looks the item up by id, sets the tooltip by pack type,
 * hides the cost and open button when previewOnly is true, sets the title, creates one LocalTimer
 * that calls UpdateTime, and opens. STORE_ITEMS_UPDATED broadcasts, subscribed in Awake and
 * removed in OnDestroy, read the item again, close the popup if it is gone, and refresh cost, grid
 * and the hard-currency label. A _promoID of 0 means closed; ClosePopup sets it so later
 * broadcasts do nothing, and tells the controller to clear its last item.
 */
using System;
using System.Collections.Generic;
using DorvaDex;
using DorvaDex.Data;
using Tyrant.Utils;
using UnityEngine;

[AddComponentMenu("Tyrant/Store/Gacha Popup")]
public class GachaPopup : Popup
{
    public GachaGrid gachaBox;

    public tk2dTextMesh time;
    public ProgressBar timeBar;
    
    public tk2dTextMesh cost;
    public tk2dTextMesh hardCurrencyLabel;

    public float refreshInterval;
    /// <summary>
    /// Created during the first OpenPopup and reused afterwards.
    /// </summary>
    private LocalTimer _timer;

    [SerializeField] private GameObject openButton;

    /// <summary>
    /// Zero marks that no item is open.
    /// </summary>
    private int _promoID;
    private ServiceGachaData _gachaData;

    private StoreController _controller;

    private ServiceStoreItemData itemData;
    
    protected override void Awake ()
    {
        base.Awake ();
        Messenger.AddListener ("STORE_ITEMS_UPDATED", OnItemsUpdated);
    }

    private void OnDestroy ()
    {
        Messenger.RemoveListener ("STORE_ITEMS_UPDATED", OnItemsUpdated);
    }
    
    public override void onShow()
    {
        // If the lookup fails the old gacha data stays, and OnItemsUpdated then closes the popup.
        itemData = Managers.Store.GetStoreItem(_promoID);
        if (itemData != null)
        {
            _gachaData = itemData.gachaData;
        }

        OnItemsUpdated();
        updateGrid();
    }

    public void OpenPopup(StoreController controller, ServiceStoreItemData itemData, bool previewOnly = false)
    {
        _promoID = itemData.ItemID;
        // The item is fetched from the store by id rather than taken from the argument, so the
        // store must know that id.
        this.itemData = Managers.Store.GetStoreItem (_promoID);
        _gachaData = this.itemData.gachaData;
        _controller = controller;
        string gachaType = _gachaData.GetGachaType();
        // Chance packs get random-pull wording; other packs describe pulling from the remaining
        // reserves.
        if (_gachaData.IsChancePack())
        {
            tooltipButton.desc = "Each time you open the crate, you get a random " + gachaType + " from the list. No specific " + gachaType + "s are guaranteed from a pull.";
        }
        else
        {
            tooltipButton.desc = "Every time you open the crate, you pull a new " + gachaType + " from the remaining reserves.";
        }
        cost.gameObject.SetActive(!previewOnly);
        openButton.SetActive(!previewOnly);

        setTitle(_gachaData.Name);
        
        if (_timer == null)
        {
            _timer = gameObject.AddComponent<LocalTimer> ();
            _timer.Interval = refreshInterval;
            // The timer is given UpdateTime by name as a string.
            _timer.NotifyMethod = "UpdateTime";
            _timer.StartTimer ();
        }
        
        // Called once at once so the label does not wait for the first interval.
        UpdateTime ();
        
        base.OpenPopup ();
        OnItemsUpdated ();
    }

    private void updateGrid()
    {
        List<DataObject> list = new List<DataObject>();
        // Cards go first and then items, which sets the grid order.
        for(int i = 0; i < _gachaData.Cards.Count; i++)
        {
            list.Add(_gachaData.Cards[i]);
        }
        for(int i = 0; i < _gachaData.Items.Count; i++)
        {
            list.Add(_gachaData.Items[i]);
        }

        gachaBox.RefreshData(list);
    }

    private void UpdateTime ()
    {
        // e.g. EndTime 10000 and game time 9400 leave 600 seconds; the value goes negative after
        // the end.
        long difference = _gachaData.EndTime - AbstractManagers.GameTime.seconds;

        if (time != null)
        {
            time.text = FormatUtils.TimeConcise (difference, 2) + " left";
        }
    }

    public override void ClosePopup ()
    {
        _promoID = 0;

        _controller.clearLastItem();

        base.ClosePopup ();
    }
    
    private void OnItemsUpdated ()
    {
        if (_promoID == 0)
        {
            return;
        }

        ServiceStoreItemData itemData = Managers.Store.GetStoreItem(_promoID);
        if(itemData == null)
        {
            ClosePopup();
            return;
        }

        _gachaData = itemData.gachaData;
        cost.text = String.Format("{0}", this.itemData.Cost ) ;

        updateGrid();
        hardCurrencyLabel.text = "" + Managers.Player.WarBonds;
    }

    public void ShowInstr()
    {
        Managers.ScreenMgr.Say("Each pull from the box will give a new unit.");
    }

    /// <summary>
    /// Buys the item held in itemData, with both flags false.
    /// </summary>
    public void PurchaseGacha()
    {
        _controller.BuyStoreItem(itemData, false, false);
    }
}
