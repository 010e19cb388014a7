/*
 * Keeps a vertically scrolling list of pooled GridElement children in step with a list of
 * DataObject items, and moves the list with finger drags. The data setters only mark the grid
 * dirty, and the next Update rebuilds it: elements are cloned on demand, filled in data order, and
 * any extras are hidden. Drag handlers move the transform relative to where the drag began. After
 * release, Update keeps it gliding with the last drag delta, decayed by friction. Drags and glides
 * are clamped to the content height. Child SwipeButtons are turned off while a drag or slide is
 * moving the grid and turned back on shortly after it stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorvaDex.Data;

public class SlideGrid : MonoBehaviour
{
	private const int _swipeDist = 50;
	public bool isVertical = true;
	public int cellWidth = 100;
	public int cellHeight = 100;
	/// <summary>
	/// Decay applied per second, not per frame: velocity is multiplied by friction^deltaTime, so
	/// with 0.8 a glide keeps 80% of its speed after one second at any frame rate.
	/// </summary>
	public float friction = 0.8f;
	/// <summary>
	/// Subtracted from the content height to get the highest allowed local y; for example, 10 items
	/// at cellHeight 100 with maxScroll 500 allow scrolling up to y 500.
	/// </summary>
	public float maxScroll = 500.0f;
	/// <summary>
	/// Prefab cloned by getGridElement each time the pool needs another row.
	/// </summary>
	public GridElement gridElement;
	/// <summary>
	/// Pool of rows; the element at index i shows _dataSource[i], and rows beyond the data count
	/// are kept but inactive.
	/// </summary>
	protected List<GridElement> _elements = new List<GridElement>();
	protected List<DataObject> _dataSource = new List<DataObject>();
	/// <summary>
	/// When null, isPointInGrid treats every screen point as inside the grid.
	/// </summary>
	public Collider colliderFrame;

	[SerializeField] private Transform cutoffA;
	[SerializeField] private Transform cutoffB;

	protected bool _dirty;
	/// <summary>
	/// World-space y distance the finger has moved since the drag began.
	/// </summary>
	private float _offset;
	/// <summary>
	/// Last drag delta.y; after release, it is added to local y once per frame until it decays
	/// below 0.01.
	/// </summary>
	private float velocity;
	/// <summary>
	/// Local position at drag start; during a glide it is advanced each frame and serves as the
	/// base for the next step.
	/// </summary>
	private Vector3 _startPos;
	/// <summary>
	/// World position of the finger at drag start, stored as a Vector2, so only x and y are kept.
	/// </summary>
	private Vector2 _startFinger;
	private bool dragging;
	/// <summary>
	/// True while a slideToPoint tween runs, so new drags are ignored until onCompleteSlide clears
	/// it.
	/// </summary>
	private bool locked;

	//Just for the Grid, so we need to disable it until the grid is pseudo stationary.
	private bool buttonsEnabled = true;
	/// <summary>
	/// Countdown in seconds that runs only while no drag is active; when it reaches zero the
	/// buttons are enabled again.
	/// </summary>
	private float buttonReenableTime = 3.0f;


	protected virtual void Start()
	{
		EnsureLoaded();
	}
	
	
	/// <summary>
	/// Replaces a null data list or pool with an empty one; this lets RefreshData(null) end up as
	/// an empty grid at the next rebuild.
	/// </summary>
	protected virtual void EnsureLoaded()
	{
		if (_dataSource == null) 
		{
			_dataSource = new List<DataObject>();
		}

		if (_elements == null) 
		{
			_elements = new List<GridElement>();
		}
	}

	
	protected virtual void OnEnable() 
	{
		FingerGestures.OnFingerDragBegin += FingerGestures_OnFingerDragBegin;
		FingerGestures.OnFingerDragMove += FingerGestures_OnFingerDragMove;
		FingerGestures.OnFingerDragEnd += FingerGestures_OnFingerDragEnd;
		
		FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;
	}
	

	protected virtual void OnDisable() 
	{
		FingerGestures.OnFingerDragBegin -= FingerGestures_OnFingerDragBegin;
		FingerGestures.OnFingerDragMove -= FingerGestures_OnFingerDragMove;
		FingerGestures.OnFingerDragEnd -= FingerGestures_OnFingerDragEnd;

		FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
	}


	/// <summary>
	/// Runs in a fixed order: a pending rebuild first, then the glide step, then the button
	/// re-enable countdown.
	/// </summary>
	protected virtual void Update() 
	{
		if (_dirty) 
		{
			_dirty = false;
			UpdateElements();
		}

		if (Mathf.Abs(velocity) > 0.0f) 
		{
			velocity *= Mathf.Pow(friction, Time.deltaTime);

			// While dragging, the drag handlers own the position, so velocity only decays here and
			// is not applied.
			if (!dragging)
			{
				transform.localPosition = _startPos = new Vector3(_startPos.x, _startPos.y + velocity, _startPos.z);
				constrainPosition();
			}
			
			// Snapping to zero below 0.01 makes the outer check false, so an idle grid does no
			// glide work.
			if (Mathf.Abs(velocity) <= 0.01f)
				velocity = 0.0f;
		}


		if( buttonReenableTime > 0 && !dragging )
		{
			buttonReenableTime -= Time.deltaTime;
			if( buttonReenableTime <= 0 )
			{
				setButtonsEnabled(true);
			}
		}
	}


	/// <summary>
	/// Calling Update directly makes the rebuild happen in this same frame; it also advances the
	/// glide and the countdown by one step.
	/// </summary>
	public void ForceUpdate() 
	{
		_dirty = true;
		Update();
	}


	/// <summary>
	/// Grows the pool until index i exists; a new row starts inactive at local y = -cellHeight*i
	/// and z -2, so i 3 with cellHeight 100 gives y -300.
	/// </summary>
	protected GridElement getGridElement(int i) 
	{
		while (i >= _elements.Count) 
		{
			GridElement element = Instantiate(gridElement) as GridElement;
			element.transform.parent = transform;
			element.transform.localPosition = Tyrant.Utils.ScreenUtil.ToWholeVector( new Vector3(0, -cellHeight * i, -2f));
			element.transform.localScale = Vector3.one;
			element.gameObject.SetActive(false);
			_elements.Add(element);
		}

		return _elements[i];
	}


	/// <summary>
	/// Keeps the caller's list itself, so later changes to that list appear at the next rebuild.
	/// </summary>
	public void RefreshData(List<DataObject> data) 
	{
		_dataSource = data;
		_dirty = true;
	}


	public void AddData(DataObject data) 
	{
		_dataSource.Add(data);
		_dirty = true;
	}


	/// <summary>
	/// Appends to the current data instead of replacing it; passing null clears the grid instead.
	/// </summary>
	public void SetData(List<DataObject> dataList) 
	{
		
		if (dataList == null)
		{
			EmptyData();
			return;
		}
		
		foreach( DataObject data in dataList )
		{
			_dataSource.Add(data);
		}
		_dirty = true;
	}


    public List<GridElement> getElements()
    {
        return this._elements;
    }


	public void EmptyData()
	{
		// Uses a new list, so a list passed earlier to RefreshData is not cleared.
		_dataSource = new List<DataObject>();
		_dirty = true;
	}


	protected virtual void UpdateElements() 
	{
		EnsureLoaded();

		int i = 0;

		foreach (DataObject d in _dataSource) 
		{
			GridElement element = getGridElement(i);
			element.gameObject.SetActive(true);
			// Reads _dataSource[i], which is the same item as d because i counts the loop.
			element.UpdateElement(i, _dataSource[i]);
			i++;
		}

		// Leftover rows are hidden rather than destroyed, so a later, longer data list reuses
		// them.
		for (; i < _elements.Count; i++) 
		{
			GridElement element = _elements[i];
			element.gameObject.SetActive(false);
		}
	}
	
	
	/// <summary>
	/// Returns true for any position, so the check in the drag-begin handler never blocks a drag.
	/// </summary>
	protected bool isTop( Vector2 pos )
	{
		return true;

	}
	
	
	protected void FingerGestures_OnFingerDragBegin( int fingerIndex, Vector2 fingerPos, Vector2 startPos ) 
	{
		if( !isTop(fingerPos) ) return;
		if(locked) return;

		Vector3 worldPos = Tyrant.Utils.ScreenUtil.ToWorldPos(fingerPos);

		// Zeroing velocity stops a running glide as soon as a new drag begins.
		velocity = 0;

		_startFinger = worldPos;
		_startPos = transform.localPosition;
		dragging = true;
	}


	protected void FingerGestures_OnFingerDragMove( int fingerIndex, Vector2 fingerPos, Vector2 delta ) 
	{
		if( !dragging ) return;
		// Buttons go off at the first movement, so a tap without movement can still hit them.
		setButtonsEnabled(false);

		if( isPointInGrid(fingerPos) )
		{
			Vector3 worldPos = Tyrant.Utils.ScreenUtil.ToWorldPos(fingerPos);

			velocity = delta.y;

			_offset = worldPos.y - _startFinger.y;
			transform.localPosition = Tyrant.Utils.ScreenUtil.ToWholeVector( new Vector3(_startPos.x, _startPos.y + _offset, _startPos.z) );
		}
		else
		{
			_offset = 0;
			velocity = 0;
			transform.localPosition = Tyrant.Utils.ScreenUtil.ToWholeVector( new Vector3(_startPos.x, _startPos.y, _startPos.z) );
		}
		constrainPosition();
	}
	

	protected void FingerGestures_OnFingerDragEnd( int fingerIndex, Vector2 fingerPos ) 
	{
		if( !dragging ) return;

		_startPos = transform.localPosition;
		dragging = false;
		// Because the countdown runs while not dragging, the buttons come back 0.1 seconds after
		// release, even if the grid is still gliding.
		buttonReenableTime = 0.1f;
	}


	/// <summary>
	/// Sets y directly, with no clamping and no glide reset.
	/// </summary>
	public void setToPoint( int p )
	{
		transform.localPosition = new Vector3( transform.localPosition.x, p, transform.localPosition.z );
	}


	/// <summary>
	/// iTween calls the named methods by message on this object: onUpdateSlide on each tween step
	/// and onCompleteSlide at the end.
	/// </summary>
	public void slideToPoint( int p, float duration )
	{

		Hashtable args = new Hashtable();
		args.Add("position", new Vector3( transform.localPosition.x, p, transform.localPosition.z ) );
		args.Add("time", duration);
		args.Add("islocal",true);
		args.Add("onupdate","onUpdateSlide");
		args.Add("oncomplete","onCompleteSlide");

		iTween.MoveTo(this.gameObject, args);
		// Blocks new drags until the tween finishes; a glide already in progress is not stopped
		// here.
		locked = true;
		setButtonsEnabled(false);
	}


	private void onUpdateSlide()
	{
		// Clamping on every step holds the grid at the edge when the target point lies outside the
		// scroll range.
		constrainPosition();
	}

	private void onCompleteSlide() {
		locked = false;
		setButtonsEnabled(true);
		constrainPosition();
	}

	protected void setButtonsEnabled(bool enabled)
	{
		// Returning early on no change avoids searching all children on every drag move.
		if( buttonsEnabled == enabled ) return;

		buttonsEnabled = enabled;
		// GetComponentsInChildren skips inactive objects by default, so buttons on hidden rows
		// keep their current state.
		SwipeButton[] buttons = this.gameObject.GetComponentsInChildren<SwipeButton>();
		foreach( SwipeButton button in buttons )
		{
			button.setButtonEnabled( enabled );
		}
	}


	private void OnMoveComplete()
	{
		setButtonsEnabled(true);
		constrainPosition();

	}


	private void constrainPosition() {
		// The upper bound is items*cellHeight - maxScroll, floored at 0: 12 items at 100 with
		// maxScroll 500 give 0..700, and 3 items give 0..0, so a short list cannot scroll.
		float newY = Mathf.Clamp( this.transform.localPosition.y, 0, Mathf.Max(0 , this._dataSource.Count * cellHeight - maxScroll));
		this.transform.localPosition = new Vector3( this.transform.localPosition.x, newY, this.transform.localPosition.z );
	}




	protected bool isPointInGrid( Vector2 fingerPos)
	{
		if( colliderFrame == null )
		{
			return true;
		}

		if( Tyrant.Utils.ScreenUtil.IsOverContainer(colliderFrame.gameObject, fingerPos ))
		{
			return true;
		}

		return false;
	}

	protected void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos ) 
	{
		// Any tap stops a glide, including a tap that does not land on an element.
		velocity = 0;

		SwipeElement elem = PickElement(fingerPos);
		if (elem != null) {
			// Only enabled elements under this grid react, so taps on another grid's rows are
			// ignored here.
			if (elem.buttonEnabled && elem.transform.IsChildOf (this.transform)) {
				elem.OnTapped();
			}
		}
	}

	/// <summary>
	/// From all colliders under the ray, picks the one whose transform has the lowest world z;
	/// bestZ starts at zero, so only hits with z below 0 can win.
	/// </summary>
	private SwipeElement PickElement(Vector2 screenPos) {
		var ray = Camera.main.ScreenPointToRay(screenPos);
		var hits = Physics.RaycastAll(ray, float.PositiveInfinity);

		int count = 0;
		SwipeElement closest = null;
		var bestZ = Vector3.zero;
		while (count < hits.Length) {
			var hit = hits[count];
			var collider = hit.collider;
			var pos = collider.transform.position;
			if (pos.z < bestZ.z) {
				// Returns null if the front-most collider has no SwipeElement, even when one
				// farther back has it.
				closest = collider.GetComponent<SwipeElement>();
				bestZ = pos;
			}

			++count;
		}

		return closest;
	}
}
