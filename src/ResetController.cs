/*
 * Restarts the manager system: Start forces a shutdown, the shutdown message triggers a fresh
 * startup, and when the managers report ready it chooses the next screen.
 */
using UnityEngine;
using DorvaDex;
using Tyrant;

[AddComponentMenu("Tyrant/Reset/Reset Controller")]
public class ResetController : MonoBehaviour
{
	private void Awake()
	{
		Debug.Log ("reset controller awake");
		// Listeners are added in Awake so they exist before Start triggers the shutdown.
		Messenger.AddListener("MANAGERS_BECAME_READY", OnManagersBecameReady);
		Messenger.AddListener("MANAGERS_SHUTDOWN", OnManagersShutdown);
	}
	
	private void Start()
	{
		DorvaDex.AbstractManagers.ForceShutdown();
	}
	
	private void OnDestroy()
	{
		Messenger.RemoveListener("MANAGERS_BECAME_READY", OnManagersBecameReady);
		Messenger.RemoveListener("MANAGERS_SHUTDOWN", OnManagersShutdown);
	}
	
	private void OnManagersShutdown()
	{
		DorvaDex.AbstractManagers.ForceStartup();
	}
	
	private void OnManagersBecameReady()
	{
		if (Managers.App.FORCE_TRANSITION)
		{
			Managers.ScreenMgr.NavigateTo(TScreen.Transition);
		}
		else if (Managers.Initialization.LastResponse.battleToResume && Managers.Tutorial.Disabled)
		{
			Managers.Combat.ResumeCombat();
		}
		else
		{
			Managers.ScreenMgr.NavigateTo(TScreen.Base);
		}
	}
}
