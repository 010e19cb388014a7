/*
 * A label that types its text out one character at a time. SetText saves the wrapped text and
 * starts typing after TypeWriterDelay. Update then adds characters at one per TypeWriterSpeed
 * seconds until the whole string is shown. SetTextNow shows the full text at once and stops the
 * typing.
 */
using UnityEngine;
using Tyrant.Utils;

[AddComponentMenu ("Tyrant/UI/Type Writer Label")]
public class TypeWriterLabel : TextLabel
{	
	public bool TypeWriterEffectEnabled = true;
	public float TypeWriterDelay = 2f;
	public float TypeWriterSpeed = 0.01f;
	public float soundDelay = 0.5f;
	public string sound;
	
	protected string newText = string.Empty;
	
	protected int totalCharacters;
	protected float timeSinceUpdate; 
	protected float startDelayLeft;
	protected float soundDelayLeft;
	
	protected bool _IsTyping;
	protected bool _CancelTyping;
	
	protected override void Awake ()
	{
		base.Awake ();
	}
	
	protected override void Start ()
	{
		base.Start ();
	}
	
	protected override void Update ()
	{
		base.Update ();
		
		// Each delay counts down only while it is at least zero, so it stops just below zero.
		soundDelayLeft -= soundDelayLeft >= 0 ? Time.deltaTime : 0;
		
		startDelayLeft -= startDelayLeft >= 0 ? Time.deltaTime : 0;

		if (_IsTyping && startDelayLeft <= 0)
		{
			timeSinceUpdate += Time.deltaTime;
			
			// Leftover time carries to the next frame. Example: with a speed of 0.01 and a frame
			// of 0.025 s, two characters are added and 0.005 s is kept.
			int addChars = Mathf.FloorToInt (timeSinceUpdate / TypeWriterSpeed);
				
			timeSinceUpdate -= addChars * TypeWriterSpeed;
				
			totalCharacters += addChars;
				
			// The count is clamped at the text length, so Substring never goes out of range, and
			// typing ends there.
			if (totalCharacters >= newText.Length)
			{
				totalCharacters = newText.Length;
				_IsTyping = false;
			}
		
			_textSlot.text = newText.Substring (0, totalCharacters);
		}
	}
	
	public override void SetText (string text) 
	{	
		// If the effect is off or the object is inactive, the text is set at once through the base
		// class.
		if (TypeWriterEffectEnabled && gameObject.activeSelf)
		{	
			newText = FormatToWidth (text);
		
			totalCharacters = 0;
			timeSinceUpdate = 0;
			startDelayLeft = TypeWriterDelay;
			_textSlot.text = string.Empty;
			_IsTyping = true;
		}
		else
		{
			base.SetText (text);
		}
		
		_CancelTyping = false;
	}
	
	public void SetTextNow (string text)
	{
		// This cancels typing, so a later Update does not overwrite the text with the partial
		// typed string.
		_CancelTyping = true;
		_IsTyping = false;
		base.SetText (text);
	}
	
	public bool isTyping ()
	{
		// This is false after SetTextNow, until the next SetText clears the cancel flag.
		return _IsTyping && _CancelTyping==false;
	}
}
