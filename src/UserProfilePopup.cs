/*
 * Shows the current account beside the account returned in the response, so the player can pick
 * one. Each panel carries the credentials it would log in with.
 */
using UnityEngine;

public class UserProfilePopup : Popup
{
	[SerializeField]
	private UserProfilePanel oldProfile;
	[SerializeField]
	private UserProfilePanel newProfile;
	
	public void open(GetUserAccountResponse response)
	{
		oldProfile.load(response.UserData, Managers.Authentication.UserID, Managers.Authentication.Password);
		newProfile.load(response.NewUserData, response.NewUser, response.NewPassword);
		
		OpenPopup();
		// z is set to -1500 after OpenPopup, keeping x and y.
		transform.position = new Vector3(transform.position.x, transform.position.y, -1500f);
	}
}
