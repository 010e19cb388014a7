/*
 * Stands in for a store on the web build: a purchase is checked only against the item list last
 * loaded, reported as succeeded at once, and then sent to the game service for verification under
 * a fixed platform tag. RefreshItems asks the service for the web identifiers, and
 * MapPurchaseIdentifiers turns the reply into the _items list that Purchase searches, so Purchase
 * finds nothing until that mapping has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/IAP Web Manager")]
public class IAPWebManager : IAPManager, IPurchaseManager
{ 
	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}
	
 	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	/*
	 *  Items
	 */
	
	public bool CanMakePayments
	{
		get { return true; }
	}

	public void Purchase(string identifier)
	{
		Debug.Log("attempting fake purchase");

		Hashtable logData = new Hashtable();
		WarBondData product = null;
		// Linear search by ProductID; the first match wins.
		foreach (WarBondData data in _items)
		{
			if (data.ProductID == identifier)
			{
				product = data;
				break;
			}
		}

		if (product == null)
		{
			Messenger.Broadcast("IAP_PURCHASE_FAILED");
			return;
		}

		// Success is broadcast before verification is even requested, so listeners hear of it
		// whatever the service later answers.
		Messenger.Broadcast("IAP_PURCHASE_SUCCESS");

		// The product identifier itself is passed in as the receipt data.
		VerifyPurchase("dev", identifier); 
	}
	
	protected override void VerifyPurchase(string platform, string receiptData)
	{ 
		StartCoroutine(GameManager.Service.VerifyPurchase(platform, receiptData, OnReceiptVerified));
	}

	protected override void VerifyPurchase(string platform, string receiptData, string signature)
	{
		StartCoroutine(GameManager.Service.VerifyPurchase(platform, receiptData, "debug", OnReceiptVerified));
	}

	/*
	 *  Items Retrieval
	 */
	
	public void RefreshItems()
	{
		GetPurchaseIdentifiers("Web");
	}
	
	protected override void MapPurchaseIdentifiers(List<ServicePurchaseIdentifierData> identifiers)
	{
		// On null the earlier _items list is kept and no update is broadcast.
		if (identifiers == null)
		{
			Debug.LogWarning("no purchase identifiers");
			return;
		}

		Dictionary<string, string> prices = new Dictionary<string, string>();
		prices.Add("com.priletia.tyrant.t5", "$4.99");
		prices.Add("com.priletia.tyrant.t10", "$9.99");
		prices.Add("com.priletia.tyrant.t20", "$19.99");
		prices.Add("com.priletia.tyrant.t50", "$49.99");
		prices.Add("com.priletia.tyrant.t60", "$99.99");
		prices.Add("com.priletia.tyrant.t70", "$199.99");
		
		// The list is rebuilt from scratch, so items absent from this reply disappear.
		_items = new List<WarBondData>();
		
		foreach (ServicePurchaseIdentifierData identifyUpdate in identifiers)
		{ 
			Debug.Log("identifier: " + identifyUpdate.Identifier + ", " + identifyUpdate.Warbonds);

			WarBondData warBonds = new WarBondData();
			warBonds.ProductID = identifyUpdate.Identifier;
			warBonds.WarBondAmount = identifyUpdate.Warbonds;
			warBonds.WarBondIcon = identifyUpdate.Icon;
			warBonds.Discount = identifyUpdate.Discount;
			warBonds.SpecialIcon = identifyUpdate.SpecialIcon;
            warBonds.Hidden = identifyUpdate.Hidden;
          	warBonds.EndTime = identifyUpdate.EndTime;
			
			// Identifiers missing from the price table show as $0.00.
			string cost = "$0.00";
			if (prices.ContainsKey(identifyUpdate.Identifier))
				cost = prices[identifyUpdate.Identifier];
			
			warBonds.WarBondCost = cost;
			_items.Add(warBonds);
		}
		
		Messenger.Broadcast("IAP_ITEMS_UPDATED");
	}
}
