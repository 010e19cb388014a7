/*
 * A grid cell for one fusion-card pair: it shows the thumbnail, shows lock sprites when the fusion
 * is unresearched or HasComponent is false, and on tap loads the pair into the popup with slots
 * refilled.
 */
using UnityEngine;
using DorvaDex.Data;

public class FusionUnitBox : SwipeElement
{
	public GeneralThumbnail thumbnail;

	public FusionPopup fusionPopup;

	public tk2dBaseSprite lockEquipSprite;

	public tk2dBaseSprite lockUnitSprite;

	public HomeBaseController controller;

	private FusionCardPair dataPair;

	public override void UpdateElement(int index, DataObject data)
	{
		// update it
		_index = index;
		// A null entry leaves the cell showing what it had before.
		dataPair = (FusionCardPair) data;

		if (dataPair != null)
		{
			thumbnail.setFusion(dataPair);

			bool isLocked = !dataPair.Fusion.HasComponent() || !dataPair.Fusion.isResearched;
			lockEquipSprite.gameObject.SetActive(isLocked);
			lockUnitSprite.gameObject.SetActive(isLocked);
		}
	}

	public void onTapped()
	{
		if (dataPair == null)
		{
			return;
		}

		// preload the fusion
		fusionPopup.LoadFusion(dataPair, true);
	}

	public void onConfirmResearch()
	{
		controller.openUpgradeInfo(dataPair.Fusion.UpgradeID);
	}
}
