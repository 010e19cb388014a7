using System;
using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

/// <summary>
/// Store Manager.
/// Manages everything store related, and is accessible anywhere.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Store Manager")]
public class StoreManager : GameManager {
	
	private List<ServiceStoreItemData> storeItems;
	private bool isVoltCoinSaleActive = false;
	protected LocalTimer storeTimer;

	public float HC_FREE;
	public float HC_PER_HOUR = 80;
	public float HC_EXP = 1;
	public float SC_BASE = 0.2f;
	public float SC_EXP = 0.75f;

   /// <summary>
   /// Gets the store items. (list of promos)
   /// </summary>
   /// <value>The store items.</value>
	public List<ServiceStoreItemData> StoreItems { get { return storeItems; } }
	
   /// <summary>
   /// Gets whether volt coins are on sale.
   /// </summary>
   /// <value><c>true</c> if is volt coin sale active; otherwise, <c>false</c>.</value>
	public bool IsVoltCoinSaleActive { get { return isVoltCoinSaleActive; } }


   /// <summary>
   /// manager init
   /// </summary>
	public override void Startup() {
      // Listen for changes in the initial data so we can update the store banner
		Messenger.AddListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
      // Called once at startup so the banner is filled in without waiting for the first update
      // event.
      OnInitialDataUpdated();

		_status = TManagerStatus.Started;
	}

	public override void Shutdown() {
		Messenger.RemoveListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
      _status = TManagerStatus.Shutdown;
	}

	public override void OnAPIResponse(DorvaDex.Data.JSONObject json) {
		// Falls back to the current value, so a response without is_vc_on_sale leaves the sale
		// flag as it was.
		json.FieldValue("is_vc_on_sale", out isVoltCoinSaleActive, isVoltCoinSaleActive);

      bool store_items_updated = false;

      if (json.FieldValue<ServiceStoreItemData>("store_items", ref storeItems))
         store_items_updated |= true;

      if (store_items_updated)
      {
         Messenger.Broadcast("STORE_ITEMS_UPDATED");
	
	     // Tells the tutorial the store loaded whenever the store items are updated.
	     Managers.Tutorial.SendEvent("store_loaded", "1");
      }

      if (StoreItems == null)
         return;

      // load web images
      foreach (ServiceStoreItemData store in StoreItems)
      {
         // Store images are fetched only to warm the web image cache; each sprite built here is
         // hidden straight away.
         if (!string.IsNullOrEmpty(store.WebPicture))
         {
            Managers.Sprite.LoadCachedSprite(store.WebPicture, delegate(UnityEngine.GameObject sprite)
            {
               sprite.gameObject.SetActive(false);
            }, false);
         }
      }
		 
	}

	void OnInitialDataUpdated() 
	{ 
      InitResponse init = Managers.Initialization.LastResponse;
      BannerItem = init.StoreBanner;
   }

   public ServiceStoreItemData GetStoreItem(int promoID)
   {
      // Throws if no store items have arrived yet.
      foreach (ServiceStoreItemData item in storeItems)
         if (item.ItemID == promoID)
            return item;

      return null;
   }

	/// <summary>
	/// Claim the store completion reward.
	/// </summary>
	public void CompleteStoreItem() {
      StartCoroutine(GameManager.Service.CompleteStoreItem(new APICallback(onBuyStoreItem)));
	}

	/// <summary>
	/// Buy a store item.
	/// </summary>
	public void BuyStoreItem(ServiceStoreItemData item) {
      StartCoroutine(GameManager.Service.BuyStoreItem(item.ItemID, item.Cost, item.CostType, new APICallback(onBuyStoreItem)));
	}

   void onBuyStoreItem(APIResponse response)
   {
      OnStoreDataRetrieved(response);
   }

   public void removeItem(ServiceStoreItemData item)
   {
      storeItems.Remove(item);
   }

   public void SalvageCard(int card_index)
   {
      // A card that is currently being upgraded is not removed from the deck here; the server
      // result still updates decks and inventory.
      if (Managers.Card.getUpgradingIndex() != card_index)
         Managers.Deck.RemoveCard(card_index);

      StartCoroutine(GameManager.Service.SalvageCard(card_index, new APICallback(OnCardSalvaged)));
   }

   public void BulkSalvage(int tier, APICallback callback = null)
   {
      StartCoroutine(GameManager.Service.BulkSalvage(tier, callback));
   }

