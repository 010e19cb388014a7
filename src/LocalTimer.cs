/*
 * Component that calls a named method on its GameObject through SendMessage every Interval seconds
 * of game time while running. With RunOnce it removes itself after the first call.
 */
using UnityEngine;

public class LocalTimer : MonoBehaviour
{
	public float Interval = 1.0f;
	public string NotifyMethod;
	public bool RunOnce;

	private bool _isRunning = false;
	private float _lastNotify;
	
	void Start () 
	{		
	}

	void Update ()
	{
		if (!_isRunning)
			return;

		if (Time.time - _lastNotify >= Interval)
		{
			_lastNotify = Time.time;
			gameObject.SendMessage(NotifyMethod);

			if (RunOnce)
			{
				_isRunning = false;
				Destroy (this);
			}
		}
	}

	public void StartTimer()
	{
		_lastNotify = Time.time;

		_isRunning = true;
	}

	public void PauseTimer()
	{
		_isRunning = false;
	}

	public void ResumeTimer()
	{
		// Resuming keeps the old reference time, so a pause longer than Interval fires on the next
		// frame.
		_isRunning = true;
	}

	public void StopTimer()
	{
		_isRunning = false;
	}

}
