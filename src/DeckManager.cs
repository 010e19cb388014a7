/*
 * Holds the player's unit inventory and squad decks in memory, fills them from the initial data
 * load and API responses, and mirrors deck edits to the server. Each card stores its own DeckID
 * and SlotID, so deck membership is derived by scanning the inventory list. A UnitIndex dictionary
 * gives direct lookup and is rebuilt whenever that list is replaced. Deck edits change cards
 * locally, broadcast DECK_UPDATED, then go through SaveCurrentDeck. That method throttles requests
 * with a five-second timer, counted down in Update, and a queue of dirty deck IDs. The class also
 * counts cards eligible for bulk scrap and derives squad damage as it repairs over time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using DorvaDex;
using static DorvaDex.AbstractManagers;
using DorvaDex.Data;
using Tyrant.Data;

using UnityEngine;



/// <summary>
/// DeckID 0 marks a card as in no deck; RemoveCardFromDeck uses the same value when moving a card
/// to reserves.
/// </summary>
public static class DeckManagerHelper {
	public static bool IsInDeck(this ServiceCardData card) { return card.DeckID != 0; }
}


[AddComponentMenu("Tyrant/Managers/Deck Manager")]
public class DeckManager : GameManager {
	public bool CommandPodEquipmentEnabled { get; private set; }

	/// <summary>
	/// Deck edits keep sizes between MinDeckCards and MaxDeckCards, which Startup sets to 8;
	/// SetDeckCards refuses to send sizes outside that range.
	/// </summary>
	public const int MinDeckCards = 1;
	public int MaxDeckCards { get; private set; }
	public int MaxDecks { get; private set; }

	/// <summary>
	/// Seconds left before another deck save may be sent; while it is positive, SaveCurrentDeck
	/// queues deck IDs in dirtyDecks instead of sending.
	/// </summary>
	protected float deckUpdateTime;
	protected List<int> dirtyDecks;

	protected List<ServiceCardData> _InventoryCards;
	// hash table of the _InventoryCards list, indexed by the UnitIndex
	private Dictionary<int, ServiceCardData> _InventoryByUnitIndex;
	
	protected int _currentDeckID;
	protected List<ServiceDeckData> _Decks;

	// counts for bulk scrap
	private int _bulkScrapT1Count;
	private int _bulkScrapT2Count;

	protected List<ServiceCardData> _neverOwnedCards;

	public List<ServiceCardData> Inventory {
		// When the list is null, a fresh empty list is returned, so additions made to it are not
		// kept.
		get { return _InventoryCards ?? new List<ServiceCardData>(); }
	}

	public int CurrentDeckID {
		get { return _currentDeckID; }
	}

	public ServiceDeckData CurrentDeck {
		get {
			return GetDeckByID(CurrentDeckID);
		}
	}

	public List<ServiceDeckData> Decks {
		get { return _Decks; }
	}

	public int BulkScrapT1Count {
		get { return _bulkScrapT1Count; }
	}

	public int BulkScrapT2Count {
		get { return _bulkScrapT2Count; }
	}

	public override void Startup() {
		_InventoryCards = new List<ServiceCardData>();
		_Decks = new List<ServiceDeckData>();
		_neverOwnedCards = new List<ServiceCardData>();
		_InventoryByUnitIndex = new Dictionary<int, ServiceCardData>();
		
		// Called once directly so inventory and decks reflect data loaded before the listener was
		// registered.
		OnInitialDataUpdated();
		Messenger.AddListener(MessengerEvents.INITIAL_DATA_UPDATED, OnInitialDataUpdated);
		Messenger<List<ServiceCardData>, string>.AddListener(MessengerEvents.NEW_UNITS_RECEIVED, OnNewUnitsReceived);
		_status = TManagerStatus.Started;
		MaxDeckCards = 8;

		dirtyDecks = new List<int>();
		deckUpdateTime = 0;
	}

	public override void Shutdown() {
		Messenger.RemoveListener(MessengerEvents.INITIAL_DATA_UPDATED, OnInitialDataUpdated);
		Messenger<List<ServiceCardData>, string>.RemoveListener(MessengerEvents.NEW_UNITS_RECEIVED, OnNewUnitsReceived);
		_status = TManagerStatus.Shutdown;
	}

	private void OnNewUnitsReceived(List<ServiceCardData> newUnits, string meshName) {
		// A single new unit opens the popup with its mesh name; any other count, zero included,
		// goes to the multi-unit view, which is not given the mesh name.
		if (newUnits.Count == 1) {
			Managers.ScreenMgr.NewUnitPopup.OpenPopupWithCard(newUnits, meshName);
		}else{
			ReceiveMultipleUnits.Instantiate().ShowUnits(newUnits);
		}
	}

	public override void OnAPIResponse(JSONObject response) {
		if (response.HasField("user_units")) {
			// Both collections are replaced rather than cleared; a repeated UnitIndex in
			// "user_units" makes Dictionary.Add throw.
			_InventoryCards = new List<ServiceCardData>();
			_InventoryByUnitIndex = new Dictionary<int, ServiceCardData>();
			var jsonusercards = response.GetField("user_units");
			foreach(JSONObject cardobj in jsonusercards.list) {
				if (cardobj) {
					ServiceCardData card = new ServiceCardData(cardobj);
					_InventoryCards.Add(card);
					_InventoryByUnitIndex.Add(card.UnitIndex, card);
				}
			}
			UpdateBulkCount();
		}
		if (response.HasField("command_pod_equipment_enabled")) {
			// Any value above 0 enables command pod equipment.
			CommandPodEquipmentEnabled = JSONUtils.ToJSONInt(response, "command_pod_equipment_enabled", 0) > 0;
		}
	}

	private void Update() {
		// check for deck updates
		if (deckUpdateTime > 0) {
			deckUpdateTime -= Time.deltaTime;
			if (deckUpdateTime <= 0 && dirtyDecks.Count > 0) {
				SaveCurrentDeck(dirtyDecks[0]);
			}
		}
	}
	
	private void OnInitialDataUpdated() {
		var response = Managers.Initialization.LastResponse;

		// Runs from Startup, which creates _InventoryByUnitIndex before any API response may have;
		// UpdateInventory calls Clear on it.
		UpdateInventory(response.Cards);
		UpdateDecks(response.Decks);
		MaxDecks = Managers.Upgrade.getNumMaxDecks();
	}

	public bool GetInventory(int cardID, ref List<ServiceCardData> results) {
		// Appends every owned copy of cardID to results without clearing it first, and returns
		// true if at least one was found.
		bool result = false;
		for (int i = 0; i < _InventoryCards.Count; i++) {
			if (_InventoryCards[i].CardID == cardID) {
				results.Add(_InventoryCards[i]);
				result = true;
			}
		}
		return result;
	}

	public bool GetTraits(int cardID, ref HashSet<int> traits) {
		// Adds each trait ID of the owned copies that traits doesn't hold yet. Returns true only
		// when something new was added, e.g. copies with traits 4 and 4 and a set already holding
		// 4 give false.
		bool result = false;
		for (int i = 0; i < _InventoryCards.Count; i++) {
			if (_InventoryCards[i].CardID != cardID) continue;
			if (traits.Contains(_InventoryCards[i].TraitID)) continue;

			traits.Add(_InventoryCards[i].TraitID);
		   result = true;
			}
		return result;
	}

	public List<ServiceCardData> GetInventoryWithoutDeck() {

		var inventory = new List<ServiceCardData>();

		foreach (var card in _InventoryCards)
			if (!isCardInDeck(card.UnitIndex))
				inventory.Add(card);	

		return inventory;
	}

	/** Is the unit with the specified Unit Index in a deck? */ 
	public bool isCardInDeck(int unit_index){
		// Unknown unit indexes count as not in a deck.
		var card = getCard(unit_index);
		if (card != null) {
			return card.DeckID != 0;
		}
		return false;
	}

	public int getNumDeckCards(int deckID) {
		int deckSize = 0;
		foreach (ServiceCardData card in _InventoryCards) {
			if (card.DeckID == deckID)
				deckSize += 1;
		}

		return deckSize;
	}

	public int getRetreatDamage() {
		return CurrentDeck.RetreatDamage;
	}

	public void AddCardToDeck(int deckID, int unit_index, int slot_id = -1) {
		AddCardToDeck(deckID, getCard(unit_index), slot_id);
	}

	public void recordNumCardsInDeck() {
		var numCardsInDeck = getNumDeckCards(CurrentDeckID);
		Managers.Tutorial.SendEvent("numCardsInDeck", ""+numCardsInDeck);
	}

	public ServiceCardData AddCardToDeck(int deckID, ServiceCardData cardData, int slot_id = -1) {
		var deck = _Decks.FirstOrDefault(d => d.DeckID == deckID);
	    if (deck == null) {
            Debug.LogError("invalid deck id: " + deckID);
            return null;
        }
        
		// don't allow card swaping or changing order during the tutorial
		if (Managers.Tutorial.InTutorial)
		    if (cardData.DeckID == deckID)
		        return null;

		// check deck size
		int newDeckSize = getNumDeckCards(deck.DeckID) + 1;

		// In a swap, the card in the target slot takes over the incoming card's old DeckID and
		// SlotID before the recount. Example: with a full deck of 8, a reserve card dropped on
		// slot 3 sends the occupant to reserves, and the recount of 7 passes. The same card
		// dropped on an empty slot gives 9 and is refused.
		var slotOccupant = _InventoryCards.FirstOrDefault(c => c.SlotID == slot_id && c.DeckID == deckID);
		// card swap:
		if (slotOccupant != null) {
			slotOccupant.DeckID = cardData.DeckID;
			slotOccupant.SlotID = cardData.SlotID;
			newDeckSize = getNumDeckCards(deck.DeckID);
		} else if (deckID == cardData.DeckID) {
			// order change
			newDeckSize = getNumDeckCards(deck.DeckID);
		}

		if (newDeckSize > MaxDeckCards) {
			Managers.ScreenMgr.Say("You can have at most " + MaxDeckCards + " units in your squad.");
			return null;
		}

        // These changes are local until SaveCurrentDeck sends them, which the throttle may delay.
        cardData.DeckID = deckID;
        cardData.SlotID = slot_id;

		Messenger.Broadcast(MessengerEvents.DECK_UPDATED);
		Managers.Deck.SaveCurrentDeck(deckID);
		recordNumCardsInDeck();

		return cardData;
	}

	public ServiceCardData RemoveCardFromDeck(int unit_index) {
		var card = getCard(unit_index);
		int deckID = card.DeckID;

		// card already not in a deck
		if (deckID == 0) {
			return null;
		}

		// don't allow card swaping during the tutorial
		if (Managers.Tutorial.InTutorial)
			return null;

		// check deck size
		int deckSize = getNumDeckCards(deckID);
		// A one-card deck can't lose its card: 1 - 1 = 0 is below MinDeckCards.
		var numCardsAfterSwap = deckSize - 1;
		
		if (numCardsAfterSwap < MinDeckCards) {
			Managers.ScreenMgr.Say("You must have at least one unit in your squad.");
			return null;
		}

		// SlotID -1 marks a reserve card with no slot.
		card.DeckID = 0;
		card.SlotID = -1;
		Managers.Deck.SaveCurrentDeck(deckID);

		Messenger.Broadcast(MessengerEvents.DECK_UPDATED);
		return card;
	}

	public void RemoveCard(int unit_index) {
		var card = getCard(unit_index);
		if (card != null)
		{
			if (_InventoryCards.Contains(card))
			{
				_InventoryCards.Remove(card);
				Messenger.Broadcast(MessengerEvents.DECK_UPDATED);
			}
		}
	}

	public ServiceCardData getCard(int unit_index) {
		ServiceCardData result = null;
		// TryGetValue leaves result null for an unknown unit index.
		_InventoryByUnitIndex.TryGetValue(unit_index, out result);
		return result;
	}

	public List<ServiceCardData> getCardsInDeck(int deck_id) {
		List<ServiceCardData> cards = new List<ServiceCardData>();

		foreach (ServiceCardData card in _InventoryCards)
			if (card.DeckID == deck_id)
				cards.Add(card);

		return cards;
	}
		
	public bool IsInInventory(int cardID)
	{
		for (int i = 0; i < _InventoryCards.Count; i++) {
			if (_InventoryCards[i].CardID == cardID) {
				return true;
			}
		}
		return false;
	}

	public void UpdateInventory(List<ServiceCardData> cards) {
		// Keeps the caller's list itself, not a copy; the index is cleared and refilled, and a
		// repeated UnitIndex makes Dictionary.Add throw.
		_InventoryCards = cards;
		_InventoryByUnitIndex.Clear();
		for (int i = 0; i < _InventoryCards.Count; i++) {
			_InventoryByUnitIndex.Add(_InventoryCards[i].UnitIndex, _InventoryCards[i]);
		}
		Messenger.Broadcast(MessengerEvents.CARD_INVENTORY_UPDATED);
		UpdateBulkCount();
	}

	public void UpdateBulkCount() {

		// Counts level-1 cards in no deck whose catalog entry has Fusion 0; cards missing from the
		// catalog are skipped.
		_bulkScrapT1Count = 0;
		_bulkScrapT2Count = 0;

		if (_InventoryCards == null) return;

		foreach (ServiceCardData card in _InventoryCards) {
			var c = Managers.Card.GetCardByID(card.CardID);
			if (c != null) {
			    // only allow non-max-level cards which are not used in fusion and not used in a deck
			    if (card.Level == 1 && c.Fusion == 0 && card.DeckID == 0) {
			        // Salvage crates count as T1 whatever their rarity and are never counted as
			        // T2.
			        if (c.Rarity == Rarity.T1 || c.IsSalvageCrate)
                        _bulkScrapT1Count++;
                    if (c.Rarity == Rarity.T2 && !c.IsSalvageCrate)
			            _bulkScrapT2Count++;
			    }
			}
		}
		// The card being upgraded is taken back out of its rarity count, e.g. two eligible T1
		// cards with one upgrading give a T1 count of 1.
		if (Managers.Card.isUpgrading()) {
			var upgrading_card = getCard(Managers.Card.getUpgradingIndex());
			if (upgrading_card != null && upgrading_card.DeckID == 0 && upgrading_card.Level == 1) {
				var c = Managers.Card.GetCardByID(upgrading_card.CardID);
				if (c != null && c.Fusion == 0) {
					if (c.Rarity == Rarity.T1) _bulkScrapT1Count--;
					if (c.Rarity == Rarity.T2) _bulkScrapT2Count--;
				}
			}
		}
	}

	public void UpdateDecks(List<ServiceDeckData> decks) {
		// If no deck matches the player's ActiveDeckID, _currentDeckID keeps its previous value.
		_Decks = decks ?? new List<ServiceDeckData>();

		if (_Decks.Count > 0) {
			foreach (ServiceDeckData deck in _Decks) {
				if (deck.DeckID == Managers.Player.ActiveDeckID) {
					_currentDeckID = deck.DeckID;
					break;
				}
			}
		}

		Messenger.Broadcast(MessengerEvents.DECK_UPDATED);
	}

	public ServiceDeckData GetDeckByID(int deckID) {
		return _Decks.FirstOrDefault(d => d.DeckID == deckID);
	}

	public List<ServiceDeckData> getDecks() {
		// Returns a copy, so callers can't add or remove decks through it.
		return _Decks.ToList();
	}

	public int GetNumCardsInReserves() {
		// Only deck 1 is subtracted; cards in any other deck count as reserves.
		return _InventoryCards.Count - getNumDeckCards(1);
	}

	/**	Set the cards in the deck to match this match this deck (and set it to active) */
	public void SetDeckCards(int deckID, bool makeActive) {
		List<ServiceCardData> cards = getCardsInDeck(deckID);
		if (cards.Count < MinDeckCards) {
			Debug.LogWarning("min deck size hit: " + cards.Count);
			return;
		}

		if (cards.Count > MaxDeckCards) {
			Debug.LogWarning("max deck size hit: " + cards.Count);
			return;
		}

		// prepare JSON data
		var result = new Hashtable();
		foreach(var card in cards) {
			result.Add(card.SlotID, card.UnitIndex);
		}

		StartCoroutine(Service.SetDeckCards(deckID, result, makeActive, OnDeckSet));
		UpdateBulkCount();
	}
	
	public void SaveCurrentDeck(int deckID) {
		// Example: saving deck 1 at 0 s and again at 2 s sends the first at once and queues the
		// second, which Update sends when the five-second timer runs out.
		if (deckUpdateTime > 0) {
			if (!dirtyDecks.Contains(deckID)) dirtyDecks.Add(deckID);
			return;
		}

		SetDeckCards(deckID, false);

		if (dirtyDecks.Contains(deckID)) dirtyDecks.Remove(deckID);
		deckUpdateTime = 5;
	}

	private void OnDeckSet(APIResponse response) {
		if(!response.Response.Result)
			Managers.ScreenMgr.Say("Set Deck", response.Response.ResultMessage);

		// Clearing the timer when any deck reply arrives with nothing queued, including from repairs
		// or equipment, lets the next save go out at once.
		if (dirtyDecks.Count == 0) deckUpdateTime = 0;

		// The reply's data is applied and DECK_UPDATED broadcast even when Result is false.
		response.updateData();

		Messenger.Broadcast(MessengerEvents.DECK_UPDATED);
	}

	/**	Set the specified deck to active */
	public void SetActiveDeck(int deckID) {
		// Does nothing when deckID is already the current deck.
		if (_currentDeckID == deckID)
			return;

		StartCoroutine(Service.SetActiveDeck(deckID, OnActiveDeckSet));
	}

	private void OnActiveDeckSet(APIResponse response){
        // User data is applied before UpdateDecks, which picks the current deck from
        // Managers.Player.ActiveDeckID.
        Managers.Player.UpdateUserData(response.userData);
		UpdateDecks(response.Decks);
    }
	
	public bool needsRepairs() {
		// Only deck 1 is checked.
		return isRepairing(1);

	}

	public string NeedsRepairsMessage
	{
		get{return "Squad morale is low! They're refusing to go on this mission, but you can still send them out to fight rivals.";}
	}

	public bool isRepairing(int deck_id) {
		var deck = GetDeckByID(deck_id);
		// Unknown decks never count as repairing, and damage exactly equal to MaxDamage doesn't
		// count either.
		return deck != null && (getCurrentDamage(deck_id) > deck.MaxDamage);
	}

	public int getCurrentDamage(int deck_id) {
		var deck = GetDeckByID(deck_id);
		if (deck == null)
			return 0;
		
		// Damage heals one point per RepairSpeed seconds since RepairStartTime and is floored at
		// 0, e.g. SquadDamage 10, RepairSpeed 30 and 90 s elapsed give 10 - 3 = 7.
		var elapsedSeconds = (int)(GameTime.seconds - deck.RepairStartTime);
		var repairedDamage = (int)Mathf.Floor(elapsedSeconds / deck.RepairSpeed);
		var result = deck.SquadDamage - repairedDamage;
		if (result < 0) result = 0;
		return result;
	}
	
	public void rushRepairs(int deck_id) {
		// The reply goes through OnDeckSet, the same handler as deck saves.
		StartCoroutine(Service.rushRepairs(deck_id, OnDeckSet));
	}

	public void SetCommanderEquipment(int item_id){
		// Equips the item on the current deck.
		StartCoroutine(Service.SetCommanderEquipment(_currentDeckID, item_id, OnDeckSet));
	}
}
