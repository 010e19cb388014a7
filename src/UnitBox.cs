/*
 * Draws one unit slot in a swipe grid from a ServiceCardData and routes taps and drops on it.
 * UpdateElement gives the child UnitInfoThumbnail the slot index and card. onAddUnit adds a
 * dropped unit to the current deck at this slot's index.
 */
using UnityEngine;
using DorvaDex.Data;

public class UnitBox : SwipeElement
{
	private UnitInfoThumbnail _thumbnail;
	public UnitInfoPopup unitInfoPopup;
	public HomeBaseController baseController;
	public GameObject upgradeArrow;
	public bool IsReserve;
	
	protected ServiceCardData _card;
	
	private UnitInfoThumbnail thumbnail
	{
		get {
			if ( _thumbnail == null ) {
				_thumbnail = GetComponentInChildren<UnitInfoThumbnail>();
			}
			return _thumbnail;
		}
	}
	
	public override void UpdateElement(int index, DataObject data)
	{
		_index = index;
		_card = data as ServiceCardData;
		thumbnail.setSlotID (index);
		int cardID = _card == null ? 0 :_card.CardID;
		thumbnail.setTutorialElement( "squadSlot."+cardID, TPromptOrientation.PointingUp );
		if ( data == null ) {
			thumbnail.Clear();
		}
		else {
			thumbnail.LoadCard(_card);
		}
		
		if ( upgradeArrow != null ) {
			// The arrow shows only when no upgrade is running, the card is below its max level and
			// the player's salvage points cover UpgradeCost.
			if ( _card != null && !Managers.Card.isUpgrading() && _card.Level < Managers.Card.getMaxLevel(_card.CardID) && _card.UpgradeCost <= Managers.Player.SalvagePoints) {
				upgradeArrow.SetActive(true);
				Managers.Tutorial.SendEvent("nav", "unitSquadUpgrade");
			}
			else {
				upgradeArrow.SetActive(false);
			}
		}
	}
	
	public void onUnitTapped() {
		if ( _card == null ) {
			return;
		}
		else if ( _card.UnitIndex > 0 ) {
			if ( baseController != null ){
				baseController.openUnitPopup(_card.UnitIndex);
			}
			else if ( unitInfoPopup != null ) {
				unitInfoPopup.OpenPopup(_card.UnitIndex);
			}
		}
		else {
			if ( baseController != null ){
				baseController.openUnitPopup(_card);
			}
			else if ( unitInfoPopup != null ) {
				unitInfoPopup.OpenPopup(_card);
			}
		}
	}
	
	public void onAddUnit(UnitInfoThumbnail thumb) {
		Managers.Deck.AddCardToDeck(Managers.Deck.CurrentDeckID, thumb.getUnitIndex(), _index);
	}
}
