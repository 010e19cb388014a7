/*
 * Drives a battle camera through time-based effects: a decaying random shake run from Update, and
 * iTween value tweens for look-at turns, zoom and global time scale. Each effect has its own busy
 * flag, so a new request of the same kind is ignored until the running one ends. The tweens report
 * back by method name: iTween calls the named update method with each interpolated value, and the
 * named complete method clears the flag. Viewport, orthographic size and zoom changes are written
 * to _camera and to every camera below it, so layered cameras stay aligned.
 */
using UnityEngine;
using System.Collections;

public class BattleCamera : MonoBehaviour
{
	private bool zooming;
	[SerializeField]
	private Camera _camera;

	/// <summary>
	/// Hides the inherited camera property; the true flag turns any use into a compile error, so
	/// callers must go through rect, orthographicSize and the zoom methods, which also update child
	/// cameras.
	/// </summary>
	[System.ObsoleteAttribute("Direct access to camera is forbidden. Use SetXXX() methods instead", true)]
	public new Camera camera { get; set; }

	/// <summary>
	/// Assigning writes _camera and every Camera below it; GetComponentsInChildren also returns
	/// _camera itself, so it is set twice with the same value. Reading returns only _camera's rect.
	/// </summary>
	public Rect rect
	{
		set
		{
			_camera.rect = value;

			Camera[] cameras = _camera.GetComponentsInChildren<Camera>();
			foreach (Camera cam in cameras)
				cam.rect = value;
		}
		get { return _camera.rect; }
	}

	/// <summary>
	/// Same propagation as rect, so child cameras keep the same orthographic scale as _camera.
	/// </summary>
	public float orthographicSize
	{
		set
		{
			_camera.orthographicSize = value;

			Camera[] cameras = _camera.GetComponentsInChildren<Camera>();
			foreach (Camera cam in cameras)
				cam.orthographicSize = value;
		}
		get { return _camera.orthographicSize; }
	}

	public float pixelWidth
	{
		get { return _camera.pixelWidth; }
	}
	public float pixelHeight
	{
		get { return _camera.pixelHeight; }
	}

	public Vector3 ScreenToWorldPoint(Vector3 point)
	{
		return _camera.ScreenToWorldPoint(point);
	}

	private bool shaking;

	/// <summary>
	/// Ignored while a shake is running. shakeTotal is the per-second decay that Update subtracts,
	/// bringing amount to zero after duration seconds.
	/// </summary>
	public void shake(float amount, float duration)
	{
		if (shaking)
			return;

		shaking = true;
		shakeAmount = amount;
		this.duration = duration;
		shakeTotal = shakeAmount / duration;
		startPos = transform.position;
	}
	private bool isTargeting;
	private bool isTimewarp;
	private float turnSpeed = 1.0f;
	private float shakeAmount;
	private float shakeTotal;
	private float duration;

	private Vector3 startPos;
	private Vector3 target;

	private void Update()
	{
		if (shaking)
		{
			// Only local x and y jitter, each within ±shakeAmount; z is held at 0.
			transform.localPosition = new Vector3(UnityEngine.Random.Range(-shakeAmount, shakeAmount), UnityEngine.Random.Range(-shakeAmount, shakeAmount), 0);
			// Decays by shakeTotal per second, so the shake lasts duration seconds in total;
			// e.g. amount 25, duration 2 gives 12.5/s from 25, ending after 2s.
			shakeAmount -= (shakeTotal * UnityEngine.Time.deltaTime);

			if (shakeAmount <= 0)
				shaking = false;
		}
	}


	/// <summary>
	/// Only one look-at runs at a time, and finishedlookat clears the flag when the tween
	/// completes. The target position is read once here, so a transform that moves afterwards is
	/// not followed.
	/// </summary>
	public void lookat(Transform trans, float duration)
	{
		if (isTargeting)
			return;

		isTargeting = true;
		// The current look point is one unit ahead of the camera along its forward axis. The tween
		// starts from this point.
		Vector3 startLookat = _camera.transform.forward + _camera.transform.position;
		target = trans.position;

		Vector3 lerpedLookat = Vector3.Lerp(startLookat, target, Time.deltaTime * turnSpeed);
		_camera.transform.LookAt(lerpedLookat, Vector3.up);
		// iTween finds the onupdate and oncomplete methods on gameObject by name. If updatelookat
		// or finishedlookat is renamed, the turn stops working and isTargeting stays true.
		Hashtable param = new Hashtable();
		param.Add("time", duration);
		param.Add("from", startLookat);
		param.Add("to", target);
		param.Add("onupdate", "updatelookat");
		param.Add("onupdatetarget", gameObject);
		param.Add("oncomplete", "finishedlookat");
		param.Add("oncompletetarget", gameObject);

		iTween.ValueTo(gameObject, param);
	}

	private void updatelookat(Vector3 look)
	{
		_camera.transform.LookAt(look);
	}

	private void finishedlookat()
	{
		isTargeting = false;
	}

	/// <summary>
	/// When isPerspective is true the tween runs fieldOfView from its current value to amount;
	/// otherwise it runs orthographicSize. Calls made while a zoom is running are dropped until
	/// finishZoom.
	/// </summary>
	public void zoom(float amount, float duration, bool isPerspective = false)
	{
		if (zooming)
			return;

		zooming = true;

		Hashtable param = new Hashtable();
		param.Add("time", duration);

		if (isPerspective)
		{
			param.Add("from", _camera.fieldOfView);
			param.Add("onupdate", "updateZoomPerp");
		}
		else
		{
			param.Add("from", _camera.orthographicSize);
			param.Add("onupdate", "updateZoomOrtho");
		}

		param.Add("to", amount);
		param.Add("onupdatetarget", gameObject);
		param.Add("oncomplete", "finishZoom");
		param.Add("oncompletetarget", gameObject);

		iTween.ValueTo(gameObject, param);
	}

	/// <summary>
	/// Called by the tween on each step. It also sets every child camera so they all zoom together.
	/// </summary>
	public void updateZoomPerp(float val)
	{
		_camera.fieldOfView = val;
		
		Camera[] cameras = _camera.GetComponentsInChildren<Camera>();
		foreach (Camera cam in cameras)
			cam.fieldOfView = val;
	}

	public void updateZoomOrtho(float val)
	{
		_camera.orthographicSize = val;
		
		Camera[] cameras = _camera.GetComponentsInChildren<Camera>();
		foreach (Camera cam in cameras)
			cam.orthographicSize = val;
	}

	public void finishZoom()
	{
		zooming = false;
	}

	/// <summary>
	/// Tweens Time.timeScale toward amount. ignoretimescale makes the tween advance in real time;
	/// otherwise lowering timeScale would also slow the tween that is lowering it.
	/// </summary>
	public void timewarp(float amount, float duration)
	{
		if (isTimewarp)
			return;

		isTimewarp = true;

		Hashtable param = new Hashtable();
		param.Add("time", duration);
		param.Add("from", UnityEngine.Time.timeScale);
		param.Add("to", amount);
		param.Add("onupdate", "updateTimewarp");
		param.Add("ignoretimescale", true);
		param.Add("onupdatetarget", gameObject);
		param.Add("oncomplete", "finishTimewarp");
		param.Add("oncompletetarget", gameObject);

		iTween.ValueTo(gameObject, param);
	}

	public void updateTimewarp(float val)
	{
		UnityEngine.Time.timeScale = val;
	}

	public void finishTimewarp()
	{
		isTimewarp = false;
	}
}
