/*
 * Shows the player's guild war defeat marks and victory counts and offers a paid retry. Show and
 * Hide switch this panel on and the listed other elements off, or the reverse, and the enabled
 * flag gates the retry tap. Status messages refresh marks and victories while the component is
 * enabled.
 */
using UnityEngine;

public class GuildWarStrikes : MonoBehaviour {
	[SerializeField] SpendVCWidget spendVCWidget;
	[SerializeField] GameObject resetDefeatsWidget;
	[SerializeField] tk2dTextMesh resetDefeatsText;
	[SerializeField] tk2dTextMesh resetDefeatsCostText;
	[SerializeField] tk2dTextMesh victoriesCurrent, victoriesBest;
	
	[SerializeField] GameObject guildWarStrikes;
	[SerializeField] GameObject[] strikeMarks;
	[SerializeField] GameObject[] hiddenElements;
	
	void OnEnable() {
		Messenger.AddListener("GUILD_WAR_STATUS_UPDATED", OnGuildWarStatusUpdated);
	}
	
	void OnDisable() {
		Messenger.RemoveListener("GUILD_WAR_STATUS_UPDATED", OnGuildWarStatusUpdated);
	}
	
	void OnGuildWarStatusUpdated() {
		// The first MyDefeats marks are shown; e.g. 2 defeats with 3 marks shows the first two.
		for (int i = 0; i < strikeMarks.Length; i++) {
			strikeMarks[i].SetActive(i < Managers.GuildWar.CurrentMatch.MyDefeats);	
		}
		victoriesCurrent.text = "Victories: " + Managers.GuildWar.CurrentMatch.MyKills;
		victoriesBest.text = "Best: " + Managers.GuildWar.CurrentMatch.MyKillsBest;
	}
	
	public void Show() {
		this.enabled = true;
		guildWarStrikes.SetActive(true);
		resetDefeatsWidget.SetActive(true);
		resetDefeatsText.text = "Try Again";
		if (Managers.GuildWar.CurrentEvent != null)
			spendVCWidget.SetCost(Managers.GuildWar.CurrentEvent.RetryCost);
		
		for (int i = 0; i < hiddenElements.Length; i++) {
			hiddenElements[i].SetActive(false);
		}
		for (int i = 0; i < strikeMarks.Length; i++) {
			strikeMarks[i].SetActive(i < Managers.GuildWar.CurrentMatch.MyDefeats);	
		}
	}
	
	public void Hide() {
		this.enabled = false;
		guildWarStrikes.SetActive(false);
		for (int i = 0; i < hiddenElements.Length; i++) {
			hiddenElements[i].SetActive(true);
		}
	}

	void OnRefreshTapped() {
		// Taps are ignored while the panel is hidden.
		if (!this.enabled) {
			return;
		}

		// With enough WarBonds the player confirms before the reset is broadcast; otherwise the
		// shortfall is requested, e.g. cost 50 with 20 owned requests 30.
		if (Managers.Player.WarBonds >= Managers.GuildWar.CurrentEvent.RetryCost) {
			Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(()=> {
				Messenger.Broadcast("GUILD_WAR_RESET_RIVALS_REQUESTED");
			});

			Managers.ScreenMgr.ConfirmPopup.openConfirm("Try Again?", 
				"Attempt to beat your best score! Spend " + Managers.GuildWar.CurrentEvent.RetryCost + " Volt Coins to try again?", "OK", "Cancel");
		} else {

			Messenger<int>.Broadcast("PREMIUM_CURRENCY_REQUESTED", Managers.GuildWar.CurrentEvent.RetryCost - Managers.Player.WarBonds);
		}
	}
}
