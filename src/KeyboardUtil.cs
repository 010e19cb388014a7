/*
 * Wraps the on-screen keyboard: openKeyboard stores the callbacks and opens it, and Update must
 * then be called every frame to blink a cursor string, trim the text to a limit, stream it to the
 * update callback and end the session through cancel or complete once the keyboard closes.
 */
using UnityEngine;

public class KeyboardUtil 
{
	public delegate void CallbackUpdateKeyboard(string val, string cursor);
	public delegate void CallbackCompleteKeyboard(string val);
	public delegate void CallbackKeyboardPosition(Rect keyboardArea);

	float CursorRate = 1.0f;
	public const string CURSOR_INDICATOR = "|";

	// Private
	float  _lastCursor = 0;
	string _cursorText; 

	int _maxChars;

	TouchScreenKeyboard _keyboard;
    CallbackKeyboardPosition positionCallback;

	CallbackUpdateKeyboard updateCallback;
	CallbackCompleteKeyboard completeCallback;
	Callback cancelCallback;
	
	public void openKeyboard(string text, CallbackUpdateKeyboard updateCallback, CallbackCompleteKeyboard completeCallback, CallbackKeyboardPosition positionCallback, Callback cancelCallback, int maxChars = 0)
	{
		// Any keyboard still open is cancelled first, so its own cancel callback fires before the
		// new callbacks replace it.
		cancelKeyboard();

		this.updateCallback = updateCallback;
		this.completeCallback = completeCallback;
		this.cancelCallback = cancelCallback;
		this.positionCallback = positionCallback;

		_maxChars = maxChars;
        _keyboard = TouchScreenKeyboard.Open(text);
		positionCallback(TouchScreenKeyboard.area);

	}

	public void cancelKeyboard()
	{
		if(_keyboard != null)
		{
			if(cancelCallback != null)
				cancelCallback();

			_keyboard = null;
            positionCallback(default(Rect));
        }
	}

	public void completeKeyboard()
	{
		if (_keyboard != null)
		{
			if (completeCallback != null)
				completeCallback(_keyboard.text);

			_keyboard = null;
		}
	}

	public void Update()
	{
		if (_keyboard != null)
		{
			if (_lastCursor + CursorRate < Time.time)
			{
				_lastCursor = Time.time;
				// _cursorText starts null, so the first toggle gives an empty string and the next
				// gives the indicator, switching every CursorRate seconds.
				_cursorText = (_cursorText == string.Empty ? CURSOR_INDICATOR : string.Empty);
			}

			if (_keyboard.active)
			{
				// A limit of 0 means no limit; with a limit of 10, a 12-character entry is cut to
				// its first 10 characters.
				if (_maxChars != 0 && _keyboard.text.Length > _maxChars)
					_keyboard.text = _keyboard.text.Substring(0, _maxChars);

				if (updateCallback != null)
					updateCallback(_keyboard.text, _cursorText);
			}
			else if (_keyboard.done)
			{
				if (_keyboard.wasCanceled)
					cancelKeyboard();
				else
					completeKeyboard();
			}
		}
	}
}
