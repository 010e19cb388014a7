/*
 * A text field that opens the on-screen keyboard when tapped. While the keyboard is active, Update
 * copies its text into the text mesh each frame. If that text is empty, a blinking "|" cursor is
 * shown instead.
 */
using UnityEngine;

public class TextEditField : MonoBehaviour
{
	public int MinLength = 3;
	public int MaxLength = 16;
	public float CursorRate = 1.0f;
	public string guiName = "TextInput";
	public tk2dTextMesh textField;
	
	private const string CURSOR_INDICATOR = "|";
	private float _lastCursor;
	private string _cursorText;
	
	private bool _keyboardWasActive = false;
	private string _guiTextInput;
	private TouchScreenKeyboard _keyboard;
	
	protected void Update ()
	{
		// Every CursorRate seconds the cursor toggles between "|" and empty. It starts as null, so
		// the first toggle makes it empty.
		if (_lastCursor + CursorRate < Time.time)
		{
			_lastCursor = Time.time;
			_cursorText = _cursorText == string.Empty ? CURSOR_INDICATOR : string.Empty;
		}
		
		if (_keyboard != null && _keyboard.active)
		{
			_keyboardWasActive = true;
			
			if (string.IsNullOrEmpty (_keyboard.text) || _keyboard.text == CURSOR_INDICATOR)
			{
				textField.text = _cursorText;
			}
			else
			{
				textField.text = _keyboard.text;
			}
		}
	}
	
	private void OnGUI ()
	{
	}
	
	public void TextboxTapped ()
	{
		// The keyboard starts with the current text, minus any cursor character showing in it.
		_keyboard = TouchScreenKeyboard.Open (textField.text.Replace (CURSOR_INDICATOR, string.Empty));
	}
}
