/*
 * Draws one faction choice and forwards taps to its FactionPopup, which owns the selection.
 */
using UnityEngine;
using DorvaDex.Data;
using Tyrant.Utils;

public class FactionBox : SwipeElement
{
	public tk2dSprite image;
	public tk2dTextMesh nameLabel;
	public FactionPopup factionPopup;
	
	protected ServiceFactionData factionData;

	public override void UpdateElement(int index, DataObject data)
	{
		_index = index;
		factionData = data as ServiceFactionData;
		
		tk2dSlicedSprite background = GetComponent<tk2dSlicedSprite>();
		if (background != null)
		{
			// Amber marks the faction the popup currently has selected, and all others are grey.
			if (factionPopup.getSelectedFaction() == factionData.id)
			{
				Managers.Sprite.SwapSprite(background, TSprite.UI, "generic_button_amber");
			}
			else
			{
				Managers.Sprite.SwapSprite(background, TSprite.UI, "generic_button_grey");
			}

			// Rebuilds the sliced sprite so the swapped frame is drawn.
			background.Build();
		}

		Managers.Sprite.SwapSprite(image, TSprite.UI, factionData.picture);
        nameLabel.text = "" + factionData.name;
	}
	
	public void onTapped()
	{
		factionPopup.onFactionTapped(factionData);
	}
}
