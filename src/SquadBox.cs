/*
 * Draws one squad slot in a swipe list from a ServiceDeckData and reports taps on it.
 * UpdateElement sorts the data into three cases: no deck gives a locked slot, deck ID 0 gives the
 * reserves, and any other ID gives a named squad. It then highlights the box when that deck ID
 * matches the one SquadPopup is showing. onButtonTapped broadcasts the stored deck, which
 * SquadPopup's SQUAD_SELECTED listener receives.
 */
using DorvaDex.Data;

public class SquadBox : SwipeElement
{
	public tk2dTextMesh nameLabel;
	public tk2dSprite lockIcon;
	public tk2dTextMesh lockLevelLabel;
	public SquadPopup squadPopup;
	
	protected ServiceDeckData _deck;
	
	public override void UpdateElement(int index, DataObject data)
	{
		// Stays 0 for the locked and reserves cases, so both of those highlight only while the
		// popup shows deck 0.
		int deckID = 0;
		tk2dButton button = GetComponent<tk2dButton>();
		_deck = data as ServiceDeckData;
		if ( _deck == null ) {
			lockIcon.gameObject.SetActive(true);
			nameLabel.gameObject.SetActive(false);
			// A locked slot is labelled by its position, so index 2 shows "Level 3".
			lockLevelLabel.text = "Level " + ( index + 1 );
			button.enabled = false;
		}
		else if ( _deck.DeckID == 0 ) {
			nameLabel.text = "Reserves";
			lockIcon.gameObject.SetActive(false);
			nameLabel.gameObject.SetActive(true);
			button.enabled = true;
		}
		else {
			nameLabel.text = _deck.Name;
			lockIcon.gameObject.SetActive(false);
			nameLabel.gameObject.SetActive(true);
			deckID = _deck.DeckID;
			button.enabled = true;
		}
		
		tk2dSlicedSprite spriteSlice = GetComponent<tk2dSlicedSprite>();
		if ( spriteSlice != null ) {
			if ( squadPopup.getDeckID() == deckID ) {
				Managers.Sprite.SwapSprite(spriteSlice, TSprite.UI, "button_generic_blue_on");
			}
			else {
				Managers.Sprite.SwapSprite(spriteSlice, TSprite.UI, "button_generic_cyan_off");
			}
			spriteSlice.Build();
		}
	}
	
	public void onButtonTapped() {
		Messenger<ServiceDeckData>.Broadcast("SQUAD_SELECTED", _deck);
	}
}
