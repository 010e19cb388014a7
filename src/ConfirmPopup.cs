/*
 * A popup with a message and accept and cancel labels that runs an optional callback on accept.
 * openConfirm fills in the labels and opens the popup, and OKTapped closes it through the screen
 * manager before invoking the callback.
 */
using DorvaDex;
using UnityEngine;

public class ConfirmPopup : Popup {
	[SerializeField]
	private tk2dTextMesh textLabel;
	
	[SerializeField]
	private tk2dTextMesh acceptLabel;
	
	[SerializeField]
	private tk2dTextMesh cancelLabel;
	
	protected System.Action _confirmCallback;
	
	public override void OpenPopup(string titleText, string detailText) {
		// The two-string override routes into openConfirm, so a plain OpenPopup call still gets
		// the OK and Cancel button texts.
		openConfirm(titleText, detailText, "OK", "Cancel");
	}
	
	public void openConfirm(string title, string text, string acceptText = "OK", string cancelText = "Cancel") {
		setTitle(title);	
		textLabel.text = text;
		acceptLabel.text = acceptText;
		cancelLabel.text = cancelText;
		
		OpenPopup();
	}
	
	public void setConfirmCallback(System.Action callback) {
		_confirmCallback = callback;
	}
	
	public void OKTapped() {
		Managers.ScreenMgr.Close(this);
		
		// The callback stays set after it fires, so it runs again on a later accept unless it is
		// replaced.
		if(_confirmCallback != null) {
			_confirmCallback();
		}
	}
}
