/*
 * Holds one table row's cells.
 */
using UnityEngine;
using System.Collections.Generic;

public class TableRowData
{
	public List<TableCellData> CellData { get; set; }
	
	/// <summary>
	/// Checks every cell for an exact string match. An empty cell list returns false.
	/// </summary>
	public bool ContainsCellValue (string value)
	{
		foreach (TableCellData cellData in CellData)
		{
			if (cellData.CellValue == value)
			{
				return true;
			}
		}
		return false;
	}
}
