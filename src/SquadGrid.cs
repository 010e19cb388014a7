/*
 * Fills the squad swipe grid with every deck the deck manager returns, then pads it with nulls up
 * to MaxDecks so the remaining slots draw as locked SquadBoxes.
 */
using System.Collections.Generic;
using UnityEngine;
using DorvaDex.Data;

public class SquadGrid : SwipeGrid
{
	public void LoadDecks() {
		EmptyData();
		
		List<ServiceDeckData> decks = Managers.Deck.getDecks();
		foreach ( ServiceDeckData deck in decks ) {
			AddData(deck);
		}
		
		for ( int count = decks.Count; count < Managers.Deck.MaxDecks; ++count) {
			AddData(null);
		}
	}
}
