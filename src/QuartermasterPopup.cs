/*
 * Runs the store popup, which switches between a storefront of category buttons and a grid of
 * items for one category. category holds the choice: 1 is hard currency packages, 2 is raid boxes,
 * 3 is standard boxes and 4 is the league. It starts at 3. Opening refreshes the store, fills the
 * banner grid and the item grid, and shows the storefront. Picking a category fills the grid and
 * hides the storefront. Closing from the grid returns to the storefront, and the popup closes only
 * from the storefront. While enabled, the popup reloads its data on every STORE_ITEMS_REFRESHED
 * broadcast.
 */
using System;
using UnityEngine;

public class QuartermasterPopup : Popup
{
    [SerializeField]
    private tk2dSprite category2;
    [SerializeField]
    private tk2dSprite category4;
    [SerializeField]
    private tk2dTextMesh category2Label;
    [SerializeField]
    private tk2dTextMesh category4Label;
    [SerializeField]
    private GameObject saleTag;
    [SerializeField]
    private StoreGrid bannerGrid;

    public StoreGrid storeGrid;
    public GameObject storefront;

    public StoreController _controller;
    public HomeBaseController baseController;
    
    public tk2dTextMesh hardCurrencyLabel;
    public tk2dTextMesh softCurrencyLabel;

    protected LocalTimer updateTimer;
    protected int rushCost;
    protected int category = 3;

    #region UNITY_CALLBACKS

    void Start()
    {
        base.Start();
    }

    public void OnEnable()
    {
        // The timer component is added once and kept across enable cycles; OnDisable only stops
        // it.
        if (updateTimer == null)
        {
            updateTimer = gameObject.AddComponent<LocalTimer>();
            updateTimer.Interval = 1;
            updateTimer.NotifyMethod = "onUpdateTime";
        }
        Messenger.AddListener("STORE_ITEMS_REFRESHED", onStoreUpdated);
    }

    public void OnDisable()
    {
        if (updateTimer != null)
        {
            updateTimer.StopTimer();
        }
        Messenger.RemoveListener("STORE_ITEMS_REFRESHED", onStoreUpdated);
    }
    #endregion
#region PRIVATE_METHODS

    private void onStoreUpdated()
    {
        bannerGrid.SetData(_controller.GetBanners());
        // Called without the flag, so a data refresh never changes whether the storefront or the
        // grid is showing.
        UpdateStoreItems();
    }

    /// <summary>
    /// With updateStorefrontVisibility true, categories 1 to 3 fill the grid and then swap the
    /// storefront for the grid. Category 4 opens the league popup instead and leaves the grid
    /// alone. An unavailable raid or league area shows a message and returns, so the grid keeps its
    /// previous data.
    /// </summary>
    private void UpdateStoreItems(bool updateStorefrontVisibility = false)
    {
        if (category == 1)
        {
            storeGrid.RefreshData(_controller.GetHardCurrencyPackages());
            if (updateStorefrontVisibility)
            {
                DisplayStorefront(false);
            }
        }
        else if (category == 2)
        {
            if (_controller.IsRaidStoreAvailable)
            {
                storeGrid.RefreshData(_controller.GetRaidBoxes());
                if (updateStorefrontVisibility)
                {
                    DisplayStorefront(false);
                }
            }
            else
            {
                Managers.ScreenMgr.Say("This area of the store is not yet available");
                return;
            }
        }
        else if (category == 3)
        {
            storeGrid.RefreshData(_controller.GetStandardBoxes());
            if (updateStorefrontVisibility)
            {
                DisplayStorefront(false);
            }
        }
        else if (category == 4)
        {
            if (_controller.IsLeagueStoreAvailable)
            {
                PvPLeaguePopup.Instance.OpenPopup();
            }
            else
            {
                Managers.ScreenMgr.Say("This area of the store is not yet available");
                return;
            }
        }
    }
    
    #endregion 
#region PUBLIC_METHODS
    
    public override void onShow()
    {
        hardCurrencyLabel.text = string.Empty+Managers.Player.WarBonds;
        softCurrencyLabel.text = string.Empty+Managers.Player.Gold;
        baseController.setHeliVisible(false);
    }

    public override void onHide()
    {
        baseController.setHeliVisible(true);
    }

    private bool IsStorefrontUnlocked()
    {
        return Managers.Player.Level >= 2;
    }

    public override void ClosePopup()
    {
        // The popup really closes only when the storefront is showing or is locked, and category
        // is reset to 3 so the next opening starts on standard boxes. From the grid, this returns
        // to the storefront instead.
        if (storefront.activeSelf || !IsStorefrontUnlocked())
        {
            category = 3;
            base.ClosePopup();
        }
        else
        {
            DisplayStorefront(true);
        }
    }

    public void OpenPopup()
    {        
        base.OpenPopup();
        Managers.Tutorial.SendEvent("popup", "store", "1");
        Managers.Store.Refresh();
        // Store.Refresh is asked for before this, but the banners and grid are filled at once from
        // whatever data is already held; a later STORE_ITEMS_REFRESHED fills them again.
        onStoreUpdated();
        DisplayStorefront(true);
    }

    /// <summary>
    /// The category comes from the last character of the button's name, e.g. a button named
    /// "Category2" selects 2. A name ending in anything else keeps the current category, but the
    /// grid is still refreshed and shown.
    /// </summary>
    private void OnTapCategory(tk2dButton source)
    {
        if (source.name.EndsWith("1"))
        {
            category = 1;
        }
        else if (source.name.EndsWith("2"))
        {
            category = 2;
        }
        else if (source.name.EndsWith("3"))
        {
            category = 3;
        }
        else if (source.name.EndsWith("4"))
        {
            category = 4;
        }

        UpdateStoreItems(true);
    }

    private void DisplayStorefront(bool display)
    {
        // Below player level 2 the storefront is never shown, so the grid is shown even when the
        // storefront was asked for.
        if (!IsStorefrontUnlocked())
        {
            display = false;
        }
        
        storeGrid.ForceUpdate();
        storeGrid.gameObject.SetActive(!display);
        storefront.SetActive(display);
        if (display)
        {
            // Sale is switched on or off based on the state of the currencies
            saleTag.SetActive(_controller.IsHardCurrencyOnSale());
            // Grey out category buttons that are not available
            if (category2 != null)
            {
                // Unavailable areas are tinted mid-grey, and the label copies the sprite's tint so
                // both look the same.
                category2.color = _controller.IsRaidStoreAvailable ? Color.white : new Color(0.5f, 0.5f, 0.5f);
                category2Label.color = category2.color;
            }
            if (category4 != null)
            {
                category4.color = _controller.IsLeagueStoreAvailable ? Color.white : new Color(0.5f, 0.5f, 0.5f);
                category4Label.color = category4.color;
            }
        }
    }
    #endregion
}
