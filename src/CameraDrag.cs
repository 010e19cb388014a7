/*
 * Lets the player drag an object with the mouse, within a bounded offset from where it started. It
 * snaps back to local zero once the drag has stopped moving it for snapDelay seconds. xChange and
 * yChange track the total offset so each frame's step can be clamped, and onCompleteSnap resets
 * them when the snap tween ends.
 */
using UnityEngine;
using System.Collections;

public class CameraDrag : MonoBehaviour
{
	public float dragSpeed = 2;
	public int maxX = 200;
	public int maxY = 100;

	private Vector3 dragOrigin;
	private bool hasMoved;

	public float snapDelay = 4f;
	public float snapTime = 1f;

	private float xChange;
	private float yChange;
	private float snapTimeLeft;

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			// Each press restarts the snap countdown.
			dragOrigin = Input.mousePosition;
			hasMoved = true;
			snapTimeLeft = snapDelay;
			return;
		}
		
		if (!Input.GetMouseButton(0)) return;

		Vector3 pos = Camera.main.ScreenToViewportPoint(Input.mousePosition - dragOrigin);
		
		float x = pos.x*dragSpeed;
		float y = pos.y*dragSpeed;

		// Clamps the step so the total stays within ±maxX. For example, with maxX 200 and xChange
		// 199, a step of 3 becomes 1.
		if (xChange + x > maxX)
		{
			x = maxX-xChange;
		}
		else if (xChange + x < -maxX)
		{
			x = -(maxX+xChange);
		}

		if (yChange + y > maxY)
		{
			y = maxY-yChange;
		}
		else if (yChange + y < -maxY)
		{
			y = -(maxY+yChange);
		}
		
		// A zero step happens when the finger is still or pinned at a clamp edge. This check runs
		// only while the button is held.
		if (hasMoved && x == 0.0f && y == 0f)
		{
			if (snapTimeLeft > 0)
			{
				snapTimeLeft -= Time.deltaTime;
			}
			
			if (snapTimeLeft <= 0)
			{
				Hashtable o = new Hashtable();
				o.Add("position", Vector3.zero);
				o.Add("islocal", true);
				o.Add("time", snapTime);
				o.Add("oncompletetarget", gameObject);
				o.Add("oncomplete", "onCompleteSnap");
				iTween.MoveTo(gameObject, o);
				return;
			}
		}


		// Vertical drag maps to local z, so the object slides on its own horizontal plane.
		xChange += x;
		yChange += y;

		var move = new Vector3(x, 0, y);
		
		dragOrigin = Input.mousePosition;

		// Cancels any snap tween in progress so the drag takes over.
		iTween.Stop(gameObject);
		transform.Translate(move, Space.Self);
		hasMoved = true;
	}

	public void onCompleteSnap()
	{
		hasMoved = false;
		snapTimeLeft = 0;
		xChange = 0;
		yChange = 0;
	}
}
