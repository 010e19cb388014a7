/*
 * Codex unit panel. A SwipeGrid lists every card whose CardSet is above 0, optionally narrowed to
 * one rarity, and a detail area shows the chosen card's stats, name, rarity and mesh. Enabling the
 * panel rebuilds the list. It then shows the last card picked through openUnitPopup, or the first
 * entry of GetAllCards if none was picked.
 */
using UnityEngine;
using Tyrant.Data;
using System.Collections.Generic;

public class CodexUnitPopup : CodexPanel {
	public UnitStatPanel statPanel;
	public Transform portraitTransform;
	public RarityIndicator rarityIndicator;
	public RarityIndicator rarityIndicatorFilter;

	public tk2dTextMesh nameLabel;
	public SwipeGrid units;

	protected GameObject unitMesh;

	protected Card _cardData;

	protected int rarityFilter = 0;

	public void OpenPopupWithCard(Card card)
	{
		Debug.Log("CODEX UNIT POPUP OPENED");
		SetVisibleUnits();
		DisplayCard(card);
	}

	public void OnEnable()
	{
		SetVisibleUnits();
		
		if(_cardData == null)
		{	
			List<Card> allCards = Managers.Card.GetAllCards();
			if(allCards != null && allCards.Count > 0)
				DisplayCard(allCards[0]);
		}
		else 
		{
			DisplayCard(_cardData);
		}
	}


	public void SetVisibleUnits() 
	{
		rarityIndicatorFilter.setRarity(rarityFilter);
		units.EmptyData ();

		List<Card> allCards = Managers.Card.GetAllCards ();

		if( rarityFilter > 0 )
		{
			// Cards with a CardSet of 0 or less never appear. A rarityFilter of 0 means all
			// rarities are shown.
			allCards = allCards.FindAll( card => card.Rarity == rarityFilter && card.CardSet > 0 );
		}
		else
		{
			allCards = allCards.FindAll( card => card.CardSet > 0 );
		}
		
		foreach (Card c in allCards)
		{
			units.AddData(c);
		}


	}

	public void openUnitPopup(int unitID)
	{
		// The card is kept in _cardData so that OnEnable shows it again.
		_cardData = Managers.Card.GetCardByID(unitID);
		DisplayCard(_cardData);
	}

	protected virtual void DisplayCard(Card card)
	{
		statPanel.load(card);
		
		// Only one mesh lives under the portrait: the previous one is destroyed before the next is
		// created.
		if (unitMesh != null)
		{
			GameObject.Destroy(unitMesh.gameObject);
			unitMesh = null;
		}

		nameLabel.text = card.Name;
		
		unitMesh = Managers.Card.instantiateMesh(card.ID);
		// The local transform is reset so the mesh sits at the portrait's origin with unit scale
		// and no rotation.
		unitMesh.transform.parent = portraitTransform;
		unitMesh.transform.localScale = Vector3.one;
		unitMesh.transform.localPosition = Vector3.zero;
		unitMesh.transform.localRotation = Quaternion.identity;
		rarityIndicator.setRarity(Managers.Card.getCardRarity(card.ID));

	}

	private void UpdateRarity(int rarity) 
	{
		// Choosing the active rarity again clears the filter. For example, with the filter at 3,
		// SetRarity3 sets it to 0 and SetRarity2 sets it to 2.
		rarityFilter = rarity == rarityFilter ? 0 : rarity;
		SetVisibleUnits();
	}

	public void SetRarity0() 
	{
		UpdateRarity (0);
	}

	public void SetRarity1() 
	{
		UpdateRarity (1);
	}

	public void SetRarity2() 
	{
		UpdateRarity (2);
	}

	public void SetRarity3() 
	{
		UpdateRarity (3);
	}

	public void SetRarity4() 
	{
		UpdateRarity (4);
	}

	public void SetRarity5() 
	{
		UpdateRarity (5);
	}
}
