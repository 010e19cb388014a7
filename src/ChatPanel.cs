/*
 * Runs a chat panel for one room. Each frame it asks the chat manager to poll that room, and the
 * log text comes back through a registered callback. Tapping the input opens the on-screen
 * keyboard, and live edits are trimmed to fit the label. The confirmed text is cleaned, stored and
 * sent right away, then cleared.
 */
using UnityEngine;

public class ChatPanel : MonoBehaviour {
	[SerializeField]
	private tk2dTextMesh chatLog;
	
	[SerializeField]
	private tk2dTextMesh chatLabel;
	
	[SerializeField]
	private string room_id;
	private string message;
	
	
	// Use this for initialization
	void Start () {
		Managers.Chat.setCallback(room_id, new CallbackChatUpdated(this.onChatUpdated));
	}
	
	// Update is called once per frame
	void Update () {
		Managers.Chat.updateChat(room_id);
	}
	
	public void onChatUpdated(string chatText) {
		chatLog.text = chatText;
	}
	
	public void onChatMessageConfirmed(string message) {
		Debug.Log("Sending chat message=" + message);
		
		// Square brackets are removed and each caret is doubled before the text is shown or sent;
		// for example "a[b]^" becomes "ab^^".
		message = message.Replace("[", string.Empty);
		message = message.Replace("]", string.Empty);
		message = message.Replace("^", "^^");
		
		// The parameter shadows the field, so the field has to be written through this.
		this.message = message;
		chatLabel.text = message;
		
		if(message != null && message.Length > 0) {
			this.onSendMessage();
		}
	}
	
	public void onSendMessage() {
		if(string.IsNullOrEmpty(this.message)) {
			return;
		}

		Managers.Chat.sendChat(room_id, message);
		
		// Both the stored message and the label are cleared, so a second onSendMessage call sends
		// nothing.
		chatLabel.text = message = string.Empty;
		chatLabel.Commit();
	}
	
	public void onChatInputTapped() {
		Managers.ScreenMgr.keyboard.openKeyboard(string.Empty, new KeyboardUtil.CallbackUpdateKeyboard(this.onChatMessageUpdated), new KeyboardUtil.CallbackCompleteKeyboard(this.onChatMessageConfirmed), new KeyboardUtil.CallbackKeyboardPosition(this.onKeyboardPositionUpdated), null, 125);
	}
	
	public void onChatMessageUpdated(string message, string cursor) {
		// Only the last 30 characters are kept. After that, two leading characters are dropped at
		// a time until the estimated width is at most 300 units. The cursor is appended after
		// measuring, so its width is not counted.
		if(message.Length > 30) {
			message = message.Substring(message.Length - 30);
		}
		
		bool tooWide = true;
		while(tooWide) {
			if(chatLabel.GetEstimatedMeshBoundsForString(message).size.x > 300f) {
				message = message.Substring(2);
			} else {
				tooWide = false;
			}
		}
		
		chatLabel.text = message + cursor;
	}
	
	public void onKeyboardPositionUpdated(Rect keyboardArea) {
		// Moves the panel up by the keyboard's height and resets X and Z to zero.
		this.transform.localPosition = new Vector3(0f, keyboardArea.height, 0f);
	}
}
