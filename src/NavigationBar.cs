using UnityEngine;
using System.Collections;

/// <summary>
/// Manages the navigation bar at the top of the screen.
/// </summary>
public class NavigationBar : MonoBehaviour 
{
	//==============================
	// EDITOR EXPOSED VARIABLES
	//==============================

	/// <summary>
	/// The left button's target.
	/// </summary>
	[SerializeField]
	GameObject LButtonTarget;

	/// <summary>
	/// The left button's message to send to the target.
	/// </summary>
	[SerializeField]
	string _LButtonMessage;

	/// <summary>
	/// The right button's target.
	/// </summary>
	[SerializeField]
	GameObject RButtonTarget;

	/// <summary>
	/// The right button's message to send to the target.
	/// </summary>
	[SerializeField]
	string _RButtonMessage;

	/// <summary>
	/// The main button's target.
	/// </summary>
	[SerializeField]
	GameObject MainButtonTarget;

	/// <summary>
	/// The main button's message to send to the target.
	/// </summary>
	[SerializeField]
	string _MainButtonMessage;

	/// <summary>
	/// The L arrow button's target.
	/// </summary>
	[SerializeField]
	GameObject LArrowButtonTarget;

	/// <summary>
	/// The left arrow buttons message to send to the target.
	/// </summary>
	[SerializeField]
	string _LArrowButtonMessage;

	/// <summary>
	/// The R arrow button's target.
	/// </summary>
	[SerializeField]
	GameObject RArrowButtonTarget;

	/// <summary>
	/// The right arrow buttons message to send to the target.
	/// </summary>
	[SerializeField]
	string _RArrowButtonMessage;

	/// <summary>
	/// The main button text.
	/// </summary>
	[SerializeField]
	tk2dTextMesh mainButtonText;

	/// <summary>
	/// The main button icon.
	/// </summary>
	[SerializeField]
	tk2dSprite mainButtonIcon;

	/// <summary>
	/// The array containing the different icons that the main button can change to.
	/// </summary>
	[SerializeField]
	tk2dSpriteReference[] mainButtonIconReferences;

	/// <summary>
	/// The action button icon.
	/// </summary>
	[SerializeField]
	tk2dSprite actionButtonIcon;

	/// <summary>
	/// The array containing the different icons that the action button changes to.
	/// </summary>
	[SerializeField]
	tk2dSpriteReference[] actionButtonIconReferences;

	/// <summary>
	/// The ease effect to show when the action button changes.
	/// </summary>
	[SerializeField]
	iTween.EaseType actionButtonEaseType;

	/// <summary>
	/// The duration of the ease when the action button changes.
	/// </summary>
	[SerializeField]
	float actionButtonEaseDuration = 0.1f;

	/// <summary>
	/// Whether an action button transition is in progress.
	/// </summary>
	bool actionButtonTransitionRunning;

	/// <summary>
	/// The action button icon scale captured before the current transition.
	/// </summary>
	Vector3 actionButtonRestScale;

	/// <summary>
	/// Gets the squad repair panel.
	/// </summary>
	/// <value>The squad repair panel.</value>
	[SerializeField]
	SquadRepairPanel squadRepairPanel;
	/// <summary>
	/// Read-only access; the panel is assigned in the editor, and OnEnable and OnDisable need it to
	/// be non-null.
	/// </summary>
	public SquadRepairPanel SquadRepairPanel { get { return squadRepairPanel; } }

	/// <summary>
	/// Gets the nav bar popout.
	/// </summary>
	/// <value>The nav bar popout.</value>
	[SerializeField]
	NavBarPopout navBarPopout;
	public NavBarPopout NavBarPopout { get { return navBarPopout; } }

	/// <summary>
	/// Gets the guild war strikes.
	/// </summary>
	/// <value>The guild war strikes.</value>
	[SerializeField]
	GuildWarStrikes guildWarStrikes;
	public GuildWarStrikes GuildWarStrikes { get { return guildWarStrikes; } }

	/// <summary>
	/// Gets the dungeons attack countup.
	/// </summary>
	/// <value>The dungeon attacks.</value>
	[SerializeField]
	DungeonAttacks dungeonAttacks;
	public DungeonAttacks DungeonAttacks { get { return dungeonAttacks; } }

	/// <summary>
	/// The squad repair complete target.
	/// </summary>
	[SerializeField]
	GameObject OnSquadRepairCompleteTarget;