   private void OnCardSalvaged(APIResponse response)
   {
      if (response.Response.Result == true)
      {
         Managers.Deck.UpdateDecks(response.Decks);
         Managers.Deck.UpdateInventory(response.Cards);
         Managers.Player.UpdateUserData(response.userData);
         Messenger.Broadcast("SALVAGE_CARD_SUCCESS");
      }
      else
      {
         Messenger<string>.Broadcast("SALVAGE_CARD_FAILED", response.Response.ResultMessage);
      }
   }

   public void UpgradeCard(int card_index)
   {
      StartCoroutine(GameManager.Service.UpgradeCard(card_index, new APICallback(OnCardUpgraded)));
   }

   private void OnCardUpgraded(APIResponse response)
   {
      if (response.Response.Result == true)
      {
         Managers.Deck.UpdateDecks(response.Decks);
         Managers.Deck.UpdateInventory(response.Cards);
         Messenger.Broadcast("UPGRADE_CARD_SUCCESS");
         Managers.Tutorial.SendEvent("upgradedCard", "1");
      }
      else
      {
         Messenger<string>.Broadcast("UPGRADE_CARD_FAILED", response.Response.ResultMessage);
      }
   }

   /// <summary>
   /// rushing an item forge
   /// </summary>
   public void rushForging()
   {
      StartCoroutine(GameManager.Service.rushForging(new APICallback(onBuyStoreItem)));
   }

   public void buyCoins(int amount)
   {
      StartCoroutine(GameManager.Service.buyCoins(amount, new APICallback(onBuyStoreItem)));
   }

	/// <summary>
	/// Refresh everything store manager handles.
	/// </summary>
	public void Refresh() {
      StartCoroutine(GameManager.Service.GetStoreData(new APICallback(OnStoreDataRetrieved)));
	}

   public void checkForForgeItem()
   {
      if (Status != TManagerStatus.Started)
         return;
 
      ServiceUserTaskData taskData = Managers.Player.taskData;
      int item_tid = Managers.Player.taskData.ForgeItem;
      if (item_tid == 0)
         return;

      long end_time = Managers.Player.taskData.ForgeEndTime;
      long timeRemaining = end_time - DorvaDex.AbstractManagers.GameTime.seconds;

      // The forge refresh is requested only once its end time has passed, measured in game-time
      // seconds.
      if (timeRemaining < 0)
         updateForge();
   }

   public void updateForge()
   {
      StartCoroutine(GameManager.Service.updateForge(new APICallback(onBuyStoreItem)));
   }

   public void OnStoreDataRetrieved(APIResponse response)
   {
      if (response.Response.Result == true)
      {
	      BannerItem = response.StoreBanner;
      }
   }

   public ServiceStoreItemData BannerItem
   {
      set;
      get;
   }

   /// <summary>
   /// Computes the speed-up cost for a labor/research task. The parameters below
   /// define the rate of cost increase based on time remaining.
   /// A = HC_FREE
   /// B = If timeLeft <= HC_FREE: 0; Else: (timeLeft - A) / 3600
   /// C = HC_PER_HOUR
   /// D = Math.pow(B, HC_EXP)
   /// F = Ceiling[D * C]
   /// </summary>
   /// <returns>The cost to rush a task, returns 0 if player can rush for free.</returns>
   /// <param name="timeLeft">Time left.</param>
	public int getSpeedUpCost(int timeLeft)
	{
		// Worked example with HC_FREE 0, HC_EXP 1 and HC_PER_HOUR 80: 5400 seconds is 1.5 hours,
		// which costs ceil(120) = 120. Time at or below HC_FREE costs 0.
		timeLeft -= (int)HC_FREE;

		float hours = timeLeft / 3600f;

      if (hours < 0)
      {
         hours = 0;
      }

      int hc_cost = (int)Math.Ceiling( Math.Pow(hours, HC_EXP) * HC_PER_HOUR);

      return hc_cost;
	}

   public int getResourceCost(int amount)
   {
      if (amount < 0)
         amount = 0;

      // Worked example with SC_BASE 0.2 and SC_EXP 0.75: an amount of 10000 gives 0.2 × 1000 =
      // 200.
      int cost = (int)Math.Ceiling(SC_BASE * Math.Pow(amount, SC_EXP));

      return cost;
   }

	public bool canAffordCoins(int amount)
	{
      // The maximum gold is checked first so the player is told to upgrade instead of being
      // offered the shortfall.
      if (Managers.Player.MaxGold < amount)
      {
         Managers.ScreenMgr.Say("You must upgrade your Generator before you can afford that.");
         return false;
      }

      if (Managers.Player.Gold < amount)
      {
         // Sends how much gold is still missing, not the full price.
         Messenger<int>.Broadcast("SOFT_CURRENCY_REQUESTED", amount - Managers.Player.Gold);
         return false;
      }

      return true;
	}
}
