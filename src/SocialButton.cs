/*
 * Shows a sign-in icon that matches whether Social.localUser is authenticated, refreshing it on
 * start, on enable and about once a second. On Amazon builds the object hides itself instead. A
 * tap opens the achievements UI when signed in and otherwise starts authentication.
 */
using UnityEngine;


public class SocialButton : MonoBehaviour
{
	[SerializeField] private tk2dSprite sprite;

	private float timer = 0;

	private void Start()
	{
		refreshDisplay(); 
	}


	private void OnEnable()
	{
		refreshDisplay();
	}

	private void Update()
	{
		// The timer starts at 0, so the first Update refreshes at once and then once every second.
		timer -= Time.deltaTime;
		if( timer < 0 )
		{
			timer = 1;
			refreshDisplay();
		}
	}


	private bool isLoggedIn()
	{
		return (Social.localUser != null) && Social.localUser.authenticated;
	}


	public void refreshDisplay()
	{
		if (AppInfo.IsAmazonBuild) {
			// Deactivating stops Update, so the object stays hidden until something else activates
			// it.
			gameObject.SetActive (false);
			return;
		}


		if (isLoggedIn()) {
			Managers.Sprite.SwapSprite (sprite, TSprite.UI, "googleplay_on");
		} else {
			Managers.Sprite.SwapSprite (sprite, TSprite.UI, "googleplay_off");
		}

		gameObject.SetActive (true);
	}


	public void onTap()
	{
		if( isLoggedIn() )
		{
			Social.ShowAchievementsUI();
		}
		else
		{
			Social.localUser.Authenticate(OnAuthCB);
		}
	}



	private void OnAuthCB( bool result )
	{
		Debug.Log("GPG Got Login Response: " + result + " - ID " + Social.localUser.id );
	}
}
