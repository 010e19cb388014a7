/*
 * Dresses a unit frame for a card by loading a rarity material and setting up the level indicator.
 */
using UnityEngine;
using DorvaDex.Data;

public class UnitFrame : MonoBehaviour
{
	public LevelIndicator levelIndicator;
	
	protected GameObject rarityRing;
	
	public void setCard(ServiceCardData card) {
		Renderer rendOBJ = GetComponent<Renderer>();
		if ( rendOBJ == null ) {
			return;
		}
		
		// A null card or card ID 0 uses unitframe_off. Otherwise the name is unitframe plus the
		// rarity; rarity 3, for example, loads Materials/unitframe3. A failed load keeps the
		// current material.
		string materialPath = "unitframe_off";
		if ( card != null && card.CardID > 0 ) {
			materialPath = "unitframe"+Managers.Card.getCardRarity(card.CardID);
		}
		
		Material mat = Resources.Load("Materials/"+ materialPath, typeof(Material)) as Material;
		if ( mat != null ) {
			rendOBJ.material = mat;
		}
		
		
		if ( rarityRing != null ) {
			GameObject.Destroy(rarityRing);
		}
		
		// Hidden for a null card or card ID 0; otherwise shows the card's level against its max
		// level.
		if ( levelIndicator != null ) {
			if ( card == null || card.CardID == 0 ) {
				levelIndicator.gameObject.SetActive(false);
			}
			else {
				levelIndicator.setLevel(card.Level, Managers.Card.getMaxLevel( card.CardID ));
				levelIndicator.gameObject.SetActive(true);
			}
		}
	}
}
