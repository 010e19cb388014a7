/*
 * Displays either a card or an equipment item in one shared info panel. LoadCard fills the name,
 * stats, trait row, type, equipment slot, rarity, fusion icon and level widgets, while
 * LoadEquipment and Clear reuse the same rarity, fusion, equipment and level helpers with
 * equipment-only or empty values. Most widget references are null-checked so a prefab can leave
 * them unset, but setEquipment uses equipmentSlot and equipmentItem directly. cardData holds the
 * last card passed to LoadCard: updateLevel reads its CardID, and NextLevel and PrevLevel change
 * its Level and reload it through LoadCard.
 */
using UnityEngine;

public class GenericInfoPanel : MonoBehaviour {
	public tk2dTextMesh nameLabel;
	public tk2dTextMesh levelLabel;
	public tk2dTextMesh rarityLabel;
	public tk2dTextMesh typeLabel;
	public tk2dSprite rarityIndicator;
	public tk2dSprite rarityBanner;
	public UnitStatPanel statPanel;
	public GameObject equipmentSlot;
	public EquipmentItem equipmentItem;
	public tk2dSprite fusionIcon;
	/// <summary>
	/// Level indicator that updateLevel fills with the level and the card's maximum level, and
	/// clearLevel hides.
	/// </summary>
	[SerializeField] private LevelIndicator LevelID;
	[SerializeField] private GameObject NextArrow;
	[SerializeField] private GameObject PrevArrow;
	[SerializeField] private tk2dTextMesh traitLabel;
	/// <summary>
	/// showNextLevel is passed through to statPanel.load, and allowLevelChange decides whether the
	/// level arrows may appear at all.
	/// </summary>
	public bool showNextLevel = false;
	public bool allowLevelChange = false;

	// internal state
	private ServiceCardData cardData;

	public void LoadCard( ServiceCardData card ) {
		if ( card == null ) {
			return;
		}

		// Stored before anything else because updateLevel at the end of this method reads
		// cardData.CardID to get the maximum level.
		cardData = card;

		if ( nameLabel != null ) {
			nameLabel.text = Managers.Card.getCardName(card.CardID);
		}

		if ( statPanel != null ) {
			statPanel.load( card, showNextLevel );
		}

		if ( traitLabel != null ) {
			// The trait label's parent is the root of the trait row, and the add button is located
			// by the child name TraitAddButton; if that child is renamed, Find returns null and
			// reading gameObject throws.
			GameObject trait_root = traitLabel.transform.parent.gameObject;
			GameObject trait_add_button = trait_root.transform.Find("TraitAddButton").gameObject;
			bool trait_modifier_available = Managers.Equipment.IsTraitModifierAvailable(card);

			// The add button needs all three conditions: a modifier is available, no combat is
			// active, and UnitIndex is above 0; the else branch below uses the same test to choose
			// between an "Add Trait" prompt and hiding the whole row.
			if( card.HasTrait ) {
				ServiceTraitData trait = Managers.Card.GetTraitData(card.TraitID);
				traitLabel.text = trait.FormattedText;
				traitLabel.gameObject.SetActive(true);
				trait_root.gameObject.SetActive(true);
				// don't allow changing traits on in-combat cards
				trait_add_button.gameObject.SetActive(trait_modifier_available && !Managers.Combat.isCombatActive() && card.UnitIndex > 0);
			}
			else {
				// offer adding a trait when a modifier is available outside of combat
				if( trait_modifier_available && !Managers.Combat.isCombatActive() && card.UnitIndex > 0 ) {
					traitLabel.text = "Add Trait";
					traitLabel.gameObject.SetActive(true);
					trait_root.gameObject.SetActive(true);
					trait_add_button.gameObject.SetActive(true);
				}
				else {
					trait_root.gameObject.SetActive(false);
				}
			}
		}

		// The raw card is looked up here because the type id comes from it rather than from
		// ServiceCardData.
		Tyrant.Data.Card rawcard = Managers.Card.GetCardByID(card.CardID);

		if ( typeLabel != null ) {
			// A type of 0 or less leaves the type label empty instead of showing a name.
			if ( rawcard.Type > 0 ) {
				typeLabel.text = "" + Managers.Card.GetTypeName(rawcard.Type);
			} else {
				typeLabel.text = string.Empty;
			}
		}

		// Any EquipmentID of 0 or less is turned into -1, which setEquipment treats as no
		// equipment and hides the slot.
		if( card.EquipmentID > 0 ) {
			setEquipment(card.EquipmentID);
		}
		else {
			setEquipment(-1);
		}

		// These run last, and updateLevel depends on cardData having been set at the top of this
		// method.
		updateRarity( Managers.Card.getCardRarity( card.CardID ) );
		updateFusion( Managers.Card.getCardFusionImage( card.CardID, true ) );
		updateLevel( card.Level );
	}

	/// <summary>
	/// Shows an equipment item without touching cardData: the level label and trait row are hidden,
	/// the equipment slot and fusion icon are cleared, and only rarity comes from the item.
	/// </summary>
	public void LoadEquipment( ServiceEquipmentData equip ) {
		if ( nameLabel != null ) {
			nameLabel.text = equip.Name;
		}
		if ( statPanel != null ) {
			statPanel.load( equip );
		}

		if ( levelLabel != null ) {
			levelLabel.gameObject.SetActive( false );
		}
		if ( traitLabel != null ) {
			traitLabel.transform.parent.gameObject.SetActive(false);
		}

		setEquipment( -1 );
		updateRarity( equip.Rarity );
		updateFusion( null );
		clearLevel();
	}

