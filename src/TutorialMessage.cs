/*
 * A tutorial message box with text, an optional OK button and a skip path. Showing it enables a
 * tk2d camera anchor, restores the anchor point and offset captured in Awake, and sets the box's
 * depth to the tutorial layer. Hiding it disables the anchor and moves it to X -1000 instead of
 * deactivating it. OK confirms the tutorial step, and skip opens a new copy of the disable
 * confirmation.
 */
using UnityEngine;

using DorvaDex;

[AddComponentMenu("Tyrant/Tutorial/Tutorial Message")]
public class TutorialMessage : MonoBehaviour {
	public TextLabel DetailTextSlot;
	public AudioClip ButtonTappedSound;
	public tk2dButton OKButton;
	public tk2dButton CloseButton;

	public TutorialConfirmDisable ConfirmDisable;

	protected System.Action _closeCallback;
	protected Vector2 _defaultOffset;
	/// <summary>
	/// Used when no camera anchor exists at Awake; replaced by the anchor's settings if one does.
	/// </summary>
	protected tk2dBaseSprite.Anchor _defaultAnchorPos = tk2dBaseSprite.Anchor.UpperCenter;

	public string DetailText
	{
		// Reads and writes go through the text slot and are ignored when no slot is assigned.
		get { return DetailTextSlot != null ? DetailTextSlot.text : string.Empty; }
		set
		{
			if (DetailTextSlot == null)
				return;

			DetailTextSlot.SetText(value);
		}
	}

	protected virtual void Awake()
	{
		var anchor = gameObject.GetComponent<tk2dCameraAnchor>();
		if (anchor != null)
		{
			_defaultAnchorPos = anchor.AnchorPoint;
			// Captured once, so every Show returns to these values and undoes an earlier
			// Reposition.
			_defaultOffset = anchor.AnchorOffsetPixels;
		}
	}

	protected virtual void Start()
	{}

	protected virtual void OnDestroy()
	{}

	public virtual void OpenPopup(string detailText, bool showConfirm, bool isGuide = false)
	{
		DetailText = detailText;
		OKButton.gameObject.SetActive(showConfirm);

		// The close button is hidden each time the message opens.
		CloseButton.gameObject.SetActive(false);
		Show();
	}

	/// <summary>
	/// The new point and offset last only until the next Show resets them.
	/// </summary>
	public virtual void Reposition(tk2dBaseSprite.Anchor anchorPos, Vector2 offset)
	{
		var anchor = gameObject.GetComponent<tk2dCameraAnchor>();
		if (anchor != null)
		{
			anchor.AnchorPoint = anchorPos;
			anchor.AnchorOffsetPixels = offset;
		}
	}

	public virtual void ClosePopup()
	{
		Hide();
	}

	public void OKTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		Hide();
		Managers.Tutorial.ConfirmMessage();
	}

	public void SkipTutorialTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		Hide();
		// A new copy of the confirmation prefab is created on each skip tap.
		TutorialConfirmDisable popup = (TutorialConfirmDisable)Instantiate(ConfirmDisable);
		popup.OpenPopup();
	}

	private void Show()
	{
		// Anchor the message to the current 2D camera.
		tk2dCameraAnchor anchor = gameObject.GetComponent<tk2dCameraAnchor>();
		if (anchor == null)
		{
			// Added with MiddleCenter, though the defaults below overwrite that right away.
			anchor = gameObject.AddComponent<tk2dCameraAnchor>();
			anchor.AnchorPoint = tk2dBaseSprite.Anchor.MiddleCenter;
		}
		anchor.AnchorCamera = ((tk2dCamera)FindObjectOfType(typeof(tk2dCamera))).camera;    // Not the best way to get the current camera.
		anchor.enabled = true;
		anchor.AnchorPoint = _defaultAnchorPos;
		anchor.AnchorOffsetPixels = _defaultOffset;

		// Bring this window to the front.
		transform.position = new Vector3(transform.position.x, transform.position.y, Managers.ScreenMgr.TutorialLayer);
	}

	private void Hide()
	{
		var anchor = gameObject.GetComponent<tk2dCameraAnchor>();
		if (anchor != null)
		{
			// The anchor is disabled first so it no longer positions the box moved below.
			anchor.enabled = false;
		}

		// Throw it far away.
		transform.position = new Vector3(-1000f, 0f, transform.position.z);
	}
}
