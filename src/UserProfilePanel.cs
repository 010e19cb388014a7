/*
 * Shows one account's name, level, credits and tokens, and keeps that account's login. Tapping the
 * panel sets those credentials on the authentication manager and finishes authentication as that
 * account.
 */
using UnityEngine;

public class UserProfilePanel : MonoBehaviour
{	
	[SerializeField]
	private tk2dTextMesh nameLabel;
	[SerializeField]
	private tk2dTextMesh levelLabel;
	[SerializeField]
	private tk2dTextMesh creditsLabel;
	[SerializeField]
	private tk2dTextMesh vcLabel;
	
	private string user;
	private string password;
	
	public void load(ServiceUserData data, string user, string password)
	{
		nameLabel.text = data.Name;
		
		// Example: level 12 shows as "Level 12".
		levelLabel.text = "Level "+data.Level;
		
		creditsLabel.text = "" + data.Money;
		
		vcLabel.text = "" + data.Tokens;
		
		this.user = user;
		this.password = password;
	}
	
	void onTapProfile()
	{
		Managers.Authentication.UserID = user;
		Managers.Authentication.Password = password;
		Managers.Authentication.FinishAuthentication();
	}
}
