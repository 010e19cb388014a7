/*
 * A table row made of a background sprite and a fixed set of text columns. SetVisuals must be
 * called first, because Refresh, Hide, Show and ResizeWith all use the sprite and columns it
 * stores. Refresh fills columns from cell data by index, and ResizeWith lays them out left to
 * right from measured widths.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Tyrant.Utils;

public class TableRow
{
	protected tk2dSlicedSprite _background;
	protected tk2dTextMesh[] _columns;
	
	public TableRow ()
	{
	}
	
	public tk2dTextMesh[] Columns
	{
		get
		{
			return _columns;
		}
	}
	
	private void ToggleColumns (bool active)
	{
		for (int i = 0; i < _columns.Length; i++)
		{
			_columns[i].gameObject.SetActive (active);
		}
	}
	
	public virtual void SetVisuals (tk2dSlicedSprite background, tk2dTextMesh[] columns)
	{
		_background = background;
		_columns = columns;
	}
	
	public virtual void Refresh (List<TableCellData> data, string bgSpriteName, Color color)
	{
		// Every column is hidden first, so columns left over when the data list is shorter stay
		// hidden.
		ToggleColumns (false);
		if (string.IsNullOrEmpty (bgSpriteName))
		{
			// An empty or null sprite name makes the background fully transparent instead of
			// swapping its sprite.
			_background.color = new Color (1f, 1f, 1f, 0f);
		}
		else
		{
			Managers.Sprite.SwapSprite (_background, TSprite.UI, bgSpriteName);
			_background.color = color;
		}
		int i = 0;
		foreach (TableCellData cellData in data)
		{
			if (i >= _columns.Length)
			{
				break;
			}
			
			_columns[i].gameObject.SetActive (true);
			_columns[i].maxChars = cellData.MaxChars;
			
			int num;
			// Whole-number values are grouped by thousands. For example, "1234567" becomes
			// 1,234,567, using the current culture's group separator. Any other text is shown as
			// it is.
			if (int.TryParse (cellData.CellValue, out num))
			{
				_columns[i].text = num.ToString ("#,##0");
			}
			else
			{
				_columns[i].text = cellData.CellValue;
			}
			
			i++;
		}
	}
	
	public virtual void Hide ()
	{
		_background.gameObject.SetActive (false);
	}
	
	public virtual void Show ()
	{
		_background.gameObject.SetActive (true);
	}
	
	/// <summary>
	/// Places column 0 at x 5. Each later column starts at the previous column's placed x, plus
	/// that column's width, plus the spacing, plus any icon offset. Example: widths [100, 80] and
	/// spacing 10 put column 1 at x 115. If there are fewer widths than columns, the extra columns
	/// are left where they are.
	/// </summary>
	public virtual void ResizeWith (List<float> maxWidthPerColumn, int columnSpacing)
	{
		if (_columns.Length == 0 || maxWidthPerColumn.Count == 0)
		{
			return;
		}
		
		_columns[0].transform.localPosition = ScreenUtil.ToWholeVector (new Vector3 (5f, _columns[0].transform.localPosition.y, _columns[0].transform.localPosition.z));
		
		float x = _columns[0].transform.localPosition.x + maxWidthPerColumn[0] + (float) columnSpacing;
		float y = _columns[0].transform.localPosition.y;
		
		for (int i = 1; i < _columns.Length; i++)
		{
			if (i >= maxWidthPerColumn.Count)
			{
				break;
			}
			
			x += AdjustForIcon (_columns[i]);
			Vector3 localPosition = _columns[i].transform.localPosition;
			_columns[i].transform.localPosition = ScreenUtil.ToWholeVector (new Vector3 (x, y, localPosition.z));
			// The next x is read back from the position after ScreenUtil.ToWholeVector, so any
			// change it makes carries into the following columns.
			x = _columns[i].transform.localPosition.x + maxWidthPerColumn[i] + (float) columnSpacing;
		}
	}
	
	protected virtual float AdjustForIcon (tk2dTextMesh text)
	{
		tk2dSprite icon = text.GetComponentInChildren<tk2dSprite> ();
		if (icon != null) {
			// Room for the icon is twice the width of its bounds.
			return icon.GetBounds ().size.x * 2f;
		}
		return 0f;
	}
}
