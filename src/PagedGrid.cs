using System;
using UnityEngine;
using System.Collections.Generic;
using DorvaDex;
using Tyrant.Utils;

/// <summary>
/// Shows gridRows × gridCols recycled elements per page over a data list. A change is marked dirty
/// and applied in the next Update.
/// </summary>
[AddComponentMenu("Tyrant/UI/PagedGrid")]
public class PagedGrid : MonoBehaviour
{
	public GridElement 		gridElement;
	public tk2dButton       prevArrow;
	public tk2dButton 		nextArrow;
	public tk2dButton		beginArrow;
	public tk2dButton		endArrow;
	private DorvaDex.Data.JSONObject contents;

    public         int              gridRows            = 4;
    public         int              gridCols            = 4;
    public         int              cellWidth           = 100;
    public         int              cellHeight          = 100;

	protected  List<GridElement>			_elements;
	protected  List<DorvaDex.Data.DataObject>	_dataSource;

	protected int 	_page;
	protected int 	_maxPage;
	protected bool	_dirty;

	/// <summary>
	/// The topmost grid, found by CheckForTop. Lower z counts as nearer the front.
	/// </summary>
	protected static PagedGrid _top;

	public DorvaDex.Data.JSONObject Contents
	{
		get { return contents; }
		set { contents = value; }
	}

	/// <summary>
	/// Looks through top to find potential elements
	/// </summary>
	public static void CheckForTop()
	{
		_top = null;
		// FindObjectsOfType scans the whole scene, so this call is costly.
		PagedGrid[] pages = FindObjectsOfType(typeof(PagedGrid)) as PagedGrid[];
		for(int i=0; i<pages.Length; i++)
		{
			if(_top == null || _top.transform.position.z > pages[i].transform.position.z)
			{
				// Only grids whose world y lies between 0 and 768 inclusive can be chosen. This
				// fixed range is in world units.
				if(pages[i].transform.position.y >= 0 && pages[i].transform.position.y <= 768)
					_top = pages[i];
			}
		}
	}

	/// <summary>
	/// Start this instance. Checks if we're loaded yet or not, and does so if need be.
	/// </summary>
	protected virtual void Start()
	{
		// Start runs after data may already have been set by RefreshData, so EnsureLoaded keeps
		// existing data and only fills in what is null.
		EnsureLoaded();
	}

	/// <summary>
	/// Ensures the page is loaded. Checks if we're null for certain vars, and attempts to load them.
	/// </summary>
	protected virtual void EnsureLoaded()
	{
		if(this._dataSource == null)
		{
			this._dataSource = new List<DorvaDex.Data.DataObject>();
			this._page = 0;
			this._maxPage = 0;
		}

		if(this._elements == null)
		{
			this._elements = new List<GridElement>();
			// Slots are created once; changing gridRows or gridCols after this point has no effect
			// on the slot count.
			this.CreateGridSlots();
		}

		this.UpdateArrows();
	}

	/// <summary>
	/// UNITY - Update this instance.
	/// </summary>
	protected virtual void Update()
	{
		if(this._dirty)
		{
			this._dirty = false;
			this.UpdateElements();
			this.UpdateArrows();
		}
	}

	/// <summary>
	/// Forces the update. For when you need to see somethin get updated RIGHT NOW, kids!
	/// </summary>
	public void ForceUpdate()
	{
		this._dirty = true;
		// Runs Update immediately, so the change appears this frame instead of the next.
		this.Update();
	}

	/// <summary>
	/// Creates the grid slots, to act as column spacers.
	/// </summary>
	protected virtual void CreateGridSlots()
	{
		// Without a template no slots are made. The element list stays empty and nothing is shown.
		if(this.gridElement == null)
			return;
		
		for(int i = 0; i < this.gridRows; i++)
		{
			for(int j = 0; j < this.gridCols; j++)
			{
				GridElement elem = Instantiate(this.gridElement) as GridElement;
				elem.transform.parent = this.transform;
				// Column j goes right by cellWidth and row i goes down by cellHeight. z = -2
				// places the slots in front of the grid. Example: for row 1, column 2 with 100×100
				// cells, the slot sits at (200, -100, -2).
				elem.transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(this.cellWidth * j, this.cellHeight * -i, -2));
				elem.transform.localScale = Vector3.one;
				elem.gameObject.SetActive(false);
				this._elements.Add(elem);
			}
		}
		
