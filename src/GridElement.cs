using UnityEngine;
using DorvaDex.Data;

/// <summary>
/// Component that can be added to prefabs that are children of PagedGrid components.  This allows the PagedGrid to update the prefab with the appropriate data.
/// </summary>
[AddComponentMenu("Tyrant/UI/GridElement")]
public class GridElement : MonoBehaviour
{
	/// <summary>
	/// This is the name of the field to pull the data from for this cell.
	/// </summary>
	[SerializeField]
	string listField;
	

	private PagedGrid grid;
	protected PagedGrid Grid
	{
		// Looks up the parent PagedGrid lazily and caches it, so the element must sit directly
		// under the grid.
		get { return grid ?? (grid = transform.parent.GetComponent<PagedGrid>()); }
	}
	
	protected int _index; /// The index of this element
	/// <summary>
	/// With listField set, reads from the data store under a 1-based key, so index 0 maps to
	/// "field\1". Otherwise reads from the grid's contents by 0-based index.
	/// </summary>
	protected JSONObject Entry
	{
		get
		{
			if (!string.IsNullOrEmpty(listField))
			{
				return Managers.Data.GetJSONData(listField + "\\" + (_index + 1));
			}
			return Grid.Contents.list[_index];
		}
	}

	/// <summary>
	/// Do what you need to do for this updated element.  Typically, this involves asking the element to read the data
	/// and update itself.
	/// </summary>
	public virtual void UpdateElement(int index, DataObject data)
	{
		_index = index;
	}
}
