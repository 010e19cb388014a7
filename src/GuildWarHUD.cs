/*
 * Drives the guild war HUD: guild names, kill scores, score meters, the match timer and an
 * animated switch between a collapsed center button and an expanded panel with side tabs and a
 * score bar. Awake records the layout as authored and builds lists of timed Transition steps, but
 * only while a war is active; otherwise the component is disabled. Each "GUILD_WAR_STATUS_UPDATED"
 * message refreshes names, scores and the timer target, and Update drives the timer meter and the
 * leader highlight pulse every frame. Animations run as coroutines over the transition lists,
 * whose lambdas read the recorded original positions and the cached name widths.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GuildWarHUD : MonoBehaviour {
	/// <summary>
	/// One timed step of an animation, active between startTime and endTime (seconds since its list
	/// began running); UpdateAction receives progress normalised from 0 to 1.
	/// </summary>
	class Transition {
		public float startTime = 0f;
		public float endTime = 0f;
		public System.Action<float> UpdateAction;
		
		/// <summary>
		/// Time seen on the previous call; RunTransitions resets it to 0 before each run so the
		/// final progress-1 call can fire again.
		/// </summary>
		public float prevTime;
		
		/// <summary>
		/// Returns true while the step still needs updates. Before startTime nothing happens;
		/// inside the window progress is (time - start) / (end - start), e.g. start 0.3, end 0.6,
		/// time 0.45 gives 0.5. On the first call past endTime it delivers exactly 1 once, so the
		/// end state is reached even when a frame jumps past the window.
		/// </summary>
		public bool Update(float time) {
			float prev = prevTime;
			float next = time;
			prevTime = time;
			
			if (next > endTime) {
				if (prev <= endTime) {
					UpdateAction(1f);
				}
				return false;
			} else if (next >= startTime) {
				UpdateAction((next - startTime) / (endTime - startTime));
				return true;
			} else {
				return true;
			}
		}
	}
	[SerializeField] tk2dSlicedSprite titleBackround;
	[SerializeField] UITimer matchTimer;
	
	// Timer meter
	[SerializeField] Image matchTimerMeter;
	
	// Center icon
	[SerializeField] tk2dSprite guildWarButton;
	[SerializeField] tk2dSprite vsIcon;
	
	// Score bar
	[SerializeField] Transform scoreBar;
	
	// Left tab
	[SerializeField] Transform leftTab;
	[SerializeField] GameObject leftWinningTab;
	[SerializeField] tk2dTextMesh leftGuildName;
	[SerializeField] tk2dTextMesh leftGuildScore;
	[SerializeField] tk2dSlicedSprite leftScoreMeter;
	[SerializeField] tk2dBaseSprite leftScoreMeterHighlight;
	
	// Right tab
	[SerializeField] Transform rightTab;
	[SerializeField] GameObject rightWinningTab;
	[SerializeField] tk2dTextMesh rightGuildName;
	[SerializeField] tk2dTextMesh rightGuildScore;
	[SerializeField] tk2dSlicedSprite rightScoreMeter;
	[SerializeField] tk2dBaseSprite rightScoreMeterHighlight;
	
	// Sequential transitions
	List<Transition> slideOutTransitions, slideInTransitions, expandTransitions, contractTransitions;
	List<Transition> hideScoreBar, showScoreBar;
	
	[SerializeField] GameObject contents;

	[SerializeField] MapRegions mapRegions;
	[SerializeField] GameObject HACK_LeagueTimer;

	public System.Action OnActivateGuildWarMode;

	// Use this for initialization
	void Awake() {
		// When no war is active the transition lists are never built, and disabling the component
		// stops Update from running.
		contents.SetActive(Managers.GuildWar.IsWarActive);
		if (Managers.GuildWar.IsWarActive) {
			// The scene is authored in the expanded layout, so it must be recorded before OnEnable
			// snaps everything to the contracted state.
			RecordInitialLayout();
			DefineExpand();
			DefineContract();
			DefineHideScoreBar();
			DefineShowScoreBar();
			DefineSlideIn();
			DefineSlideOut();

			// Initialize the HUD
			leftGuildName.text = string.Empty;
			rightGuildName.text = string.Empty;
			
			leftWinningTab.gameObject.SetActive(false);
			rightWinningTab.gameObject.SetActive(false);
			
			matchTimerMeter.fillAmount = 1f;
		} else {
			this.enabled = false;
		}
	}
	
	void OnEnable() {
		Messenger.AddListener("GUILD_WAR_STATUS_UPDATED", OnGuildWarStatusUpdated);
		
		// Make sure it's positioned properly when we are (re-)activated
		for (int i = 0; i < contractTransitions.Count; i++) {
			contractTransitions[i].UpdateAction(1f);
		}
		for (int i = 0; i < hideScoreBar.Count; i++) {
			hideScoreBar[i].UpdateAction(1f);
		}
	}
	
	void OnDisable() {
		Messenger.RemoveListener("GUILD_WAR_STATUS_UPDATED", OnGuildWarStatusUpdated);
	}
	
	/// <summary>
	/// Needs both a match and an event. A negative WarTimeRemaining means the war has ended, so the
	/// expanded name positions are restored without animation and the name slots show status text.
	/// </summary>
	void OnGuildWarStatusUpdated() {
		if (Managers.GuildWar.CurrentMatch == null || Managers.GuildWar.CurrentEvent == null) {
			return;
		}
		
		if (Managers.GuildWar.CurrentEvent.WarTimeRemaining < 0) {
			// Restore the layout
			titleBackround.dimensions = new Vector2(originalTitleBackgroundWidth, titleBackround.dimensions.y);
			leftGuildName.transform.localPosition = new Vector3(originalLGuildNamePos, leftGuildName.transform.localPosition.y, leftGuildName.transform.localPosition.z);
			rightGuildName.transform.localPosition = new Vector3(originalRGuildNamePos, rightGuildName.transform.localPosition.y, rightGuildName.transform.localPosition.z);

			string guildNameForReward = "Guild War Concluded";
			if (Managers.GuildWar.CurrentEvent.IsInClaimBuffer) {
				SetGuildNames(guildNameForReward, "Finalizing rewards...");
			} else {
				SetGuildNames(guildNameForReward, Managers.GuildWar.CurrentEvent.HasRewardsToClaim ? "Claim rewards!" : "View results.");
			}
		} else {
			SetGuildNames(Managers.GuildWar.CurrentMatch.UsName, Managers.GuildWar.CurrentMatch.ThemName);
		}

		UpdateScores();
		
		// Show the score bar
		if (vsIcon.gameObject.activeInHierarchy && Managers.GuildWar.CurrentMatch.IsInProgress && !isScoreBarAtOriginalPos) {
			StartCoroutine(RunTransitions(showScoreBar));
		}
		
		// Reset the timer
		if (Managers.GuildWar.CurrentEvent.WarTimeRemaining >= 0) {
			if (Managers.GuildWar.CurrentMatch.IsInProgress) {
				matchTimer.Reset(Managers.GuildWar.CurrentMatch.EndTime);
			} else {
				matchTimer.Reset(Managers.GuildWar.CurrentEvent.MatchStartTime);
			}
		} else if (Managers.GuildWar.CurrentEvent.IsInClaimBuffer) {
			matchTimer.Reset(Managers.GuildWar.CurrentEvent.ClaimBufferEndTime);
		} else {
			matchTimer.Reset(Managers.GuildWar.CurrentEvent.ClaimEndTime);
		}
	}

	public void ShowScoreBar(bool show = true) {
		StartCoroutine(RunTransitions(show ? showScoreBar : hideScoreBar));
	}

	public void Close() {
		leftTab.GetComponent<tk2dButton>().FakeButtonDownEvent();
	}

	/// <summary>
	/// showScoreBar ends at the recorded y and hideScoreBar ends at 0, so this tells whether the
	/// bar is fully shown.
	/// </summary>
	bool isScoreBarAtOriginalPos {
		get {
			return Mathf.Abs(scoreBar.localPosition.y - originalScoreBarPos) <= float.Epsilon;
		}
	}
	
	float originalTitleBackgroundWidth;
	float originalLGuildNamePos, originalRGuildNamePos;
	float originalLTabPos, originalRTabPos;
	float originalScoreBarPos;
	float originalScoreMeterWidth;
	/// <summary>
	/// Tab x positions used as the collapsed end of the tab slide animations.
	/// </summary>
	float beginningLTabPos = -300, beginningRTabPos = 180;
	
	void RecordInitialLayout() {
		originalTitleBackgroundWidth = titleBackround.dimensions.x;
		originalLGuildNamePos = leftGuildName.transform.localPosition.x;
		originalRGuildNamePos = rightGuildName.transform.localPosition.x;
		originalLTabPos = leftTab.localPosition.x;
		originalRTabPos = rightTab.localPosition.x;
		originalScoreBarPos = scoreBar.localPosition.y;
		originalScoreMeterWidth = leftScoreMeter.dimensions.x;
	}
	
	string leftGuildNameText = string.Empty;
	string rightGuildNameText = string.Empty;
	
	/// <summary>
	/// Entry i holds the rendered width of the first i + 1 characters of the name; CropText uses it
	/// to pick how many characters fit.
	/// </summary>
	float[] leftGuildNameRenderSizes = new float[0];
	float[] rightGuildNameRenderSizes = new float[0];

	void SetGuildNames(string lname, string rname) {
		leftGuildNameText = lname;
		rightGuildNameText = rname;

		// Widths are measured once per name, so CropText only compares numbers on each animation
		// frame.
		leftGuildNameRenderSizes = new float[lname.Length];
		for (int i = 0; i < leftGuildNameRenderSizes.Length; i++) {
			leftGuildNameRenderSizes[i] = leftGuildName.GetEstimatedMeshBoundsForString(lname.Substring(0, i + 1)).size.x;
		}
		rightGuildNameRenderSizes = new float[rname.Length];
		for (int i = 0; i < rightGuildNameRenderSizes.Length; i++) {
			rightGuildNameRenderSizes[i] = rightGuildName.GetEstimatedMeshBoundsForString(rname.Substring(0, i + 1)).size.x;
		}

		// Crops against the labels' current x positions, so names set while collapsed may show
		// nothing until the panel expands.
		CropText(lname, leftGuildName, leftGuildNameRenderSizes, false);
		CropText(rname, rightGuildName, rightGuildNameRenderSizes, false);
	}
	
	void UpdateScores() {
		int leftTotalKills = Managers.GuildWar.CurrentMatch.UsKills;
		int rightTotalKills = Managers.GuildWar.CurrentMatch.ThemKills;
		int totalKills = leftTotalKills + rightTotalKills;
		
		// Factor is the left side's share of all kills, 0.5 with no kills. Meter width is
		// min(1.88, 2 × share) × original width: 3 vs 1 gives 1.5× and 0.5×, 10 vs 0 gives 1.88×
		// and 0.
		float scoreMeterFactor = totalKills == 0 ? 0.5f : Mathf.Clamp01((float)leftTotalKills / (float)totalKills);
		
		leftGuildScore.text = leftTotalKills.ToString();
		rightGuildScore.text = rightTotalKills.ToString();
		leftScoreMeter.dimensions = new Vector2(Mathf.Min(1.88f, 2f * scoreMeterFactor) * originalScoreMeterWidth, leftScoreMeter.dimensions.y);
		rightScoreMeter.dimensions = new Vector2(Mathf.Min(1.88f, 2f * (1f - scoreMeterFactor)) * originalScoreMeterWidth, rightScoreMeter.dimensions.y);
		// The highlight only appears once kills exist, and only on the leading side.
		leftScoreMeterHighlight.gameObject.SetActive(totalKills > 0 && Managers.GuildWar.CurrentMatch.MatchResult == ServiceGuildWarMatchData.Result.Winning);
		rightScoreMeterHighlight.gameObject.SetActive(totalKills > 0 && Managers.GuildWar.CurrentMatch.MatchResult == ServiceGuildWarMatchData.Result.Losing);
	}

	[SerializeField] float leaderHighlightPulsePeriod = 2f;
	[SerializeField] float leaderHighlightPulseOffset = 0.5f;
	// Update is called once per frame
	void Update() {
		if (Managers.GuildWar.CurrentEvent == null) { 
			return;
		}

		if (Managers.GuildWar.CurrentEvent.IsInClaimBuffer) {
			// The meter drains from 1 toward 0 as the claim buffer runs down; outside the buffer
			// it follows the current match's remaining time.
			matchTimerMeter.fillAmount = Managers.GuildWar.CurrentEvent.ClaimBufferTimeRemaining / (Managers.GuildWar.CurrentEvent.ClaimBufferDuration * 60f);
		} else if (Managers.GuildWar.CurrentMatch != null) {
			matchTimerMeter.fillAmount = (float)Managers.GuildWar.CurrentMatch.TimeRemaining / (float)Managers.GuildWar.CurrentMatch.Duration;
			
			leftWinningTab.SetActive(Managers.GuildWar.CurrentMatch.MatchResult == ServiceGuildWarMatchData.Result.Winning);
			rightWinningTab.SetActive(Managers.GuildWar.CurrentMatch.MatchResult == ServiceGuildWarMatchData.Result.Losing);
		}
		
		// Alpha is offset + PingPong(time, period); with the defaults it moves between 0.5 and 2.5
		// and back every 4 seconds.
		leftScoreMeterHighlight.color = new Color(1, 1, 1, leaderHighlightPulseOffset + Mathf.PingPong(Time.time, leaderHighlightPulsePeriod));
		rightScoreMeterHighlight.color = new Color(1, 1, 1, leaderHighlightPulseOffset + Mathf.PingPong(Time.time, leaderHighlightPulsePeriod));
	}
	
	/// <summary>
	/// While true, center and close taps are ignored.
	/// </summary>
	public bool IsSwitchingMode;
	
	/// <summary>
	/// Without a guild or with too few members a popup explains why; with war time left the panel
	/// expands (plus the score bar if a match is running) and the callback fires; otherwise the
	/// results popup opens.
	/// </summary>
	void OnCenterTapped() {
		if (IsSwitchingMode) {
			return;
		}
		
		if (!Managers.Guild.IsInGuild) {
			GuildWarEntryPopup.Instantiate().ShowJoinGuildMessage();
		} else if (!Managers.GuildWar.CurrentEvent.HasMinMembers) {
			GuildWarEntryPopup.Instantiate().ShowRecruitMembersMessage();
		} else {
			if (Managers.GuildWar.CurrentEvent.WarTimeRemaining > 0) {
				StartCoroutine(RunTransitions(expandTransitions));
				if (Managers.GuildWar.CurrentMatch != null && Managers.GuildWar.CurrentMatch.IsInProgress) {
					StartCoroutine(RunTransitions(showScoreBar));
				}
				
				if (OnActivateGuildWarMode!= null) {	
					OnActivateGuildWarMode();
				}
			} else {
				GuildWarPopup.Instantiate();
			}
		}
	}
	
	/// <summary>
	/// Collapses the panel and hides the score bar only if it is fully shown; the same
	/// OnActivateGuildWarMode callback fires as on expand.
	/// </summary>
	void OnCloseTapped() {
		if (IsSwitchingMode) {
			return;
		}
		
		StartCoroutine(RunTransitions(contractTransitions));
		if (isScoreBarAtOriginalPos) {
			StartCoroutine(RunTransitions(hideScoreBar));
		}
		
		if (OnActivateGuildWarMode!= null) {	
			OnActivateGuildWarMode();
		}
	}
	
	/// <summary>
	/// Expects CurrentMatch to be set, since it is read without a null check.
	/// </summary>
	public void Expand() {
		StartCoroutine(RunTransitions(expandTransitions));
		if (Managers.GuildWar.CurrentMatch.IsInProgress) {
			StartCoroutine(RunTransitions(showScoreBar));
		}
	}

	/// <summary>
	/// Jumps straight to the expanded end state. Names are set afterwards so cropping uses the
	/// expanded label positions, and they stay empty unless a match is running.
	/// </summary>
	public void ExpandImmediate() {
		for (int i = 0; i < expandTransitions.Count; i++) {
			expandTransitions[i].UpdateAction(1f);
		}
		
		SetGuildNames(string.Empty, string.Empty);
		if (Managers.GuildWar.CurrentMatch != null && Managers.GuildWar.CurrentMatch.IsInProgress) {
			SetGuildNames(Managers.GuildWar.CurrentMatch.UsName, Managers.GuildWar.CurrentMatch.ThemName);
			for (int i = 0; i < showScoreBar.Count; i++) {
				showScoreBar[i].UpdateAction(1f);
			}
		}
	}
	
	public void SlideIn() {
		StartCoroutine(RunTransitions(slideInTransitions));
	}
	
	public void SlideOut() {
		StartCoroutine(RunTransitions(slideOutTransitions));
	}

	/// <summary>
	/// Uses the label's distance from center, |localPosition.x|, as the available width and scans
	/// from the longest prefix down, keeping the first that is strictly narrower. With widths [10,
	/// 22, 35] and x = -30 two characters are shown; if none fit the label stays empty. In reverse
	/// mode the same count is taken from the end of the text.
	/// </summary>
	static void CropText(string fullText, tk2dTextMesh textMesh, float[] renderSizes, bool reverse) {
		textMesh.text = string.Empty;

		if (fullText.Length == 0) {
			return;
		}

		for (int i = renderSizes.Length - 1; i >= 0; i--) {
			if (renderSizes[i] < Mathf.Abs(textMesh.transform.localPosition.x)) {
				textMesh.text = reverse ? fullText.Substring(fullText.Length - (i + 1), i + 1) : fullText.Substring(0, i + 1);
				break;
			}
		}
	}
	
	/// <summary>
	/// Found lazily on first use and cached.
	/// </summary>
	tk2dCameraAnchor _cameraAnchor;
	tk2dCameraAnchor cameraAnchor {
		get {
			return _cameraAnchor ?? (_cameraAnchor = GetComponent<tk2dCameraAnchor>());
		}
	}
	
	/// <summary>
	/// Raises the anchor offset from 0 to 75 pixels over 0.25 s; DefineSlideIn runs the same path
	/// backwards.
	/// </summary>
	void DefineSlideOut() {
		slideOutTransitions = new List<Transition>() {
			new Transition() {
				endTime = 0.25f,
				UpdateAction = (t) => {cameraAnchor.AnchorOffsetPixels = new Vector2(0, Mathf.Lerp(0, 75, t));}
			}
		};
	}
	
	void DefineSlideIn() {
		slideInTransitions = new List<Transition>() {
			new Transition() {
				endTime = 0.25f,
				UpdateAction = (t) => {cameraAnchor.AnchorOffsetPixels = new Vector2(0, Mathf.Lerp(75, 0, t));}
			}
		};
	}

	/// <summary>
	/// Timeline: at 0 the league timer hides; 0–0.15 s the center flips, with button and vs icon
	/// swapping at the halfway point; 0–0.3 s the panel widens and the names slide out from the
	/// center, recropped every frame so text appears as space opens; 0.3–0.6 s the tabs slide out.
	/// </summary>
	void DefineExpand() {
		expandTransitions = new List<Transition>() {
			new Transition() {
				UpdateAction = (t) => { HACK_LeagueTimer.SetActive(false); }
			},
			// Center button flips and fades away
			new Transition() {
				endTime = 0.15f,
				UpdateAction = (t) => {
					// The x scale runs from 1 to -1, so the sprite mirrors through zero width, and
					// the meter alpha reaches 0 at the midpoint.
					guildWarButton.transform.parent.gameObject.SetActive(t < 0.5);
					vsIcon.transform.parent.gameObject.SetActive(t > 0.5);
					guildWarButton.scale = new Vector3(Mathf.Lerp(1, -1, t), guildWarButton.scale.y, guildWarButton.scale.z);
					vsIcon.scale = new Vector3(Mathf.Lerp(-1, 1, t), vsIcon.scale.y, vsIcon.scale.z);
					matchTimerMeter.transform.localScale = new Vector3(Mathf.Lerp(1, -1, t), matchTimerMeter.transform.localScale.y, matchTimerMeter.transform.localScale.z);
					matchTimerMeter.color = new Color(matchTimerMeter.color.r, matchTimerMeter.color.g, matchTimerMeter.color.b, Mathf.Lerp(1, -1, t));
				}
			},
			// Center panel expands
			new Transition() {
				endTime = 0.3f,
				UpdateAction = (t) => {
					titleBackround.dimensions = new Vector2(Mathf.Lerp(0, originalTitleBackgroundWidth, t), titleBackround.dimensions.y);
					leftGuildName.transform.localPosition = new Vector3(Mathf.Lerp(0, originalLGuildNamePos, t), leftGuildName.transform.localPosition.y, leftGuildName.transform.localPosition.z);
					rightGuildName.transform.localPosition = new Vector3(Mathf.Lerp(0, originalRGuildNamePos, t), rightGuildName.transform.localPosition.y, rightGuildName.transform.localPosition.z);
					
					if (Managers.GuildWar.CurrentMatch != null) {
						CropText(leftGuildNameText, leftGuildName, leftGuildNameRenderSizes, false);
						CropText(rightGuildNameText, rightGuildName, rightGuildNameRenderSizes, true);
					}
				}
			},
			// Left tab flys out
			new Transition() {
				startTime = 0.3f,
				endTime = 0.6f,
				UpdateAction = (t) => {
					leftTab.gameObject.SetActive(t > 0);
					Vector3 oldPos = leftTab.transform.localPosition;
					leftTab.transform.localPosition = new Vector3(Mathf.Lerp(beginningLTabPos, originalLTabPos, t), oldPos.y, oldPos.z);
				}
			},
			// Right tab flys out
			new Transition() {
				startTime = 0.3f,
				endTime = 0.6f,
				UpdateAction = (t) => {
					rightTab.gameObject.SetActive(t > 0);
					Vector3 oldPos = rightTab.transform.localPosition;
					rightTab.transform.localPosition = new Vector3(Mathf.Lerp(beginningRTabPos, originalRTabPos, t), oldPos.y, oldPos.z);	
				}
			},
		};
	}
	
	/// <summary>
	/// Mirrors the expand in reverse order: tabs slide in 0–0.3 s, the panel narrows 0.3–0.6 s, the
	/// center flips back 0.45–0.6 s and the league timer returns once at 0.6 s.
	/// </summary>
	void DefineContract() {
		contractTransitions = new List<Transition>() {
			new Transition() {
				startTime = 0.6f,
				endTime = 0.6f,
				UpdateAction = (t) => { HACK_LeagueTimer.SetActive(t >= 1f); }
			},
			// Center button flips back and fades in
			new Transition() {
				startTime = 0.45f,
				endTime = 0.6f,
				UpdateAction = (t) => {
					guildWarButton.transform.parent.gameObject.SetActive(t > 0.5);
					vsIcon.transform.parent.gameObject.SetActive(t < 0.5);
					guildWarButton.scale = new Vector3(Mathf.Lerp(-1, 1, t), guildWarButton.scale.y, guildWarButton.scale.z);
					vsIcon.scale = new Vector3(Mathf.Lerp(1, -1, t), vsIcon.scale.y, vsIcon.scale.z);
					matchTimerMeter.transform.localScale = new Vector3(Mathf.Lerp(-1, 1, t), matchTimerMeter.transform.localScale.y, matchTimerMeter.transform.localScale.z);
					matchTimerMeter.color = new Color(matchTimerMeter.color.r, matchTimerMeter.color.g, matchTimerMeter.color.b, Mathf.Lerp(-1, 1, t));
				}
			},
			// Center panel contracts
			new Transition() {
				startTime = 0.3f,
				endTime = 0.6f,
				UpdateAction = (t) => {
					titleBackround.dimensions = new Vector2(Mathf.Lerp(originalTitleBackgroundWidth, 0, t), titleBackround.dimensions.y);
					leftGuildName.transform.localPosition = new Vector3(Mathf.Lerp(originalLGuildNamePos, 0, t), leftGuildName.transform.localPosition.y, leftGuildName.transform.localPosition.z);
					rightGuildName.transform.localPosition = new Vector3(Mathf.Lerp(originalRGuildNamePos, 0, t), rightGuildName.transform.localPosition.y, rightGuildName.transform.localPosition.z);

					if (Managers.GuildWar.CurrentMatch != null) {
						CropText(leftGuildNameText, leftGuildName, leftGuildNameRenderSizes, false);
						CropText(rightGuildNameText, rightGuildName, rightGuildNameRenderSizes, true);
					}
				}
			},
			// Left tab flys in
			new Transition() {
				endTime = 0.3f,
				UpdateAction = (t) => {
					// Active only strictly between 0 and 1, so the tab ends hidden at its
					// collapsed position.
					leftTab.gameObject.SetActive(0f < t && t < 1f);
					Vector3 oldPos = leftTab.transform.localPosition;
					leftTab.transform.localPosition = new Vector3(Mathf.Lerp(originalLTabPos, beginningLTabPos, t), oldPos.y, oldPos.z);
				}
			},
			// Right tab flys in
			new Transition() {
				endTime = 0.3f,
				UpdateAction = (t) => {
					rightTab.gameObject.SetActive(0f < t && t < 1f);
					Vector3 oldPos = rightTab.transform.localPosition;
					rightTab.transform.localPosition = new Vector3(Mathf.Lerp(originalRTabPos, beginningRTabPos, t), oldPos.y, oldPos.z);
				}
			},
		};
	}
	
	void DefineHideScoreBar() {
		// Slides the bar to y 0 over 0.3 s and deactivates it on the final update.
		hideScoreBar = new List<Transition>() {
			new Transition() {
				endTime = 0.3f,
				UpdateAction = (t) => {
					scoreBar.gameObject.SetActive(t < 1f);
					Vector3 oldPos = scoreBar.transform.localPosition;
					scoreBar.transform.localPosition = new Vector3(oldPos.x, Mathf.Lerp(originalScoreBarPos, 0, t), oldPos.z);	
				}
			}
		};
	}
	
	void DefineShowScoreBar() {
		// Delayed to 0.3–0.6 s so the bar follows the panel expansion when both run together.
		showScoreBar = new List<Transition>() {
			new Transition() {
				startTime = 0.3f,
				endTime = 0.6f,
				UpdateAction = (t) => {
					scoreBar.gameObject.SetActive(t > 0f);
					Vector3 oldPos = scoreBar.transform.localPosition;
					scoreBar.transform.localPosition = new Vector3(oldPos.x, Mathf.Lerp(0, originalScoreBarPos, t), oldPos.z);	
				}
			}
		};
	}

	/// <summary>
	/// Steps every transition with the elapsed time each frame, starting at 0 on the first frame,
	/// and ends after a frame in which none is still pending. A null list ends at once. Several
	/// lists can run at the same time as separate coroutines.
	/// </summary>
	IEnumerator RunTransitions(List<Transition> transitions) {
		if (transitions == null) {
			yield break;
		}
		
		for (int i = 0; i < transitions.Count; i++) {
			transitions[i].prevTime = 0;
		}
		
		float time = 0f;
		bool pendingTransitions = false;
		do {
			pendingTransitions = false;
			for (int i = 0; i < transitions.Count; i++) {
				pendingTransitions |= transitions[i].Update(time);
			}
			time += Time.deltaTime;
			yield return null;
		} while(pendingTransitions);
	}
}