		// A template placed in the scene (one with a parent) is hidden so it does not show as an
		// extra cell. A prefab template has no parent and is left alone.
		if(this.gridElement.transform.parent != null)
		{
			this.gridElement.gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// Sets the data for the page, and regenerates all element info.
	/// </summary>
	/// <param name="data">Data.</param>
	public void RefreshData(List<DorvaDex.Data.DataObject> data)
	{
		// This stores the caller's list itself, so changes the caller makes later show up at the
		// next dirty update. A null list makes UpdateElements return early.
		this._dataSource = data;
		this._dirty = true;
	}

	public void AddData(DorvaDex.Data.DataObject data)
	{
		// This throws if called while _dataSource is still null, that is, before Start or
		// EnsureLoaded has run.
		this._dataSource.Add(data);
		this._dirty = true;
	}

	public List<GridElement> getElements()
	{
		return _elements;
	}

	/// <summary>
	/// Empties the data in the page. Force-refresh.
	/// </summary>
	public void EmptyData()
	{
		this._dataSource = new List<DorvaDex.Data.DataObject>();
		this._dirty = true;
		this._page = 0;
	}

	/// <summary>
	/// Updates the elements. Alters the display to visually reflect the movement of the page. Only takes into
	/// account the "display" number of elements at once - the current page times the display rows times the display
	/// columns.
	/// </summary>
	protected virtual void UpdateElements()
	{
		if(this._dataSource == null)
			return;
		// Integer division gives the last page index. Example: 17 items on a 4×4 grid gives
		// (17-1)/16 = 1, so there are two pages. An empty list gives -1/16 = 0, one empty page.
		this._maxPage = (this._dataSource.Count - 1) / (this.gridRows * this.gridCols);
		this._page = Mathf.Clamp(this._page, 0, this._maxPage);

		// EnsureLoaded creates the slots if Update runs before Start. It also refreshes the
		// arrows, which the caller then does again.
		this.EnsureLoaded();

		int i = this._page * this.gridRows * this.gridCols;

		foreach(GridElement elem in this._elements)
		{
			if(i < this._dataSource.Count) {
				elem.gameObject.SetActive(true);
				// Elements receive the global data index, not the index within the page.
				elem.UpdateElement(i, _dataSource[i]);
				i++;
			} else
			{
				elem.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Updates the arrow display. Determines whether or not to show pagination arrows.
	/// </summary>
	protected virtual void UpdateArrows()
	{
		if(this.prevArrow != null)
		{
			this.prevArrow.gameObject.SetActive(this._page > 0);
		}
		if(this.beginArrow != null)
		{
			this.beginArrow.gameObject.SetActive(this._page > 0);
		}
		if(this.nextArrow != null)
		{
			this.nextArrow.gameObject.SetActive(this._page < this._maxPage);
		}
		if(this.endArrow != null)
		{
			this.endArrow.gameObject.SetActive(this._page < this._maxPage);
		}
	}

	/// <summary>
	/// UI - Clicked on the arrow. Paginates the display to the previous page.
	/// </summary>
	public void OnPrevArrow()
	{
		// The clamp keeps _page within 0 to _maxPage. _maxPage is only recalculated on the next
		// dirty update.
		this._page = Mathf.Clamp(this._page - 1, 0, this._maxPage);
		_dirty = true;
	}

	/// <summary>
	/// UI - Clicked on the arrow. Paginates display to the next page.
	/// </summary>
	public void OnNextArrow()
	{
		this._page = Mathf.Clamp(this._page + 1, 0, this._maxPage);
		_dirty = true;
	}

	/// <summary>
	/// UI - Clicked on the begin arrow. Goes to the beginning of the display.
	/// </summary>
	public void OnBeginArrow()
	{
		this._page = 0;
		_dirty = true;
	}
	
	/// <summary>
	/// UI - Clicked on the end arrow. Goes to teh last page of the display.
	/// </summary>
	public void OnEndArrow()
	{
		this._page = this._maxPage;
		_dirty = true;
	}
	
	/// <summary>
	/// Goes to the page containing the specified index.
	/// </summary>
	/// <param name="index">Index.</param>
	public void GoToIndex(int index)
	{
		if(this._dataSource != null)
		{
			index = Mathf.Clamp(index, 0, this._dataSource.Count - 1);
		}
		else
		{
			index = 0;
		}
		// Index 17 on a 4×4 grid gives 17/4/4 = 1, so page 1. This does not set _dirty, so nothing
		// is redrawn until something else marks the grid dirty.
		this._page = index / this.gridRows / this.gridCols;
	}




}
