using UnityEngine;
using System.Collections.Generic;
using Tyrant.Utils;


/// <summary>
/// This panel shows the cards in the player's "Hand" -- the
/// cards they've purchased/won outside of regular combat but
/// haven't yet played in a battle. Tapping on the panel (it's
/// always open at the top of the UI) slides it down and lets
/// you can choose the card to send into combat.
/// </summary>
public class CombatHandPanel : MonoBehaviour
{
	protected Dictionary<string, ServiceCombatCardMapData> _cards;			// Cards on hand

	public AudioClip UIButtonTappedSound;
	public AudioClip CardSelectedSound;
	public UnitInfoThumbnail[] CardSlots;
	public Popup SurrenderConfirmPopup;
	public Transform DeckOrigin;
	public tk2dTextMesh TimeRemainingSlot;
	public bool ShowTimeRemaining;
	public Transform ActivePosition;									// Origin of this panel when sliding the panel down
	public Transform InactivePosition;									// Destination of this panel when sliding the panel up

	protected LocalTimer _timer;
	protected long _timerStartTime;										//Track the time when this card is was played
	protected int _currentTimeRemaining;								// Current time remaining

	public int TimeRemainingStartSeconds = 60;
	
	protected bool IsOpen { get; private set;	}
	
	protected bool _skipAnimations;
	protected Quaternion _startRotation;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
	}
	
	/// <summary>
	/// Unity Start()
	/// </summary>
	private void Start()
	{
		// Created here rather than in the inspector, so _timer is null until Start runs; HideHand
		// checks for that because Start calls it.
		_timer = gameObject.AddComponent<LocalTimer>();
		_timer.Interval = 1.0f;
		_timer.NotifyMethod = "OnTimer";

		_cards = new Dictionary<string, ServiceCombatCardMapData>();
		
		InitCards();
		// Starts the panel closed, with drag disabled and the slide to InactivePosition under way.
		HideHand();
	}

	
	/// <summary>
	/// OnDestroy()
	/// </summary>
	private void OnDestroy()
	{
	}
	
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	protected virtual void OnEnable()
	{
		// OnChooseHandCard broadcasts this same message, so a chosen card is removed and the hand
		// hidden twice; both steps tolerate a repeat.
		Messenger<int,int>.AddListener("COMBAT_CARD_SELECTED", onCombatCardSelected);
	}
	
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	protected virtual void OnDisable()
	{
		Messenger<int,int>.RemoveListener("COMBAT_CARD_SELECTED", onCombatCardSelected);
	}	

	/// <summary>
	/// Selects a random card and plays it.
	/// Used when the player doesn't choose one during their turn.
	/// </summary>
	public void PlayRandomCard()
	{
		// Random card!
		List<int> uids = new List<int>();
		foreach(KeyValuePair<string, ServiceCombatCardMapData> card in _cards)
		{
			uids.Add(card.Key.ToInt());
		} //end foreach
		
		// Does nothing when the hand is empty, as there is no card to pick. Keys are parsed back
		// to ints because the dictionary stores card UIDs as strings.
		if (uids.Count == 0) return;
		OnChooseHandCard(uids[Random.Range(0,uids.Count)]);		
	}
	


	/// <summary>
	/// Inits the cards.
	/// </summary>
	private void InitCards()
	{
		for (int i = 0; i < CardSlots.Length; i++)
		{	
            
		} //end for	
		
	} //end InitCards	

	/// <summary>
	/// Hides all cards. Will show only the ones in the hand. Called on hand refresh.
	/// </summary>
	private void HideCards()
	{
		for (int i = 0; i < CardSlots.Length; i++)
		{	// Hide all cards. 
			CardSlots[i].gameObject.SetActive(false);
			
		} 
	}
	
	/// <summary>
	/// Moves the thumbs from the drop position to the hand position.
	/// </summary>
	private void SetupDestPositions()
	{	
	}

	/// <summary>
	/// Refreshes the cards in the hand.
	/// </summary>
	public void Refresh()
	{
		HideCards();
		SetupDestPositions();

		int count = 0;
		foreach(KeyValuePair<string, ServiceCombatCardMapData> card in _cards)
		{
            int uid = card.Key.ToInt();
            ServiceCombatCardMapData cardData = card.Value;
			
			// Cards beyond the number of slots stay in _cards but get no thumbnail; count still
			// advances so the rule keeps holding.
			if (count < CardSlots.Length)
			{
				UnitInfoThumbnail thumb = CardSlots[count];
				
				thumb.Refresh(cardData);
				thumb.gameObject.SetActive(true);
                // The tutorial id is built from the thumbnail's card after Refresh, so Refresh
                // must run first.
                thumb.setTutorialElement("card." + thumb.card.CardID, TPromptOrientation.PointingUp);
			}
			
			count++;
		}
	}

	/// <summary>
	/// Adds the card to the player's hand.
	/// </summary>
	/// <param name="cardUID">Card UI.</param>
	/// <param name="cardData">Card data.</param>
	public void AddCardToHand(int cardUID, ServiceCombatCardMapData cardData)
	{
        // A UID already in the hand is overwritten, not duplicated.
        if (_cards.ContainsKey(cardUID.ToString()))
			_cards[cardUID.ToString()] = cardData;
		else
			_cards.Add(cardUID.ToString(), cardData);
	}
	
	/// <summary>
	/// Removes the card from hand.
	/// </summary>
	/// <param name="cardUID">Card UI.</param>
	public void RemoveCardFromHand(int cardUID)
	{
		if (_cards.ContainsKey(cardUID.ToString()))
			_cards.Remove(cardUID.ToString());

		foreach(UnitInfoThumbnail thumb in CardSlots)
		{
			// Clears every slot that shows this UID, though the next Refresh hides and reassigns
			// all slots anyway.
			if (thumb.getUID() == cardUID)
			{
				thumb.Clear();
			}
		}
	}
	
	/// <summary>
	/// Returns the number of cards in hand - pve and pvp
	/// </summary>
	public int getNumCards()
	{
		return _cards.Count;
	}
	
	#region User Interface Event Handling

	/// <summary>
	/// Raises the choose hand card event.
	/// </summary>
	/// <param name="cardUID">Card UI.</param>
	public void OnChooseHandCard(int cardUID)
	{
		// Remove it
		RemoveCardFromHand(cardUID);

		// Close Panel
		HideHand();
		
		// Notify this card was chosen
		Messenger<int,int>.Broadcast("COMBAT_CARD_SELECTED", cardUID, -1);
	}
	#endregion


	public void onCombatCardSelected(int uid, int fieldOrder)
	{
		// Remove it
		RemoveCardFromHand(uid);
		
		// Close Panel
		HideHand();
	}
	

	/// <summary>
	/// Repeat calls while open do nothing, so the countdown is not restarted mid-turn.
	/// </summary>
	public virtual void ShowHand()
	{
		// Already open, don't do anything
		if (IsOpen) return;
		
		IsOpen = true;

		if(ShowTimeRemaining)
		{
			ResetTimer();
		}
		else
		{
			// Assumes TimeRemainingSlot is set when ShowTimeRemaining is off, unlike ResetTimer
			// and OnTimer, which check for null.
			TimeRemainingSlot.gameObject.SetActive(false);
		}
		
		// Refresh thumbns
		Refresh();
		
		// Thumbs' interactibity
		for (int i = 0; i < CardSlots.Length; i++)
		{
			CardSlots[i].AllowThumbDrag(true);
		} //end for	
		
		// Slide panel into place
		iTween.Stop(gameObject);
		iTween.MoveTo(gameObject, iTween.Hash("position", ActivePosition.position, "islocal", false, "time", 1));
		Managers.Tutorial.SendEvent("popup", "combatHand", "1");
	}

	public virtual void HideHand()
	{
		// No IsOpen guard here, so hiding always re-runs the slide and the tutorial event.
		IsOpen = false;

		if (_timer != null)
		{
			_timer.StopTimer();
		}
	
		for (int i = 0; i < CardSlots.Length; i++)
		{
			CardSlots[i].AllowThumbDrag(false);
		} //end for	
		
		// Slide panel out
		iTween.Stop(gameObject);
		iTween.MoveTo(gameObject, iTween.Hash("position", InactivePosition.position, "islocal", false, "time", 1));
		Managers.Tutorial.SendEvent("popup", "combatHand", "0");
	}
	
	/// <summary>
	/// Resets the timer for this combat round.
	/// </summary>
	private void ResetTimer()
	{
		if (TimeRemainingSlot != null)
		{
			TimeRemainingSlot.text = string.Format("{0}s", TimeRemainingStartSeconds);
			TimeRemainingSlot.color = Color.white;
			TimeRemainingSlot.gameObject.SetActive(true);
		}
		
		// Start counting up after cards have been shown
		_timerStartTime = System.DateTime.Now.Ticks;
		
		// Also, start countdown timer
		_timer.StartTimer();
	}	
	
	/// <summary>
	/// Updates the time display for the current turn.
	/// </summary>
	private void OnTimer()
	{
		if(TimeRemainingSlot == null)
		{
			return;
		}
		// Count up timer
		double elapsedTime = new System.TimeSpan(System.DateTime.Now.Ticks - _timerStartTime).TotalSeconds;
		
		// Update current time remaining
		_currentTimeRemaining = Mathf.Clamp(TimeRemainingStartSeconds - (int) elapsedTime, 0, TimeRemainingStartSeconds);
		
		// Update slot
		TimeRemainingSlot.text = string.Format("{0}s", _currentTimeRemaining);
		
		// Flash counter with red indicator when about to run out of time
		if (_currentTimeRemaining <= 10)
		{
			// Alternates white on even seconds and red on odd ones over the last 10, giving a
			// one-second flash.
			if (_currentTimeRemaining % 2 == 0)
			{
				TimeRemainingSlot.color = Color.white;
			}
			else
			{
				TimeRemainingSlot.color = Color.red;
			}
		}
		else
		{
			TimeRemainingSlot.color = Color.white;
		}
		
		// Turn is about to time out
		if (_currentTimeRemaining <= 2)
		{
			// Sent on every tick at 2, 1 and 0 seconds left, so listeners may receive it up to
			// three times.
			Messenger.Broadcast("COMBAT_ESCALATE_POLLING");
		}
		
		// Timeout reached
		if (_currentTimeRemaining <= 0)
		{
			// Stop timer
			_timer.StopTimer();
		}
	}		
} // end CombatHandPanel
