/*
 * Renders one cell of the upgrade swipe list. UpdateElement casts the data object to
 * ServiceUpgradeDefinition, hides every visual, then shows exactly one of them: an equipment
 * thumbnail, a unit thumbnail, or the upgrade image with the heli thumbnail. It also highlights
 * the button when upgradePopup has this upgrade selected, and compares the player's level and
 * rating with the next level's requirements to choose between a shadow and the ready animation.
 * Tapping the cell passes the upgrade id to controller.openUpgradeInfo.
 */
using UnityEngine;

public class HeliUpgradeBox : SwipeElement {
	public tk2dSprite upgradeImage;
	public tk2dTextMesh nameLabel;
	public GameObject shadow;
	public HeliUpgradePopup upgradePopup;
	public ProgressBar progressBar;
	public tk2dTextMesh completeLabel;
	public tk2dSprite skillImage;
	public HomeBaseController controller;
	public GameObject readyAnimation;
	public GameObject heliThumbnail;
	public UnitInfoThumbnail unitThumbnail;
	public EquipmentThumbnail equipmentThumbnail;

	// internal state
	private int progress;
	private int maxProgress;
	private ServiceUpgradeDefinition upgradeDefinition;

	private void clearMesh() {
		
	}

	/// <summary>
	/// Everything is hidden first, so a reused cell never keeps the visuals of the data it showed
	/// before; EquipmentID is tested before Card, so a definition with both is shown as equipment.
	/// </summary>
	public override void UpdateElement( int index, DorvaDex.Data.DataObject data ) {
		this._index = index;
		upgradeDefinition = data as ServiceUpgradeDefinition;

		// unit upgrade or normal mesh
		unitThumbnail.gameObject.SetActive(false);
		heliThumbnail.gameObject.SetActive(false);
		upgradeImage.gameObject.SetActive(false);
		skillImage.gameObject.SetActive(false);
		equipmentThumbnail.gameObject.SetActive(false);

		if(upgradeDefinition.EquipmentID > 0) {
			equipmentThumbnail.gameObject.SetActive(true);
			this.equipmentThumbnail.Load(upgradeDefinition.EquipmentID);	
		}
		else if(upgradeDefinition.Card > 0) {
			unitThumbnail.gameObject.SetActive(true);
			// A card object is built from the bare card id only to feed the unit thumbnail.
			ServiceCardData card = new ServiceCardData(upgradeDefinition.Card, null);
			this.unitThumbnail.LoadCard(card);
		} else {
			upgradeImage.gameObject.SetActive(true);
			heliThumbnail.gameObject.SetActive(true);
			Managers.Sprite.SwapSprite( upgradeImage, TSprite.UI, upgradeDefinition.Image );
			upgradeImage.transform.localScale = Vector3.one;
			nameLabel.text = upgradeDefinition.Name;
		}

		// update button image
		tk2dSlicedSprite button = this.GetComponent<tk2dSlicedSprite>();
		if ( button != null ) {
			if ( upgradePopup.getUpgradeID() == upgradeDefinition.UpgradeID ) {
				Managers.Sprite.SwapSprite( button, TSprite.UI, "button_item_on" );
			}
			else {
				Managers.Sprite.SwapSprite( button, TSprite.UI, "button_item_off" );
			}
			// Build is called after the sprite swap so the sliced sprite is rebuilt with the new
			// image.
			button.Build();
		}

		int dataLevel = Managers.Upgrade.getUpgradeLevel(upgradeDefinition.UpgradeID);
		// Requirements are those of the next level; a null result means no further level exists,
		// so the cell shows neither the shadow nor the ready animation.
		ServiceUpgradeLevelDefinition upgrades_data = upgradeDefinition.getLevel(dataLevel + 1);
		if(upgrades_data == null) {
			// hide requirements (maxed!)
			shadow.SetActive(false);
			readyAnimation.gameObject.SetActive(false);
		}
		else {
			// The shadow appears when either the player level or the trophy rating is below the
			// requirement; once both are met, the ready animation shows only while no upgrade is
			// running.
			if ( upgrades_data.PlayerLevelReq > Managers.Player.Level
				|| upgrades_data.RatingReq > Managers.Player.TrophyRating ) {
				shadow.SetActive(true);
				readyAnimation.gameObject.SetActive(false);
			}
			else {
				shadow.SetActive(false);
				readyAnimation.gameObject.SetActive(!Managers.Upgrade.isUpgrading());
			}
		}
	}

	/// <summary>
	/// Maps upgrade ids 2, 6, 5 and 4 to names; any other id falls back to "money_generator_1".
	/// </summary>
	private string getMeshName() {
		switch(upgradeDefinition.UpgradeID) {
		case 2:
			return "money_generator_1";
		case 6:
			return "repair_1";
		case 5:
			return "command_1";
		case 4:
			return "squadbay_1";
		default:
			return "money_generator_1";
		}
	}

	public void OnTappedButton() {
		controller.openUpgradeInfo( upgradeDefinition.UpgradeID );
	}
}
