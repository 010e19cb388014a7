/*
 * The header row of a table. It renders its cells the same way as a TableRow, and it also sets up
 * one sort button per cell. Each button is told its board and sort field, is checked if that cell
 * is the active sort, and is shown only if the cell is sortable. It uses no icon offset when
 * columns are laid out.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Utils;

public class TableHeader : TableRow
{
	protected TableSortButton[] _sortButtons;
	
	public TableHeader ()
	{
	}
	
	public void SetVisuals (tk2dSlicedSprite background, tk2dTextMesh[] columns, TableSortButton[] sortButtons)
	{
		base.SetVisuals (background, columns);
		_sortButtons = sortButtons;
	}
	
	public override void Refresh (List<TableCellData> data, string bgSpriteName, Color color)
	{
		base.Refresh (data, bgSpriteName, color);
		
		int i = 0;
		// Cells and buttons are paired by index. Extra cells beyond the number of buttons are
		// ignored, and extra buttons keep whatever state they had before.
		foreach (TableCellData cellData in data)
		{
			if (i >= _sortButtons.Length)
			{
				break;
			}
			// These two values must match what the buttons compare in their RANKINGS_SORT_SELECTED
			// handler; otherwise a tap would not move the check mark between them.
			_sortButtons[i].BoardID = cellData.BoardID;
			_sortButtons[i].SortField = cellData.RankType;
			
			if (cellData.ActiveSort)
			{
				_sortButtons[i].Select ();
			}
			else
			{
				_sortButtons[i].Deselect ();
			}
			
			_sortButtons[i].gameObject.SetActive (cellData.Sortable);
			i++;
		}
	}
	
	protected override float AdjustForIcon (tk2dTextMesh text)
	{
		// Header columns are placed with no icon offset, even if an icon sprite sits under the
		// text.
		return 0f;
	}
}