	/// <summary>
	/// Resets the panel to empty; passing 0 to updateRarity hides all three rarity widgets.
	/// </summary>
	public void Clear() {
		if ( nameLabel != null ) {
			nameLabel.text = string.Empty;
		}
		if ( statPanel != null ) {
			statPanel.Clear();
		}

		if ( levelLabel != null ) {
			levelLabel.gameObject.SetActive( false );
		}
		if ( traitLabel != null ) {
			traitLabel.transform.parent.gameObject.SetActive(false);
		}

		setEquipment( -1 );
		updateRarity( 0 );
		updateFusion( null );
		clearLevel();
	}

	/// <summary>
	/// Any negative id hides the slot; 0 or more shows it and hands the id to
	/// equipmentItem.SetItem.
	/// </summary>
	public void setEquipment(int equipment_id) {
		if (equipment_id < 0) {
			equipmentSlot.gameObject.SetActive(false);
		} else {
			equipmentSlot.gameObject.SetActive(true);
			equipmentItem.SetItem(equipment_id);
		}
	}

	protected void clearLevel() {
		if ( levelLabel != null ) {
			levelLabel.gameObject.SetActive( false );
		}
		if ( NextArrow != null ) {
			NextArrow.SetActive(false);
		}
		if ( PrevArrow != null ) {
			PrevArrow.SetActive(false);
		}
		if ( LevelID != null ) {
			LevelID.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Arrow visibility follows the level and the card's maximum: with allowLevelChange set and a
	/// maximum of 5, level 3 shows both arrows, level 5 shows only PrevArrow, and level 1 shows
	/// only NextArrow.
	/// </summary>
	protected void updateLevel( int level ) {
		if ( levelLabel != null ) {
			levelLabel.text = "Level " + level;
			levelLabel.gameObject.SetActive( false );
		}

		int maxLevel = Managers.Card.getMaxLevel(cardData.CardID);
		if ( NextArrow != null ) {
			NextArrow.SetActive(allowLevelChange && (level < maxLevel));
		}
		if ( PrevArrow != null ) {
			PrevArrow.SetActive(allowLevelChange && (level > 1));
		}
		if ( LevelID != null ) {
			LevelID.setLevelUnscaled(level, maxLevel);
			LevelID.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// A null or empty image name hides the fusion icon; otherwise the icon is shown and its sprite
	/// swapped to that name.
	/// </summary>
	protected void updateFusion( string imageName ) {
		if ( string.IsNullOrEmpty(imageName) ) {
			if ( fusionIcon != null ) {
				fusionIcon.gameObject.SetActive( false );
			}
		}
		else {
			if ( fusionIcon != null ) {
				fusionIcon.gameObject.SetActive( true );
				Managers.Sprite.SwapSprite( fusionIcon, TSprite.UI, imageName );
			}
		}
	}

	/// <summary>
	/// Rarity 0 hides every rarity widget; any other value builds the sprite and text names from
	/// the number, e.g. 3 gives "stars_lv3", "T3_banner" and "Tier 3".
	/// </summary>
	protected void updateRarity( int rarity ) {
		if ( rarity == 0 ) {
			if ( rarityIndicator != null ) {
				rarityIndicator.gameObject.SetActive( false );
			}
			if ( rarityBanner != null ) {
				rarityBanner.gameObject.SetActive( false );
			}

			if ( rarityLabel != null ) {
				rarityLabel.gameObject.SetActive( false );
			}
		}
		else {
			if ( rarityIndicator != null ) {
				string image_name = "stars_lv" + rarity;
				Managers.Sprite.SwapSprite( rarityIndicator, TSprite.UI, image_name );
				rarityIndicator.gameObject.SetActive( true );
			}

			if ( rarityBanner != null ) {
				string image_name = "T" + rarity + "_banner";
				Managers.Sprite.SwapSprite( rarityBanner, TSprite.UI, image_name );
				rarityBanner.gameObject.SetActive( true );
			}

			if ( rarityLabel != null ) {
				rarityLabel.text = "Tier " + rarity;
				rarityLabel.color = Managers.Card.getRarityColor( rarity );
				rarityLabel.gameObject.SetActive( true );
			}
		}
	}

	/// <summary>
	/// Needs a prior LoadCard, since cardData is null until then; the upper limit comes only from
	/// NextArrow being hidden at the maximum level.
	/// </summary>
	public void NextLevel() {
		cardData.Level++;
		LoadCard(cardData);
	}

	/// <summary>
	/// Same precondition as NextLevel; PrevArrow is hidden at level 1, which is what keeps the
	/// level from going lower.
	/// </summary>
	public void PrevLevel() {
		cardData.Level--;
		LoadCard(cardData);
	}

	// trait-changing popup
	private void OnTapModifyTrait() {
		// launch the popup
		TraitModificationPopup.Instantiate(cardData);
	}
}
