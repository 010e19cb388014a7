/*
 * A component that stores a column's name, width and maximum character count.
 */
using UnityEngine;

public class TableColData : MonoBehaviour
{
	public string ColumnName { get; set; }
	public float ColumnWidth { get; set; }
	public int MaxChars { get; set; }
}
