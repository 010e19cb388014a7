/*
 * Lets a single content Renderer be dragged vertically, using the same drag, glide and friction
 * behaviour as SlideGrid but with no data, buttons or tween lock. The scroll range comes from the
 * content's rendered height minus maxScroll. With flipY set, that range is mirrored below zero, so
 * the panel scrolls downward instead.
 */
using UnityEngine;


public class SlidePanel : MonoBehaviour
{
	private const int _swipeDist = 50;
	public bool isVertical = true;
	public float friction = 0.8f;
	public float maxScroll = 500.0f;
	/// <summary>
	/// With content 800 high and maxScroll 500, the range is -300..0 when set and 0..300 when not.
	/// </summary>
	public bool flipY = false;
	public Collider colliderFrame;
	/// <summary>
	/// Its bounds set the scroll range, so it must be assigned before any drag or glide calls
	/// constrainPosition.
	/// </summary>
	public Renderer content;


	private float _offset;
	private float velocity;
	private Vector3 _startPos;
	private Vector2 _startFinger;
	private bool dragging;


	protected virtual void OnEnable() 
	{
		FingerGestures.OnFingerDragBegin += FingerGestures_OnFingerDragBegin;
		FingerGestures.OnFingerDragMove += FingerGestures_OnFingerDragMove;
		FingerGestures.OnFingerDragEnd += FingerGestures_OnFingerDragEnd;
	}
	

	protected virtual void OnDisable() 
	{
		FingerGestures.OnFingerDragBegin -= FingerGestures_OnFingerDragBegin;
		FingerGestures.OnFingerDragMove -= FingerGestures_OnFingerDragMove;
		FingerGestures.OnFingerDragEnd -= FingerGestures_OnFingerDragEnd;
	}


	protected virtual void Update() 
	{

		if (Mathf.Abs(velocity) > 0.0f) 
		{
			// Multiplies by friction^deltaTime, so the decay per second does not depend on frame
			// rate.
			velocity *= Mathf.Pow(friction, Time.deltaTime);

			if (!dragging)
			{
				// Advances _startPos together with the transform, so each glide step builds on the
				// last.
				transform.localPosition = _startPos = new Vector3(_startPos.x, _startPos.y + velocity, _startPos.z);
				constrainPosition();
			}
			
			if (Mathf.Abs(velocity) <= 0.01f)
				velocity = 0.0f;
		}
	}


	protected bool isTop( Vector2 pos )
	{
		return true;
	}
	
	
	protected void FingerGestures_OnFingerDragBegin( int fingerIndex, Vector2 fingerPos, Vector2 startPos ) 
	{
		if( !isTop(fingerPos) ) return;

		Vector3 worldPos = Tyrant.Utils.ScreenUtil.ToWorldPos(fingerPos);

		velocity = 0;

		_startFinger = worldPos;
		_startPos = transform.localPosition;
		dragging = true;
	}


	protected void FingerGestures_OnFingerDragMove( int fingerIndex, Vector2 fingerPos, Vector2 delta ) 
	{
		if( !dragging ) return;
		
		if( isPointInGrid(fingerPos) )
		{
			Vector3 worldPos = Tyrant.Utils.ScreenUtil.ToWorldPos(fingerPos);
			
			velocity = delta.y;
			
			_offset = worldPos.y - _startFinger.y;
			transform.localPosition = Tyrant.Utils.ScreenUtil.ToWholeVector( new Vector3(_startPos.x, _startPos.y + _offset, _startPos.z) );
		}
		else
		{
			// Leaving the frame returns the panel to its drag-start position and stops the glide.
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
	}


	private void OnMoveComplete()
	{
		constrainPosition();

	}

	private void constrainPosition()
	{
		float newY;
		if (flipY) 
		{
			// Min(0, ...) keeps the lower bound at or below 0, so content shorter than maxScroll
			// gives a range of 0..0.
			newY = Mathf.Clamp(this.transform.localPosition.y, Mathf.Min(0,maxScroll - content.bounds.size.y), 0.0f );
		}
		else
		{
			newY = Mathf.Clamp(this.transform.localPosition.y, 0, Mathf.Max(0, content.bounds.size.y - maxScroll) );
		}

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
}
