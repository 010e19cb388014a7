/*
 * Surrender confirmation popup. OK plays the tap sound, closes the popup and broadcasts the
 * surrender-confirmed message. Cancel only closes it. setDamage chooses the warning text shown
 * beforehand.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Combat/Surrender Popup")]
public class CombatSurrenderPopup : Popup
{
	[SerializeField]
	private tk2dTextMesh damageLabel;
	[SerializeField]
	private tk2dTextMesh descLabel;
	
	public void OKButtonTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		ClosePopup();
		Messenger.Broadcast("COMBAT_SURRENDER_CONFIRMED");
	}

	public void CancelButtonTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		ClosePopup();
	}

	public void setDamage(int damage) {
		// Only positive damage adds the retreat warning and shows the damage label; zero or
		// negative damage hides that label.
		if (damage > 0) {
			descLabel.text = "You will forfeit this battle.\nYour squad will take additional damage during the retreat.";
			damageLabel.text = "" + damage + " Damage";
			damageLabel.gameObject.SetActive(true);
		}else{
			descLabel.text = "You will forfeit this battle.";
			damageLabel.gameObject.SetActive(false);
		}
	}
}
