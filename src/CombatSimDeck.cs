/*
 * Runs one side of a combat simulation: its commander, its deck, the hand (a list of card UIDs)
 * and the cards placed on the field. CombatSim drives it through HandlePhase. On this side's own
 * turn that draws and autoplays, then every field card acts in position order, stopping as soon as
 * either side is dead. Field positions are numbered lane + 4 × row, and every draw and play is
 * reported to CombatSim as service data. SetOpponent must be called before any phase runs, because
 * targeting and the death check read the opponent.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Data;

public class CombatSimDeck
{
	public const int NUM_LANES = 4;
	public const int NUM_PLAYABLE_ROWS = 2;
	public const int MAX_ROWS = 3;

	private CombatSimCard commanderCard;
	private List<CombatSimCard> deck = new List<CombatSimCard>();
	private List<int> hand = new List<int>();
	private int nextDrawIndex;
	private List<CombatSimCard> field = new List<CombatSimCard>();
	private CombatSimDeck opponent;
	private int commanderID;
	private int commanderUID;
	private int health;
	private CombatSim combatSim;
	private bool autoplay;

	/// <summary>
	/// Each data entry becomes a CombatSimCard in list order, which is also the draw order. The
	/// commander is built from empty data and gets UID -1 for the enemy or -2 for the player, so
	/// its UID differs from the 0 that GetCardUIDByPosition uses for an empty slot.
	/// </summary>
	public void Init(CombatSim combatSim, int commanderID, int health, List<ServiceCombatCardMapData> deck, bool isEnemy)
	{
		this.combatSim = combatSim;
		this.commanderID = commanderID;
		this.health = health;
		nextDrawIndex = 0;
		foreach(ServiceCombatCardMapData data in deck)
		{
			CombatSimCard card = new CombatSimCard(combatSim, this, data);
			this.deck.Add(card);
		}
		SetAutoplay(isEnemy);
		commanderCard = new CombatSimCard(combatSim, this, new ServiceCombatCardMapData());
		commanderCard.CardUID = isEnemy ? -1 : -2;
		commanderCard.CurrentHealth = commanderCard.Health = health;
	}

	public CombatSim GetCombatSim()
	{
		return combatSim;
	}

	public void SetAutoplay(bool autoplay)
	{
		this.autoplay = autoplay;
	}

	public void SetOpponent(CombatSimDeck opponent)
	{
		this.opponent = opponent;
	}

	public CombatSimDeck GetOpponent()
	{
		return opponent;
	}

	/// <summary>
	/// A side is dead when its commander is at 0 health or below, or when no card in the whole
	/// deck, drawn or not, has health left. An empty deck therefore counts as dead.
	/// </summary>
	public bool IsDead()
	{
		if(commanderCard.CurrentHealth <= 0)
		{
			return true;
		}

		foreach(CombatSimCard card in deck)
		{
			if(card.CurrentHealth > 0)
			{
				return false;
			}
		}

		return true;
	}

	public bool HasCardsInHand()
	{
		return hand.Count > 0;
	}

	private CombatSimCard GetDeckCard(int uid)
	{
		return deck.Find(c => c.CardUID == uid);
	}

	/// <summary>
	/// The play record is added before HandlePlay runs, so it comes ahead of anything the card's
	/// own play handling records.
	/// </summary>
	public void PlayCard(int uid, int position)
	{
		hand.Remove(uid);

		CombatSimCard card = GetDeckCard(uid);
		card.Position = position;
		field.Add(card);
		ServiceCombatPlayData serviceData = new ServiceCombatPlayData();
		serviceData.CardUID = uid;
		serviceData.FieldOrder = position;
		combatSim.AddPlayData(serviceData);

		card.HandlePlay();

		PrintField();
	}

	private void PrintField()
	{
		string fieldUids = "-";
		foreach(CombatSimCard card in field)
		{
			fieldUids += "" + card.CardUID + "-";
		}

		Debug.Log("***FIELD: " + fieldUids);
	}

	//This function handles belongings to user when its user's turn
	public void HandlePhase(int phase, bool isCurrentTurn)
	{
		switch(phase)
		{
			//If turn hasn't past, do nothing
			case CombatSim.ACTION_TURN_INIT:
				break;
			//Handle Draw Phase
			case CombatSim.ACTION_DRAW_COMBAT_CARD:
				if(isCurrentTurn)
				{
					HandleDrawPhase();
				}
				break;
			//Handle Play Card
			case CombatSim.PHASE_PLAY:
				if(isCurrentTurn)
					HandlePlayPhase();
				break;
			//Do nothing about the rest of the status or set the animation
			case CombatSim.PHASE_ACTION:
				break;
			case CombatSim.ACTION_COMBAT_TURN_END:
				break;
		}

		if(IsDead())
		{
			return;
		}

		// Cards act in ascending position order. Iterating a sorted copy lets field change while
		// cards act, for example through HandleCardDestroyed.
		List<CombatSimCard> sortedField = new List<CombatSimCard>(field);
		sortedField.Sort(delegate(CombatSimCard card1, CombatSimCard card2) {
			return card1.Position.CompareTo(card2.Position);
		});

		foreach(CombatSimCard card in sortedField)
		{
			card.HandlePhase(phase, isCurrentTurn);

			// Stopping at the first death on either side keeps any later card from acting in a
			// finished fight.
			if(IsDead() || opponent.IsDead())
			{
				return;
			}
		}
	}

	private void HandleDrawPhase()
	{
		// An index of 0 means nothing has been drawn yet, so the first draw phase fills the
		// starting hand.
		if(nextDrawIndex == 0)
		{
			for(int i=0; i<CombatSim.STARTING_HAND_SIZE; i++)
			{
				DrawCard();
			}
		}
		else
		{
			DrawCard();
		}
	}

	private void DrawCard()
	{
		if(deck.Count > nextDrawIndex)
		{
			int drawnCardUID = deck[nextDrawIndex].CardUID;
			hand.Add(drawnCardUID);
			ServiceCombatDrawData serviceData = new ServiceCombatDrawData();
			serviceData.CardUID = drawnCardUID;
			combatSim.AddDrawData(serviceData);
		}

		// The index advances even when the deck is exhausted, so later draws find nothing and the
		// opening-hand case is never taken again.
		nextDrawIndex++;
	}

	private void HandlePlayPhase()
	{
		// Only autoplay sides play here: one card per play phase, always the front of the hand. A
		// ForcedLocation of 0 or more is used as given. Otherwise a random free slot is chosen,
		// and if there is none the card goes back to the front of the hand for the next phase.
		if(autoplay && hand.Count > 0)
		{
			int cardUID = hand[0];
			hand.Remove(cardUID);
			int position;
			CombatSimCard playCard = GetDeckCard(cardUID);
			if(playCard.ForcedLocation >= 0)
			{
				position = playCard.ForcedLocation;
			}
			else
			{
				position = GetRandomOpenPosition();
				if(position < 0)
				{
					hand.Insert(0, cardUID);
					return;
				}
			}
			PlayCard(cardUID, position);
		}
	}

	public void HandleCardDestroyed(CombatSimCard card)
	{
		if(field.Contains(card))
		{
			field.Remove(card);
		}
	}

	private int GetRandomOpenPosition()
	{
		List<int> availablePositions = new List<int>();
		for(int i=0; i<8; i++)
		{
			int cardUID = GetCardUIDByPosition(i);
			// 0 is the empty-slot marker returned by GetCardUIDByPosition.
			if(cardUID == 0)
			{
				availablePositions.Add(i);
			}
		}
		Debug.Log("Available Positions=" + availablePositions);

		// Shuffling through SynapseRandom makes the choice depend only on the seed.
		availablePositions = SynapseRandom.Shuffle(availablePositions);
		Debug.Log("Shuffled Positions=" + availablePositions);
		if(availablePositions.Count > 0)
		{
			return availablePositions[0];
		}
		// When no position is free this returns -1.
		return -1;
	}

	private int GetLaneFromPosition(int position)
	{
		int lane = position % NUM_LANES;
		return lane;
	}

	public int GetPositionFromLaneAndRow(int lane, int row)
	{
		// Example: lane 2, row 1 gives 2 + 4 × 1 = 6, and GetLaneFromPosition(6) gives 6 % 4 = 2
		// back.
		int position = lane + (NUM_LANES * row);
		return position;
	}

	public int GetCardUIDByPosition(int position)
	{
		foreach(CombatSimCard card in field)
		{
			if(card.Position == position)
			{
				return card.CardUID;
			}
		}

		return 0;
	}

	public CombatSimCard GetCommanderCard()
	{
		return commanderCard;
	}

	public CombatSimCard GetTargetCard(int position)
	{
		// Only the lane of the given position matters. Example: position 5 is lane 1, so opponent
		// positions 1, 5 and 9 are checked in that order, and an empty lane falls through to the
		// commander.
		int lane = GetLaneFromPosition(position);
		int targetUID = 0;

		//Find the front-most card in the lane
		for(int i=0; i<MAX_ROWS; i++)
		{
			int pos = GetPositionFromLaneAndRow(lane, i);
			targetUID = opponent.GetCardUIDByPosition(pos);
			if(targetUID != 0)
			{
				break;
			}
		}

		if(targetUID != 0)
		{
			return opponent.GetDeckCard(targetUID);
		}

		return opponent.GetCommanderCard();
	}

	/// <summary>
	/// This returns the live field list rather than a copy, so a caller that sorts or edits it
	/// changes this deck's field.
	/// </summary>
	public List<CombatSimCard> GetCardsInField()
	{
		return field;
	}
}
