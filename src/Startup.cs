/*
 * Boot component that waits for the MANAGERS_BECAME_READY message. It then keeps the managers
 * object alive across scene loads and sends the player to the first screen. After that it starts
 * the Play Games sign-in or, when AppInfo.IsAmazonBuild is set, the AGSClient service. The
 * listener is added in Awake and removed in OnDestroy.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Bootloader/Startup")]
public class Startup : MonoBehaviour
{
	public Managers GlobalManagers;

	private void Awake()
	{
		Messenger.AddListener("MANAGERS_BECAME_READY", new Callback(OnManagersBecameReady));
	}

	private void Start()
	{
	}

	private void OnDestroy()
	{
		Messenger.RemoveListener("MANAGERS_BECAME_READY", new Callback(OnManagersBecameReady));
	}

	private void OnManagersBecameReady()
	{
		DontDestroyOnLoad(GlobalManagers.gameObject);

		// The combat-debug and forced-transition paths return early, so they skip the sign-in and
		// service setup below.
		if (CheatUtil.CombatDebugEnabled)
		{
			Managers.ScreenMgr.NavigateTo(TScreen.Combat, false, "regular");
			return;
		}
		else
		{
			if (Managers.App.FORCE_TRANSITION)
			{
				Managers.ScreenMgr.NavigateTo(TScreen.Transition, false, string.Empty);
				return;
			}
			else
			{				
				// A pending battle resumes only when tutorials are disabled. A player with no
				// progress in campaign 1 starts the current campaign's mission, and every other
				// player goes to the base screen.
				if (Managers.Initialization.LastResponse.battleToResume && Managers.Tutorial.Disabled)
				{
					Managers.Combat.ResumeCombat();
				}
				else if (Managers.Mission.getCampaignProgress(1) <= 0)
				{
					Managers.Combat.StartMission(Managers.Mission.getCampaign(Managers.Mission.getCurrentCampaign()).Location);
				}
				else
				{
					Managers.ScreenMgr.NavigateTo(TScreen.Base, false, string.Empty);
				}
			}
		}

		// GPGStartup is 0 before any attempt, 1 once an attempt has started and 2 after a success.
		// A stored 1 blocks further automatic sign-in, while 0 or 2 allows one attempt per startup
		// outside the tutorial.
		int startState = PlayerPrefs.GetInt("GPGStartup", 0);
		GooglePlayGames.PlayGamesPlatform.Activate();
		if (!Managers.Tutorial.InTutorial && startState != 1)
		{
			
			if (!AppInfo.IsAmazonBuild) {
				Debug.Log("GPG ATTEMPTING TO LOGIN");
				PlayerPrefs.SetInt("GPGStartup", 1);
				Social.localUser.Authenticate(OnAuthCB);
			}
		}

		if (AppInfo.IsAmazonBuild)
		{
			// The object that hosts GameCircleManager is marked to survive scene loads, like the
			// managers object.
			GameObject managerObj = new GameObject("AmazonGameCircleManager");
			GameObject.DontDestroyOnLoad(managerObj);
			managerObj.AddComponent<GameCircleManager>();
			
			
			bool ready = AGSClient.IsServiceReady();
			AGSClient.ServiceReadyEvent += () => Debug.Log("Amazon service is ready");
			AGSClient.ServiceNotReadyEvent += errorMsg => Debug.Log("Amazon service is not ready: " + errorMsg);
			bool isSandboxMode = true;
			bool enableAchievements = true;
			bool enableLeaderboards = false;
			AGSClient.Init(isSandboxMode, enableAchievements, enableLeaderboards);
		}
	}

	/// <summary>
	/// Only a successful sign-in changes the stored state, setting it to 2. A failure leaves the 1
	/// that was written before the attempt.
	/// </summary>
	void OnAuthCB(bool result)
	{
		Debug.Log("GPG Got Login Response: " + result + " - ID " + Social.localUser.id);
		if(result)
			PlayerPrefs.SetInt("GPGStartup", 2);
	}
}
