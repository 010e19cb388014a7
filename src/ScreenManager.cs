/*
 * Runs scene navigation together with the loading screen, fade-to-black overlay, popup shadow, UI
 * locking and on-screen notifications. Startup shows the loading screen, and WaitForReady waits
 * for the managers plus MinLoadingSeconds, hides it, and replays any requested screen. NavigateTo
 * refuses, queues or accepts a request, then fades to black, chooses music and a scene, and starts
 * LoadScreen. LoadScreen waits for the fade, loads the level, fades back in, binds anchors and
 * finishes in LoadScreenComplete, which commits the current screen. The flags isFading, _isLoading
 * and _isScreenLoading are the shared gates that hold each step back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

[AddComponentMenu("Tyrant/Managers/Screen Manager")]
public partial class ScreenManager : GameManager {
	//variables
	public float LoadingFadeTime = 2f;
	/// <summary>
	/// True while an iTween fade runs. LoadScreen waits on it before and after loading the level.
	/// </summary>
	private bool isFading = false;
	/// <summary>
	/// Extra delay, in seconds, after the managers are ready before the loading screen hides.
	/// </summary>
	public float MinLoadingSeconds = 2f;
	public float ScreenWidth {get; set;}
	public float ScreenHeight {get; set;}

	public bool AutoSnapToWholePixels = true;
	/// <summary>
	/// Seconds before the snap timer fires. OnSnapToWholePixels stops the timer, so the snap runs
	/// once per Startup.
	/// </summary>
	public float AutoSnapInterval = 3;
	public Transform LoadingBG;
	public tk2dSlicedSprite ShadowBG;
	public tk2dSlicedSprite FadeToBlackBG;
	public Popup DefaultInfoPopup;
	public DialogPopup DialogPopup;
	public TooltipPopup Tooltip;
	public ConfirmPopup ConfirmPopup;
	public SpeedUpPopup SpeedUpPopup;
	public InfopediaPopup InfopediaPopup;
	public GeneralRankingPopup RankingPopup;
	[SerializeField] public DorvaDex.PopupLoaderHook EventOverviewPopup;
	[SerializeField] private RewardsPopup rewardsPopup;
	[SerializeField] private NewUnitPopup newUnitPopup;
	[SerializeField] private NewItemPopup newItemPopup;
    public RewardsPopup RewardsPopup { get { return rewardsPopup; }}
	public NewUnitPopup NewUnitPopup { get { return newUnitPopup; }}
	public NewItemPopup NewItemPopup { get { return newItemPopup; }}
	public Dictionary<string, string> ScreenParams {get; set;}
	public Animation transition;
	public FadeChildren transitionFade;
	public float TutorialLayer = -1200;
	/// <summary>
	/// Used as the z position of each notification that Notify creates.
	/// </summary>
	public float NotificationLayer = -1250;
	public float NotificationDisplayTime = 1.0f;
	public float NotificationFadeTime = 0.5f;
	public NotificationDisplay NotifyTemplate;
	public KeyboardUtil keyboard;

    //properties
	TScreen _curScreen = TScreen.None;
	/// <summary>
	/// Target of the navigation in progress. NavigateTo sets it, LoadScreenComplete clears it, and
	/// BecameReady replays it.
	/// </summary>
	TScreen _nextScreen = TScreen.None;
	public TScreen CurrentScreen {
		get {return _curScreen;}
	}

	//private properties
	private bool _isLoading;
	/// <summary>
	/// True from the start of LoadScreen until LoadScreenComplete. NavigateTo rejects requests
	/// without recording them while it is set.
	/// </summary>
	private bool _isScreenLoading;
    /// <summary>
    /// Holds screen, force and param in that order. Close casts them back by index.
    /// </summary>
    private ArrayList _queuedNavigate;
	private Stack _popupQueue = new Stack();
	private Stack _popupModalQueue = new Stack();
	private LocalTimer _timerSnapper;
	private tk2dCamera _cam;
	public tk2dCamera ActiveCamera { get {return _cam;} }
	void Awake() {
		_cam = FindObjectOfType(typeof(tk2dCamera)) as tk2dCamera;
		ScreenWidth = _cam.ScaledResolution.x;
		ScreenHeight = _cam.ScaledResolution.y;
	}

	private bool _uiLocked = false;
	/// <summary>
	/// Components disabled by LockUI, kept so UnlockUI can re-enable exactly those.
	/// </summary>
	private List<tk2dButton> lockedButtons;
	private List<SwipeElement> lockedSwipeButtons;
	private List<UnitInfoThumbnail> lockedThumbnails;

	public bool IsUILocked {
		get { return _uiLocked; }
	}


	//methods
	public override void Startup() {
		// These lists must exist before Shutdown, because Shutdown calls UnlockUI.
		lockedButtons = new List<tk2dButton>();
		lockedSwipeButtons = new List<SwipeElement>();
		lockedThumbnails = new List<UnitInfoThumbnail>();
		Messenger.AddListener("NEW_REPORTS_AVAILABLE", OnReportsAvailable);

		if (AutoSnapToWholePixels) { //auto-snap of background bottom/right
			_timerSnapper = gameObject.AddComponent<LocalTimer>();
			_timerSnapper.Interval = AutoSnapInterval;
			_timerSnapper.NotifyMethod = "OnSnapToWholePixels";
			_timerSnapper.StartTimer();
		}

		// showLoading sets _isLoading, so navigation is held back until BecameReady.
		showLoading();

		StartCoroutine(WaitForReady());

		_status = TManagerStatus.Started;


		keyboard = new KeyboardUtil();

		DorvaDex.AbstractManagers.Popup.BasePopupDepth = -600;
		DorvaDex.AbstractManagers.Popup.SetCameraBounds(ActiveCamera.NativeScreenExtents);
		DorvaDex.AbstractManagers.Popup.SetPopupShadow(ShadowBG.gameObject);
	}

	void Update() {
		if (this.keyboard != null) this.keyboard.Update();
	}

	public override void Shutdown() {
		Messenger.RemoveListener("NEW_REPORTS_AVAILABLE", OnReportsAvailable);

		// Clears every gate so that a later Startup begins from a known state. hideFadeToBlack
		// starts a fade from opaque to clear.
		_isLoading = false;
		_isScreenLoading = false;
		isFading = false;
		_curScreen = TScreen.None;
		_nextScreen = TScreen.None;
		hideFadeToBlack();
		hideLoading();
		UnlockUI();

		_status = TManagerStatus.Shutdown;
	}

	void OnReportsAvailable() {
	}

	IEnumerator WaitForReady() {
		// yield return 0 waits one frame per check.
		while(!DorvaDex.AbstractManagers.IsReady)
			yield return 0;

		yield return new WaitForSeconds(MinLoadingSeconds);
		BecameReady();
	}

	void BecameReady() {
		hideLoading();

		// NavigateTo records _nextScreen before its _isLoading check. For example, NavigateTo(Map)
		// during the loading screen returns false but is replayed here.
		if (_nextScreen != TScreen.None) {
			NavigateTo(_nextScreen);
		}
	}
	void OnSnapToWholePixels() {
		_timerSnapper.StopTimer();
		SnapToWholePixels();
	}

	/// <summary>
	/// Returns true only when a fade and load were started. The checks run in order: screen load in
	/// progress, completed achievement (queued), loading or not ready, then same screen without
	/// force.
	/// </summary>
	public bool NavigateTo(TScreen screen, bool force = false, string param = "") {
		Debug.Log("current level: " + Application.loadedLevelName + ", loading level: " + screen.ToString());

		if (_isScreenLoading) {
			Debug.Log("waiting for screen load...");
			return false;
		}

		_nextScreen = screen;
		_queuedNavigate = null;

		//don't let the player navigate if there's an achievement
        if (Managers.Achievement.HasCompleted) {
            // The request is saved and replayed by Close once no popups are stacked.
            Managers.Achievement.BroadcastCompleted();
			_queuedNavigate = new ArrayList();
				_queuedNavigate.Add(screen);
				_queuedNavigate.Add(force);
				_queuedNavigate.Add(param);
			return false;
		}

		if (_isLoading || !DorvaDex.AbstractManagers.IsReady) {
			Debug.Log("waiting for screen load...");
			return false;
		}

		// Asking for the current screen is ignored unless force is true.
		if (!force && _curScreen == screen) {
			return false;
		}
		Messenger.Broadcast("SCREEN_NAVIGATING_AWAY");
		DorvaDex.AbstractManagers.Popup.CloseAllPopups();
		showFadeToBlack();
		ScreenParams = new Dictionary<string, string>();

		// EditDeck loads HomeScreen with edit=1, and Fusion loads UpgradeScreen with fusion=param.
		// A param of "boss" picks boss music for Combat and Battle. A value with no case still
		// fades to black and returns true but loads no scene.
		switch (_nextScreen) {
			case TScreen.Home:
				ShowNav();
				Managers.Audio.PlayDefaultMusic();
				StartCoroutine(LoadScreen("HomeScreen"));
				break;
			case TScreen.Base:
				ShowNav();
				Managers.Audio.PlayDefaultMusic();
				StartCoroutine(LoadScreen("BaseScreen"));
				break;
			case TScreen.Map:
				ShowNav();
				StartCoroutine(LoadScreen("MapScreen"));
				break;
			case TScreen.Combat:
				// The combat map bundle is loaded before the scene.
				DorvaDex.AbstractManagers.AssetBundles.loadBundle(Managers.Combat.mapBundle);
				ShowNav();
				if (param == "boss") {
					Managers.Audio.PlayBossMusic();
				}
				else {
					Managers.Audio.PlayCombatMusic();
				}

				StartCoroutine(LoadScreen("CombatScreen"));
				break;
			case TScreen.EditDeck:
				ShowNav();
				Managers.Audio.PlayDefaultMusic();
				ScreenParams.Add("edit", "1");
				StartCoroutine(LoadScreen("HomeScreen"));
				break;
			case TScreen.Commander:
				ShowNav();
				Managers.Audio.PlayDefaultMusic();
				StartCoroutine(LoadScreen("CommanderScreen"));
				break;
			case TScreen.Mission:
				ShowNav();
				Managers.Audio.PlayDefaultMusic();
				StartCoroutine(LoadScreen("MissionScreen"));
				break;
			case TScreen.Battle:
				HideNav();
				if (param == "boss") {
					Managers.Audio.PlayBossMusic();
				}
				else {
					Managers.Audio.PlayCombatMusic();
				}
				StartCoroutine(LoadScreen("BattleScreen"));
				break;
			case TScreen.Hunting:
				ShowNav();
				Managers.Audio.PlayDefaultMusic();
				StartCoroutine(LoadScreen("HuntingScreen"));
				break;
			case TScreen.Store:
				ShowNav();
				Managers.Audio.PlayDefaultMusic();
				StartCoroutine(LoadScreen("StoreScreen"));
				break;
			case TScreen.Upgrade:
				ShowNav();
				Managers.Audio.PlayDefaultMusic();
				StartCoroutine(LoadScreen("UpgradeScreen"));
				break;
			case TScreen.Fusion:
				ShowNav();
				Managers.Audio.PlayDefaultMusic();
				ScreenParams.Add("fusion", param);
				StartCoroutine(LoadScreen("UpgradeScreen"));
				break;
			case TScreen.Guild:
				ShowNav();
				Managers.Audio.PlayDefaultMusic();
				StartCoroutine(LoadScreen("GuildScreen"));
				break;
			case TScreen.Sandbox:
				StartCoroutine(LoadScreen("SandboxScreen"));
				break;
			case TScreen.DebugScreen:
                StartCoroutine(LoadScreen("DebugScreen"));
                break;
            case TScreen.ResetScreen:
                Debug.LogError("***RESETSCREEN*** loading");
				StartCoroutine(LoadScreen("ResetScreen"));
				break;
			case TScreen.LostConnection:
				HideNav();
				StartCoroutine(LoadScreen("LostConnection"));
				break;
			case TScreen.Transition:
				Managers.Audio.PlayDefaultMusic();
				StartCoroutine(LoadScreen("TransferScreen"));
				break;
		}

		return true;
	}

	IEnumerator LoadScreen(string screenName) {
		_isScreenLoading = true;
		float startTime = Time.time;
		// Waits for the fade to opaque, so the level swap happens behind a black screen.
		while(isFading)
			yield return 0;
		while(!DorvaDex.AbstractManagers.IsReady)
			yield return 0;
		DorvaDex.AbstractManagers.Popup.Flush();
		Application.LoadLevel(screenName);
		hideFadeToBlack();
		// Anchors are bound once, after the first frame of the fade-in, when the new scene's
		// objects exist.
		bool needAnchors = true;
		while (isFading) {
			yield return 0;
			if (needAnchors) {
				bindCameraAnchors();
				needAnchors = false;
			}
		}
		LoadScreenComplete();
		Debug.Log("Loading screen " + screenName + " took " + (Time.time - startTime) + " seconds");
	}

	void LoadScreenComplete() {
		SnapToWholePixels();
		Managers.Initialization.Refresh();

		// Only these screens trigger the daily bonus check.
		if (_nextScreen == TScreen.Home || _nextScreen == TScreen.EditDeck || _nextScreen == TScreen.Mission || _nextScreen == TScreen.Hunting || _nextScreen == TScreen.Store || _nextScreen == TScreen.Upgrade || _nextScreen == TScreen.Fusion)
			Messenger.Broadcast("DAILY_BONUS_CHECK");

		UnlockUI();
		SwipeGrid.CheckForTop();
		Resources.UnloadUnusedAssets();
		// _curScreen changes only here, so CurrentScreen reports the old screen for the whole
		// load.
		_curScreen = _nextScreen;
		_nextScreen = TScreen.None;
		_isScreenLoading = false;

		Messenger.Broadcast("SCREEN_LOADED");
		DialogPopup.onScreenLoaded();
		Managers.Tutorial.SendEvent("screen", _curScreen.ToString());

		//hide previous screen
		if (transitionFade.gameObject.activeSelf)
		{
			transitionFade.fade(1, 0, 0.25f, true);
		}
	}

	void bindCameraAnchors() {
		// Points every camera anchor in the new scene at the active camera, then announces it.
		foreach (tk2dCameraAnchor a in FindObjectsOfType(typeof(tk2dCameraAnchor))) {
			a.AnchorCamera = ActiveCamera.gameObject.camera;
		}

		Messenger.Broadcast("SCREEN_ANCHORED");
	}

	void showLoading() {
		_isLoading = true;
		LoadingBG.gameObject.SetActive(true);
	}

	void hideLoading() {
		_isLoading = false;
		LoadingBG.gameObject.SetActive(false);
	}

	public void startTransition() {
		showFadeToBlack();
		transitionFade.gameObject.SetActive(true);
		transitionFade.fade(0, 1, 0.25f, false);
		transition.Play("in");
	}

	void showFadeToBlack() {
		// When already fully black, finishes at once so isFading clears and LoadScreen is not held
		// back.
		if (FadeToBlackBG.color.a == 1) {
			FadeToBlackComplete();
			return;
		}
		FadeToBlackBG.gameObject.SetActive(true);
		isFading = true;
		Hashtable data = new Hashtable();
		data.Add("from", 0);
		data.Add("to", 1);
		data.Add("time", LoadingFadeTime);
		data.Add("onupdate", "FadeToBlackCallBack");
		data.Add("oncomplete", "FadeToBlackComplete");
		iTween.ValueTo(gameObject, data);
	}

	void hideFadeToBlack() {
		// Always animates from 1 to 0, whatever the current alpha.
		FadeToBlackBG.gameObject.SetActive(true);
		isFading = true;
		Hashtable data = new Hashtable();
		data.Add("from", 1);
		data.Add("to", 0);
		data.Add("time", LoadingFadeTime);
		data.Add("onupdate", "FadeToBlackCallBack");
		data.Add("oncomplete", "FadeToBlackComplete");
		iTween.ValueTo(gameObject, data);
	}

	void FadeToBlackCallBack(float newValue) {
		FadeToBlackBG.color = new Color(0,0,0,newValue);
	}

	/// <summary>
	/// The overlay is deactivated only when fully clear. After a fade to black it stays active.
	/// </summary>
	void FadeToBlackComplete() {
		isFading = false;
		if (FadeToBlackBG.color.a == 0) {
			FadeToBlackBG.gameObject.SetActive(false);
		}
	}

	/* events */
	public void UnlockUI() {
		// Null entries are skipped, since destroyed Unity objects compare equal to null. The lists
		// are emptied afterwards.
		_uiLocked = false;
		foreach (tk2dButton go in lockedButtons) {
			if (go == null) continue;
			go.enabled = true;
		}

		foreach (SwipeElement go in lockedSwipeButtons) {
			if (go == null) continue;
			go.buttonEnabled = true;
		}

		foreach (UnitInfoThumbnail go in lockedThumbnails) {
			if (go == null) continue;
			go.enabled = true;
			go.setDragEnabled(true);
		}

		lockedButtons.Clear();
		lockedSwipeButtons.Clear();
		lockedThumbnails.Clear();
	}

	/// <summary>
	/// Every button, swipe element and thumbnail in the scene is disabled and recorded. Contains
	/// keeps repeated calls from adding duplicates.
	/// </summary>
	public void LockUI(List<GameObject> exceptions) {
		_uiLocked = true;

		foreach (tk2dButton go in FindObjectsOfType(typeof(tk2dButton)) as tk2dButton[]) {
			go.enabled = false;
			if (!lockedButtons.Contains(go))
				lockedButtons.Add(go);
		}

		foreach (SwipeElement go in FindObjectsOfType(typeof(SwipeElement)) as SwipeElement[]) {
			go.buttonEnabled = false;
			if (!lockedSwipeButtons.Contains(go))
				lockedSwipeButtons.Add(go);
		}
		
		foreach (UnitInfoThumbnail go in FindObjectsOfType(typeof(UnitInfoThumbnail)) as UnitInfoThumbnail[]) {
			go.enabled = false;
			go.setDragEnabled(false);
			if (!lockedThumbnails.Contains(go))
				lockedThumbnails.Add(go);
		}
		
		// Exceptions, including their children, are re-enabled but stay in the locked lists, so
		// UnlockUI touches them too.
		foreach (GameObject go in exceptions) {
			if (go == null) continue;
			foreach (tk2dButton comp in go.GetComponentsInChildren<tk2dButton>()) {
				comp.enabled = true;;
			}
			foreach (SwipeElement comp in go.GetComponentsInChildren<SwipeElement>()) {
				comp.buttonEnabled = true;;
			}
			foreach (UnitInfoThumbnail comp in go.GetComponentsInChildren<UnitInfoThumbnail>()) {
				comp.enabled = true;
				comp.setDragEnabled(true);
			}
		}
	}

	public void ShowNav() {
	}
	public void HideNav() {
	}

	public void ShowShadow() {
		ShadowBG.gameObject.SetActive(true);
		// Stops any running shadow tween, then fades the shadow from 0 to 0.75 over 0.2 seconds,
		// even if it was partly visible.
		if (ShadowBG.color.a <= 0.75f) {
			iTween.Stop(ShadowBG.gameObject);
			Hashtable args = new Hashtable();
			args.Add("from", 0f);
			args.Add("to", 0.75f);
			args.Add("time", 0.2f);
			args.Add("onupdate", "setShadowAlpha");
			args.Add("onupdatetarget", gameObject);
			iTween.ValueTo(ShadowBG.gameObject, args);
		}
	}

	public void HideShadow() {
		// Fades from 0.75 to 0 and then deactivates the shadow through hideShadowObject.
		if (ShadowBG.color.a > 0) {
			Hashtable args = new Hashtable();
			args.Add("from", 0.75f);
			args.Add("to", 0f);
			args.Add("time", 0.2f);
			args.Add("onupdate", "setShadowAlpha");
			args.Add("onupdatetarget", gameObject);
			args.Add("oncomplete", "hideShadowObject");
			args.Add("oncompletetarget", gameObject);
			iTween.ValueTo(ShadowBG.gameObject, args);
		}
	}

	protected void hideShadowObject() {
		ShadowBG.gameObject.SetActive(false);
	}

	protected void setShadowAlpha(float alpha) {
		// The shadow tint stays white, and only its alpha changes.
		ShadowBG.color = new Color(1, 1, 1, alpha);
	}

	public void Open(Popup popup) {
		DorvaDex.AbstractManagers.Popup.AttachPopup(popup.name, popup.gameObject);
		PagedGrid.CheckForTop();
	}

	/// <summary>
	/// DontRequireReceiver stops SendMessage from reporting an error when the popup has no handler.
	/// </summary>
	public void Close(Popup popup) {
		if (popup == null) return;

		popup.SendMessage("TriggerClosePopup", SendMessageOptions.DontRequireReceiver);
		PagedGrid.CheckForTop();

		// Replays a navigation that was blocked by an achievement, but only when both popup stacks
		// are empty.
		if (_queuedNavigate != null && _popupQueue.Count == 0 && _popupModalQueue.Count == 0) {
			NavigateTo((TScreen)_queuedNavigate[0], (bool)_queuedNavigate[1], (string)_queuedNavigate[2]);
		}
	}

	public void CloseActivePopup() { DorvaDex.AbstractManagers.Popup.CloseActivePopup(); }

	/// <summary>
	/// In Combat the back action is broadcast. On Map or Guild outside the tutorial it goes to
	/// Base. Anywhere else it asks to quit.
	/// </summary>
	public void NavigateBack() {
		if (_curScreen == TScreen.Combat) {
			Messenger.Broadcast("BACK_BUTTON_PRESSED");
		}
		else {
			if (!Managers.Tutorial.InTutorial && ( _curScreen == TScreen.Map || _curScreen == TScreen.Guild )) {
				NavigateTo(TScreen.Base);
			}
			else {
				Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(confirmQuit);
				Managers.ScreenMgr.ConfirmPopup.openConfirm(string.Empty, "Do you want to quit Global Assault?", "OK", "Cancel");
			}
		}
	}

	private void confirmQuit() {
				Application.Quit();
	}

	public void Say(string message) {
		Say(string.Empty, message);
	}

	public void Say(string title, string message) {
		Say(title, message, null);
	}

	/// <summary>
	/// Shows nothing when DefaultInfoPopup is unassigned. Otherwise the message becomes one speech
	/// line handed to DialogPopup with the close callback.
	/// </summary>
	public void Say(string title, string message, Action closeCallback) {
		if (DefaultInfoPopup == null) return;
		List<MissionSpeechLine> lines = new List<MissionSpeechLine>();
		MissionSpeechLine line = new MissionSpeechLine();
		line.Speech = message;
		line.CommanderID = "elia";
		lines.Add(line);
		DialogPopup.loadLines(lines, true, closeCallback);
	}

	/// <summary>
	/// Adds a centered anchor if the popup has none. The camera is then looked up again through
	/// FindObjectOfType on every call.
	/// </summary>
	void Center(Popup popup) {
		tk2dCameraAnchor popupAnchor = popup.gameObject.GetComponent<tk2dCameraAnchor>();
		if (popupAnchor == null) {
			popupAnchor = popup.gameObject.AddComponent<tk2dCameraAnchor>();
			popupAnchor.AnchorPoint = tk2dBaseSprite.Anchor.MiddleCenter;
			popupAnchor.AnchorCamera = ActiveCamera.gameObject.camera;
		}

		popupAnchor.AnchorCamera = (FindObjectOfType(typeof(tk2dCamera)) as tk2dCamera).gameObject.camera;
		popupAnchor.enabled = true;
		popupAnchor.ForceUpdateTransform();
	}

	void updateShadowPosition() {

	}

	/// <summary>
	/// Existing notifications are destroyed first, so only one shows at a time. x uses half the
	/// native width and y uses half the scaled height.
	/// </summary>
	public void Notify(string message) {
		foreach (NotificationDisplay comp in FindObjectsOfType(typeof(NotificationDisplay))) {
			Destroy(comp.gameObject);
		}
		NotificationDisplay notice = (NotificationDisplay)Instantiate(NotifyTemplate);
		notice.transform.position = new Vector3(ActiveCamera.nativeResolutionWidth/2, ScreenHeight/2, NotificationLayer);
		notice.Notify(message, NotificationDisplayTime, NotificationFadeTime);
	}

 /// <summary>
 /// Returns the service coroutine without starting it, so the caller must run it.
 /// </summary>
 public IEnumerator UpdateMapData() { return Service.UpdateMapData(); }
}
