/*
 * Shows either a unit or an item by turning on one of its two child thumbnails; the setFusion
 * overloads pick the mode from whether the fusion yields a unit or an item.
 */
using UnityEngine;
using DorvaDex.Data;

public class GeneralThumbnail : SwipeElement
{
	public UnitInfoThumbnail unitThumbnail;

	public EquipmentThumbnail equipmentThumbnail;

	public void setUnitByIndex(int unit_index)
	{
        unitThumbnail.Refresh(unit_index);
		unitThumbnail.gameObject.SetActive(true);
		equipmentThumbnail.gameObject.SetActive(false);
	}
	
	public void setUnit(int unit_id, ServiceCardData card = null)
	{
        // With no card given, a bare card is built from the id.
        unitThumbnail.LoadCard(card ?? new ServiceCardData(unit_id, null));
		unitThumbnail.gameObject.SetActive(true);
		equipmentThumbnail.gameObject.SetActive(false);
	}


	public void setItem(int item_id)
	{
		equipmentThumbnail.Load(item_id);

		unitThumbnail.gameObject.SetActive(false);
		equipmentThumbnail.gameObject.SetActive(true);
	}


	public void setFusion(ServiceFusionData fusion)
	{
		if (fusion.UnitID > 0)
		{
			setUnit(fusion.UnitID);
		}
		else if (fusion.ItemID > 0)
		{
			setItem(fusion.ItemID);
		}
	}

	/// <summary>
	/// Unit fusions pass the paired card so its trait shows; if neither id is positive, the
	/// thumbnail stays as it was.
	/// </summary>
	public void setFusion(FusionCardPair data)
	{
		if (data.Fusion.UnitID > 0)
		{
			// Use the ownedCard directly
			setUnit(data.Fusion.UnitID, data.Card);
		}
		else if (data.Fusion.ItemID > 0)
		{
			setItem(data.Fusion.ItemID);
		}
	}
}