	/// <summary>
	/// The squad repair complete delegate to send to the target.
	/// </summary>
	[SerializeField]
	string _SquadRepairCompleteMessage;
	
	/// <summary>
	/// Gets the squad repair complete message.
	/// </summary>
	/// <value>The squad repair complete message.</value>
	public string SquadRepairCompleteMessage { get { return string.IsNullOrEmpty(_SquadRepairCompleteMessage)? "OnSquadRepairComplete" : _SquadRepairCompleteMessage; } }
	
	/// <summary>
	/// Gets the left button message.
	/// </summary>
	/// <value>The left button message.</value>
	public string LButtonMessage { get { return string.IsNullOrEmpty(_LButtonMessage)? "OnLButtonTapped" : _LButtonMessage; } }

	/// <summary>
	/// Called when the left button has been tapped.
	/// </summary>
	private void OnLButtonTapped(tk2dButton button)
	{
		// An unassigned target makes the tap a no-op. If the target has no method of that name,
		// SendMessage only logs an error.
		if(LButtonTarget != null)
		{
			// The tapped tk2dButton is forwarded as the message argument, so the receiving method
			// may take one tk2dButton parameter or none.
			LButtonTarget.SendMessage(LButtonMessage, button);
		}
	}

	/// <summary>
	/// Gets the right button message.
	/// </summary>
	/// <value>The right button message.</value>
	public string RButtonMessage { get { return string.IsNullOrEmpty(_RButtonMessage)? "OnRButtonTapped" : _RButtonMessage; } }
	
	/// <summary>
	/// Called when the right button has been tapped.
	/// </summary>
	private void OnRButtonTapped(tk2dButton button)
	{
		if(RButtonTarget != null)
		{
			RButtonTarget.SendMessage(RButtonMessage, button);
		}
	}
	
	/// <summary>
	/// Gets the main button message.
	/// </summary>
	/// <value>The main button message.</value>
	public string MainButtonMessage { get { return string.IsNullOrEmpty(_MainButtonMessage)? "OnMainButtonTapped" : _MainButtonMessage; } }
	
	/// <summary>
	/// Called when the main button has been tapped.
	/// </summary>
	private void OnMainButtonTapped(tk2dButton button)
	{
		if(MainButtonTarget != null)
		{
			MainButtonTarget.SendMessage(MainButtonMessage, button);
		}
	}

	/// <summary>
	/// Gets the left arrow button message.
	/// </summary>
	/// <value>The left arrow button message.</value>
	public string LArrowButtonMessage { get { return string.IsNullOrEmpty(_LArrowButtonMessage)? "OnLArrowButtonTapped" : _LArrowButtonMessage; } }
	
	/// <summary>
	/// Called when the left arrow button has been tapped.
	/// </summary>
	private void OnLArrowButtonTapped(tk2dButton button)
	{
		if(LArrowButtonTarget != null)
		{
			LArrowButtonTarget.SendMessage(LArrowButtonMessage, button);
		}
	}

	/// <summary>
	/// Gets the right arrow button message.
	/// </summary>
	/// <value>The right arrow button message.</value>
	public string RArrowButtonMessage { get { return string.IsNullOrEmpty(_RArrowButtonMessage)? "OnRArrowButtonTapped" : _RArrowButtonMessage; } }
	
	/// <summary>
	/// Called when the right arrow button has been tapped.
	/// </summary>
	private void OnRArrowButtonTapped(tk2dButton button)
	{
		if(RArrowButtonTarget != null)
		{
			RArrowButtonTarget.SendMessage(RArrowButtonMessage, button);
		}
	}

	/// <summary>
	/// Unity OnEnable
	/// </summary>
	void OnEnable()
	{
		// subscribe squad repair complete to our delegate
		squadRepairPanel.OnSquadRepairedCallback += OnSquadRepairComplete;
	}

	/// <summary>
	/// Unity OnDisable
	/// </summary>
	void OnDisable()
	{
		// unsubscribe squad repair complete from our delegate
		squadRepairPanel.OnSquadRepairedCallback -= OnSquadRepairComplete;
	}

