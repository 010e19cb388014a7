/*
 * Lets the player drag unit thumbnails onto DragTargets using FingerGestures events. Drag begin
 * picks the thumbnail under the finger. It keeps the thumbnail only if it has a positive unit
 * index, is enabled, allows dragging, and no popup is open during combat. Drag move makes the
 * thumbnail follow the finger and tells targets whether they are hovered. Drag end hands the
 * thumbnail to the target under the finger and snaps it back. A non-null dragElement marks a drag
 * in progress, and further begin events are ignored until it clears.
 */
using UnityEngine;
using Tyrant.Utils;

public class UnitDragController : MonoBehaviour
{
	public Camera camera;
	public GameObject dragTargetObject;
	
	protected UnitInfoThumbnail dragElement;
	protected Vector3 _startDragPos;
	protected Vector3 _startDragPosLocal;
	protected int _dragFingerIndex;
	protected DragTarget startingDragTarget;
	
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
	
	protected void FingerGestures_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
	{
		if ( dragElement != null ) {
			return;
		}
		
		dragElement = ScreenUtil.PickComponent<UnitInfoThumbnail>(fingerPos);
		
		if ( dragElement == null ) {
			return;
		}
		
		if ( dragElement.getUnitIndex() <= 0 ) {
			dragElement = null;
			return;
		}
		
		if(!dragElement.enabled)
		{
			dragElement = null;
			return;
		}
		
		if(!dragElement.isDragAllowed())
		{
			dragElement = null;
			return;
		}

        if (Managers.ScreenMgr.CurrentScreen == TScreen.Combat && DorvaDex.AbstractManagers.Popup.IsPopupOpen())
        {
            dragElement = null;
            return;
        }
		
		dragElement.onStartDrag();
		if ( dragTargetObject != null ) {
			dragTargetObject.gameObject.SetActive(true);
		}
		
		// Remembers the target under the finger at the start, so hovering over the thumbnail's own
		// origin keeps it in place.
		startingDragTarget = ScreenUtil.PickComponent<DragTarget>(fingerPos);
		
		_startDragPos = dragElement.transform.position;
		_startDragPosLocal = dragElement.transform.localPosition;
		_dragFingerIndex = fingerIndex;
		
		Messenger<UnitInfoThumbnail>.Broadcast("UNIT_DRAG_STARTED", dragElement);
	}
	
	protected void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		if ( dragElement == null ) {
			return;
		}
		
		DragTarget collidingTarget = ScreenUtil.PickComponent<DragTarget>(fingerPos);
		// Over its starting target, the thumbnail stays at its original position instead of
		// following the finger.
		if(collidingTarget != null && collidingTarget == startingDragTarget)
		{
			dragElement.transform.position = _startDragPos;
			dragElement.transform.localPosition = _startDragPosLocal;
			return;
		}

		Vector3 draggedPosition = ScreenUtil.ToWorldPos(fingerPos);
		dragElement.transform.position = ScreenUtil.ToWholeVector(new Vector3(draggedPosition.x, draggedPosition.y, _startDragPos.z - 800));
		// Hovering a target calls startDrag on it. Off every target, the frame slot is shown and
		// each DragTarget in the scene is told to deactivate.
		DragTarget collidingObject = ScreenUtil.PickComponent<DragTarget>(fingerPos, camera);
		if (collidingObject) {
			collidingObject.startDrag(dragElement);
		}
		else {
			dragElement.FrameSlot.SetActive(true);
			DragTarget[] dragTargets = FindObjectsOfType(typeof(DragTarget)) as DragTarget[];
			foreach ( DragTarget target in dragTargets ) {
				target.deactivate(dragElement);
			}
		}
	}
	
	protected void FingerGestures_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
	{
		// Only the finger that began the drag can end it.
		if ( dragElement == null || fingerIndex != _dragFingerIndex ) {
			return;
		}
		DragTarget collidingObject = ScreenUtil.PickComponent<DragTarget>(fingerPos, camera);
		
		// Dropping on a target calls activate on it. In every case the thumbnail then returns to
		// its starting local position, and dragElement is cleared so a new drag can begin.
		if ( collidingObject) {
			collidingObject.activate(dragElement);
		}
		
		if ( dragTargetObject != null ) {
			dragTargetObject.gameObject.SetActive(false);
		}
		dragElement.FrameSlot.SetActive(true);
		_dragFingerIndex = -1;
		
		dragElement.onStopDrag();
		dragElement.transform.localPosition = _startDragPosLocal;
		dragElement = null;
	}
}
