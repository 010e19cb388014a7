/*
 * Shows one equipment entry in a swipe list by loading its thumbnail from the equipment ID.
 */
using UnityEngine;

public class InfoEquipmentElement : SwipeElement {
	//Hook up to thumbnail
	[SerializeField]
	private EquipmentThumbnail Thumbnail;
	private ServiceEquipmentData item;

	public override void UpdateElement(int index, DorvaDex.Data.DataObject data)
	{
		_index = index;
		// Data must be ServiceEquipmentData; any other type leaves item null before
		// Thumbnail.Load.
		item = data as ServiceEquipmentData;
		
		Thumbnail.Load(item.EquipmentID);
	}

	public override void OnTapped()
	{
		base.OnTapped();
	}
}
