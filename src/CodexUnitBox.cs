/*
 * Grid cell for one Card in the codex unit list. UpdateElement fills or clears its thumbnail, and
 * a tap asks CodexUnitPopup to show that card.
 */
using UnityEngine;
using Tyrant.Data;
using DorvaDex.Data;

public class CodexUnitBox : SwipeElement {
	public UnitInfoThumbnail thumbnail;
	public CodexUnitPopup baseController;

	public bool IsReserve = false;

	protected Card _card;

	public override void UpdateElement(int index, DataObject data)
	{
		_index = index;
		_card = data as Card;

		if(data == null)
		{
			thumbnail.Clear();
		}
		else
		{
			thumbnail.LoadCard(new ServiceCardData(_card.ID));
		}
	}

	public void onUnitTapped()
	{
		// Empty cells ignore taps.
		if(_card == null)
		{
			return;
		}

		baseController.openUnitPopup(_card.ID);
	}

}