	/// <summary>
	/// The anchor camera is set in Start rather than Awake, so that Managers.ScreenMgr has an
	/// active camera by the time this runs.
	/// </summary>
	void Start() 
	{
		// init the anchors
		tk2dCameraAnchor[] anchors = this.transform.GetComponentsInChildren<tk2dCameraAnchor>();
		foreach(tk2dCameraAnchor anchorable in anchors)
		{
			// Every child anchor is repointed, including anchors on inactive children, because
			// GetComponentsInChildren is called without includeInactive.
			anchorable.AnchorCamera = Managers.ScreenMgr.ActiveCamera.camera;
		}
	}

	/// <summary>
	/// Sets the main button text.
	/// </summary>
	/// <param name="text">The text.</param>
	public void SetMainButtonText(string text)
	{
		mainButtonText.text = text;
	}

	/// <summary>
	/// Sets the main button icon from a list of icons.
	/// </summary>
	/// <param name="iconIndex">Icon index.</param>
	public void SetMainButtonIcon(int iconIndex)
	{
		// Only ArgumentOutOfRangeException is caught. An index outside a C# array throws
		// IndexOutOfRangeException, and that one is not caught here.
		try
		{
			mainButtonIconReferences[iconIndex].AssignToSprite(mainButtonIcon);
		}
		catch(System.ArgumentOutOfRangeException e)
		{
			Debug.LogError(e.Message);
		}
	}

	/// <summary>
	/// Sets the icon on the second button (useful for changing navbar state and sliding out tabs, if used).
	/// 
	/// This version will do it immediately.
	/// </summary>
	public void SetActionButtonIconImmediate(int iconIndex)
	{
		// No bounds check is done; the index must lie within 0 to
		// actionButtonIconReferences.Length - 1.
		actionButtonIconReferences[iconIndex].AssignToSprite(actionButtonIcon);
	}

	/// <summary>
	/// Sets the icon on the action button.
	/// 
	/// NOTE: This version will have a simple transition.
	/// </summary>
	/// <param name="iconIndex">Icon index.</param>
	public void SetActionButtonIcon(int iconIndex)
	{
		// Calling this again before a transition ends stops the running transition and restores
		// its start scale before the new one begins.
		if(actionButtonTransitionRunning)
		{
			StopCoroutine("ActionButtonTransition");
			actionButtonIcon.scale = actionButtonRestScale;
		}
		StartCoroutine("ActionButtonTransition", iconIndex);
	}

	/// <summary>
	/// The icon squashes horizontally to zero, swaps sprite, then grows back. Only x is eased, and
	/// y and z are held at their start values.
	/// </summary>
	IEnumerator ActionButtonTransition(int iconIndex)
	{
		iTween.EasingFunction ease = iTween.GetEasingFunction(actionButtonEaseType);
		// This start scale is captured once and restored at the end, so a scale set during the
		// transition is overwritten.
		Vector3 startScale = actionButtonIcon.scale;
		actionButtonRestScale = startScale;
		actionButtonTransitionRunning = true;

		// scale down
		for(float time = 0; time < actionButtonEaseDuration; time += Time.deltaTime)
		{
			actionButtonIcon.scale = new Vector3(
			                    				ease(startScale.x, 0, time / actionButtonEaseDuration),
			                    				startScale.y,
			                    				startScale.z);
			yield return null;
		}
		// This snap is needed because the loop stops before time reaches the duration, so the last
		// eased value is never exactly 0. It also zeroes y and z for the moment of the swap.
		actionButtonIcon.scale = Vector3.zero;

		// swap the texture
		actionButtonIconReferences[iconIndex].AssignToSprite(actionButtonIcon);

		// scale back up
		for(float time = 0; time < actionButtonEaseDuration; time += Time.deltaTime)
		{
			actionButtonIcon.scale = new Vector3(
												ease(0, startScale.x, time / actionButtonEaseDuration),
			                    				startScale.y,
			                    				startScale.z);
			yield return null;
		}
		// This restores the exact start scale, because the loop's last frame stops short of 1.0
		// progress.
		actionButtonIcon.scale = startScale;
		actionButtonTransitionRunning = false;
	}

	/// <summary>
	/// Called when the squad repair process is complete.
	/// </summary>
	void OnSquadRepairComplete()
	{
		if(OnSquadRepairCompleteTarget != null)
		{
			// The message is sent with no argument, so the receiver's method must take no
			// parameters.
			OnSquadRepairCompleteTarget.SendMessage(SquadRepairCompleteMessage);
		}
	}
}
