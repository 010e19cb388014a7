/*
 * Guild-creation popup that drives the touch-screen keyboard. Opening it clears the name and
 * raises the keyboard, Update polls the keyboard each frame to mirror its text or a blinking
 * cursor, and closing the keyboard either submits or dismisses. A submitted name is validated
 * locally, then the guild manager is asked to create it. The MY_GUILD_UPDATED and
 * GUILD_NAME_FAILED messages, subscribed in Awake and removed in OnDestroy, close the popup or
 * show the returned error.
 */
using UnityEngine;
using Tyrant;
using Tyrant.Utils;

public class CreateGuildPopup : Popup
{
	private const string CURSOR_INDICATOR = "|";
	
	public tk2dButton OKButton;
	public tk2dTextMesh GuildNameSlot;
	public tk2dTextMesh InstructionsSlot;
	
	public int MinNameLength = 3;
	public int MaxNameLength = 16;
	
	public float CursorRate = 1;
	
	public string InvalidMessage;
	
	private float _lastCursor;
	private string _cursorText;
	private bool _keyboardWasActive;
	private string _guiTextInput;
	private TouchScreenKeyboard _keyboard;
	
	protected override void Awake()
	{
		base.Awake();
		Messenger.AddListener("MY_GUILD_UPDATED", OnSetNameSuccess);
		Messenger<string>.AddListener("GUILD_NAME_FAILED", OnSetNameFailed);
		
		OKButton.gameObject.SetActive(false);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		Messenger.RemoveListener("MY_GUILD_UPDATED", OnSetNameSuccess);
		Messenger<string>.RemoveListener("GUILD_NAME_FAILED", OnSetNameFailed);
	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void Update()
	{
		base.Update();
		// Toggles the cursor every CursorRate seconds; because _cursorText starts null, the first
		// toggle yields an empty string and the next one the bar.
		if (_lastCursor + CursorRate < Time.time)
		{
			_lastCursor = Time.time;
			_cursorText = _cursorText == string.Empty ? CURSOR_INDICATOR : string.Empty;
		}
		
		if (_keyboard != null)
		{
			if (_keyboard.active)
			{
				_keyboardWasActive = true;
				if (string.IsNullOrEmpty(_keyboard.text) || _keyboard.text == "|")
				{
					GuildNameSlot.text = _cursorText;
				}
				else
				{
					GuildNameSlot.text = _keyboard.text;
				}
			}
			else if (_keyboardWasActive && _keyboard.done)
			{
				_keyboardWasActive = false;
				if (!_keyboard.wasCanceled)
				{
					OKTapped();
				}
				else
				{
					ClosePopup();
				}
			}
		}
	}
	
	private void OnGUI()
	{
	}
	
	public override void OpenPopup()
	{
		GuildNameSlot.text = string.Empty;
		base.OpenPopup();
		TextboxTapped();
	}
	
	private void OnSetNameSuccess()
	{
		ClosePopup();
	}
	
	private void OnSetNameFailed(string message)
	{
		Managers.ScreenMgr.Say(string.Empty, message);
	}
	
	public void TextboxTapped()
	{
		// Strips the cursor bar so it is not seeded into the keyboard text.
		_keyboard = TouchScreenKeyboard.Open(GuildNameSlot.text.Replace(CURSOR_INDICATOR, ""));
	}
	
	public void OKTapped()
	{
		string text = _keyboard.text;
		Application.ExternalCall("console.log", "create guild - " + text + " - " + _guiTextInput + " - " + string.IsNullOrEmpty(text) + " " + (text.Length < MinNameLength) + " " + (text.Length > MaxNameLength) + " " + !text.IsAlphaNumeric());
		// With the default limits, names of 3 to 16 alphanumeric characters pass, while "ab" or
		// "my guild" fail, show InvalidMessage and leave the popup open.
		if (string.IsNullOrEmpty(text) || text.Length < MinNameLength || text.Length > MaxNameLength || !text.IsAlphaNumeric())
		{
			Managers.ScreenMgr.Say(string.Empty, InvalidMessage);
			return;
		}
		
		ClosePopup();
		Managers.Guild.createGuild(text);
	}
	
	public void handleTap()
	{
	}
}
