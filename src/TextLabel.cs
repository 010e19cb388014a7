/*
 * A label on a text mesh found in Awake. SetText can word-wrap text to TextWidth before showing
 * it, and subclasses can override both steps.
 */
using UnityEngine;
using Tyrant.Utils;

[AddComponentMenu ("Tyrant/UI/Text Label")]
public class TextLabel : MonoBehaviour
{
	public bool WordWrap = true;
	public int TextWidth = 300;
	protected tk2dTextMesh _textSlot;

	public string text
	{
		get { return _textSlot != null ? _textSlot.text : string.Empty; }
	}
	
	protected virtual void Awake ()
	{
		_textSlot = GetComponent<tk2dTextMesh> ();
	}
	
	protected virtual void Start ()
	{
	}
	
	protected virtual void Update ()
	{
	}
	
	protected virtual string FormatToWidth (string text)
	{
		if (!WordWrap)
		{
			return text;
		}
		// The wrap uses the font's widest glyph, scaled by the mesh's x scale, as the width of
		// each character.
		float wordWidth = _textSlot.font.largestWidth * _textSlot.scale.x;
		return ScreenUtil.FormatToWidth (text, wordWidth, TextWidth);
	}
	
	public virtual void SetText (string text)
	{
		// If Awake found no text mesh, SetText does nothing.
		if (_textSlot == null)
		{
			return;
		}
		_textSlot.text = FormatToWidth (text);
	}
}
