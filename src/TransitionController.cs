/*
 * Sets up a multi-step account transition screen from the player's name and linked credentials,
 * and handles its two buttons.
 */
using UnityEngine;

public class TransitionController : MonoBehaviour
{	
	public KongButton kongButton;
	
	public tk2dTextMesh step1Text;
	public tk2dTextMesh step2Text;
	public tk2dButton step2Button;
	
	public tk2dTextMesh step3Text;
	public tk2dTextMesh playerName;
	
	void Start()
	{
		playerName.text = Managers.Player.PlayerName;
		
		// With linked credentials, step 1 shows as done and the step 2 button is enabled. Without
		// them, steps 2 and 3 are greyed and the button is disabled.
		if (Managers.Player.hasKongCreds)
		{
			step1Text.color = Color.green;
			step1Text.text = "Kongregate account linked";
			step2Button.enabled = true;
		}
		else
		{
			step2Text.color = Color.grey;
			step3Text.color = Color.grey;
			
			step2Button.enabled = false;
		}
	}
	
	public void onKongTapped()
	{
		kongButton.OnKongButton();
	}
	
	public void onOpenTapped()
	{
		string bundleId = "YOUR_ANDROID_BUNDLE_ID";
		
		// Opens an Android web view on an address built from the bundle id.
		EtceteraAndroid.showWebView("https://play.google.com/store/apps/details?id="+bundleId);
	}
}
