/*
 * Shows the active battleground effects in a paged grid inside a sliding panel. The current turn
 * is pushed to grid elements, the panel is shown or hidden depending on whether any effects exist,
 * and the frame width is sized to the effect count before the grid gets the data.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

public class BattlegroundEffectDisplay : MonoBehaviour
{
	[SerializeField]
	private PanelSlider Slider;
	[SerializeField]
	private PagedGrid cooldownsGrid;
	[SerializeField]
	private tk2dSlicedSprite Frame;

	void Start()
	{
		// Starts with an empty list, so the panel begins hidden.
		RefreshData(new List<ServiceBattlegroundEffectData>(), 0);
	}

	public void RefreshData(List<ServiceBattlegroundEffectData> bges, int turn)
	{
		// Clears the grid and forces a rebuild so the existing elements can be handed the new turn
		// before the real data arrives.
		cooldownsGrid.RefreshData(new List<DataObject>());
		cooldownsGrid.ForceUpdate();
		if (cooldownsGrid != null && cooldownsGrid.getElements() != null)
		{
			foreach (GridElement ele in cooldownsGrid.getElements())
			{
				(ele as BattlegroundEffectElement).SetTurn(turn);
			}
		}

		List<DataObject> data = new List<DataObject>();
		if (bges != null)
		{
			foreach (ServiceBattlegroundEffectData bge in bges)
			{
				data.Add(bge);
			}
		}

		if (data.Count == 0)
		{
			// With no effects the panel closes at once; otherwise it slides open.
			Slider.SetActiveImmediate(false);
		}
		else
		{
			Slider.SetActive(true);
		}

		// Width grows with the row count. For example, 3 effects with cellHeight 40 give 3 × 40 +
		// 25 = 145. The height stays the frame's current height.
		Vector2 panelSize = Vector2.one * ((data.Count * cooldownsGrid.cellHeight) + 25);
		panelSize.y = Frame.dimensions.y;
		Frame.dimensions = panelSize;

		cooldownsGrid.RefreshData(data);
	}
}
