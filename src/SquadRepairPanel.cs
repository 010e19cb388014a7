/*
 * Shows the current deck's health and repair countdown in a pop-out and lets the player pay to
 * finish repairs. While the panel is enabled, both a one-second LocalTimer and DECK_UPDATED call
 * onUpdateTime to redraw the bar, labels and buttons. When the squad is back within its damage
 * limit and the pop-out is expanded, the panel collapses it and fires OnSquadRepairedCallback. A
 * confirmed rush fires the same callback after rushRepairs.
 */
using System;
using UnityEngine;
using static DorvaDex.AbstractManagers;

public class SquadRepairPanel : MonoBehaviour
{
	[SerializeField]
	private SpendVCWidget spendVCWidget;
	[SerializeField]
	private ProgressBar repairTime;	
	[SerializeField]
	private tk2dTextMesh fullyRepairedTime;
	[SerializeField]
	private tk2dTextMesh squadDamageLabel;
	[SerializeField]
	private GameObject attackButton;
	[SerializeField]
	private tk2dSlicedSprite rushBackground;
	private LocalTimer timer;
	private int rushCost;
	private int deck_id = 1;
	public Action OnSquadRepairedCallback;
	
	private void OnEnable()
	{
		deck_id = Managers.Deck.CurrentDeckID;
		Messenger.AddListener("DECK_UPDATED", onUpdateTime);
		
		if ( timer == null ) {
			timer = gameObject.AddComponent<LocalTimer>();
			timer.Interval = (1f);
			timer.NotifyMethod = "onUpdateTime";
		}
		timer.StartTimer();
		
		onUpdateTime();
	}
	
	private void OnDisable()
	{
		if ( timer != null ) {
			Messenger.RemoveListener("DECK_UPDATED", onUpdateTime);
			timer.StopTimer();
		}
		
		StopAllCoroutines();
	}
	
	public void onUpdateTime()
	{
		ServiceDeckData deck = Managers.Deck.GetDeckByID(deck_id);
		int currentDamage = Managers.Deck.getCurrentDamage(deck_id);
		int maxDamage = deck.MaxDamage;
		// Seconds until repairs end; zero or below clears both countdown labels.
		int repairTime = (int) (deck.RepairEndTime - GameTime.seconds);
		
		this.repairTime.gameObject.SetActive(true);
		// Damage above MaxDamage counts as destroyed. With a max of 100, damage 130 gives an empty
		// bar and "Destroyed: 30 damage". Damage 40 gives a bar at 60/100 and "Squad Health:
		// 60/100".
		if ( currentDamage > maxDamage ) {
			this.repairTime.SetValue(0, maxDamage);
			this.repairTime.SetText("Destroyed: " + (currentDamage - maxDamage) + " damage");
		}
		else {
			this.repairTime.SetValue(maxDamage - currentDamage, maxDamage);
			this.repairTime.SetText("Squad Health: " + (maxDamage - currentDamage) + "/" + maxDamage);
		}
		
		if ( repairTime > 0 ) {
			squadDamageLabel.text = "Fully repaired in " + FormatUtils.TimeFull(repairTime);
			if ( fullyRepairedTime != null ) {
				fullyRepairedTime.text = squadDamageLabel.text;
			}
		}
		else {
			squadDamageLabel.text = string.Empty;
			if ( fullyRepairedTime != null ) {
				fullyRepairedTime.text = string.Empty;
			}
		}
		
		
		// Only a destroyed squad shows the pay widget, priced from the remaining seconds;
		// otherwise the attack button is shown.
		if ( currentDamage > maxDamage ) {
			spendVCWidget.gameObject.SetActive(true);
			rushCost = Managers.Store.getSpeedUpCost(repairTime);
			spendVCWidget.SetCost( rushCost );
		}
		else {
            NavBarPopout navPopout = GetComponent<NavBarPopout>();
			if ( navPopout != null && navPopout.IsExpanded ) {
				navPopout.Default();
				if( OnSquadRepairedCallback != null)
				{
					OnSquadRepairedCallback();
				}
			}
			
			attackButton.SetActive(true);
			spendVCWidget.gameObject.SetActive(false);
		}
	}
	
	public int getDeckID() {
		return deck_id;
	}
	
	private void OnRefreshTapped()
	{
		// Ignored while the component is disabled. rushCost is the price from the latest
		// onUpdateTime, and onConfirmRush runs once the spend goes through.
		if ( !enabled ) {
			return;
		}
		
		spendVCWidget.TrySpend("Repairs", rushCost, onConfirmRush, "Speed Up", "Speed up");
	}
	
	private void onConfirmRush()
	{
		Managers.Deck.rushRepairs ( deck_id );
		
		if( OnSquadRepairedCallback != null)
		{
			OnSquadRepairedCallback();
		}
	}
}
