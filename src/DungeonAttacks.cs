/*
 * Shows how many endless dungeon attempts are left and, when none are left, a recharge countdown
 * and a paid refill offer. Show enables the component, so OnEnable subscribes Refresh to
 * "DUNGEON_UPDATED" and starts a one-second LocalTimer that calls UpdateDungeonTime by name; Hide
 * disables it, and OnDisable undoes both. Each refresh rereads the current dungeon event from
 * Managers.EndlessDungeon and does nothing when there is none. Tapping refill asks the spend
 * widget to confirm, then OnConfirmRush requests the refill.
 */
using System;
using static DorvaDex.AbstractManagers;
using UnityEngine;

public class DungeonAttacks : MonoBehaviour
{
	[SerializeField]
	private SpendVCWidget spendVCWidget;

	[SerializeField]
	private GameObject getMoreAttacksWidget;

	[SerializeField]
	private tk2dTextMesh currentAttacksLabel;

	[SerializeField]
	private GameObject dungeonAttacks;

	[SerializeField]
	private tk2dTextMesh attackTimerLabel;

	[SerializeField]
	private tk2dSprite attackIcon;

	[SerializeField]
	private SpendVCWidget spendWidget;

	private LocalTimer timer;

	private int numAttempts;

	private int refillCost;

	private void OnEnable()
	{
		Messenger.AddListener("DUNGEON_UPDATED", new Callback(this.Refresh));
		// The timer component is added only once and reused across enable cycles.
		if (this.timer == null)
		{
			this.timer = base.gameObject.AddComponent<LocalTimer>();
			this.timer.Interval = 1f;
			this.timer.NotifyMethod = "UpdateDungeonTime";
		}
		this.timer.StartTimer();
	}

	private void OnDisable()
	{
		Messenger.RemoveListener("DUNGEON_UPDATED", new Callback(this.Refresh));
		if (this.timer != null)
		{
			this.timer.StopTimer();
		}
	}

	private void OnAttackStatusUpdated(int numAttempts)
	{
		string name = "Attempt";
		ServiceEventData dungeonEvent = Managers.EndlessDungeon.GetDungeonEvent();
		if (dungeonEvent != null)
		{
			name = dungeonEvent.AttackName;
		}
		// Builds text such as "3 Attempts" or "1 Attempt", where only a count of exactly 1 drops
		// the "s".
		this.currentAttacksLabel.text = string.Concat(new object[]
		{
			string.Empty,
			numAttempts,
			" ",
			name,
			(numAttempts != 1) ? "s" : string.Empty
		});
	}

	public void Refresh()
	{
		ServiceEventData dungeonEvent = Managers.EndlessDungeon.GetDungeonEvent();
		if (dungeonEvent != null)
		{
			this.Show(dungeonEvent.BattleData.NumAttempts, dungeonEvent.BattleData.RefillCost);
			this.attackIcon.SetSprite(dungeonEvent.PointsIcon);
		}
	}

	public void Show(int numAttempts, int refillCost)
	{
		base.enabled = true;
		this.dungeonAttacks.SetActive(true);
		this.refillCost = refillCost;
		this.spendWidget.SetCost(refillCost);
		// The numAttempts passed in only sets this first state; UpdateDungeonTime then sets
		// visibility again from the recharged count.
		this.spendWidget.gameObject.SetActive(numAttempts <= 0);
		this.UpdateDungeonTime();
	}

	private void UpdateDungeonTime()
	{
		ServiceEventData dungeonEvent = Managers.EndlessDungeon.GetDungeonEvent();
		if (dungeonEvent == null)
		{
			return;
		}
		this.numAttempts = dungeonEvent.BattleData.GetNumAttemptsWithRecharge();
		this.OnAttackStatusUpdated(this.numAttempts);
		this.spendWidget.gameObject.SetActive(this.numAttempts <= 0);
		if (this.numAttempts <= 0)
		{
			// Seconds until the next recharge are truncated to a whole number before formatting.
			int secondsToRecharge = (int)(dungeonEvent.BattleData.GetNextUpdateTime() - GameTime.seconds);
			this.attackTimerLabel.text = "Next: " + FormatUtils.TimeConcise(secondsToRecharge, 2);
			this.attackTimerLabel.gameObject.SetActive(true);
		}
		else
		{
			this.attackTimerLabel.gameObject.SetActive(false);
		}
	}

	public void Hide()
	{
		base.enabled = false;
		this.dungeonAttacks.SetActive(false);
	}

	public void OnRefreshTapped()
	{
		ServiceEventData dungeonEvent = Managers.EndlessDungeon.GetDungeonEvent();
		string dungeonName = (dungeonEvent == null) ? "Gauntlet" : dungeonEvent.Name;
		string myActionLabel = (dungeonEvent == null) ? "Retry" : dungeonEvent.RetryName;
		// Checking enabled lets taps do nothing after Hide.
		if (this.enabled)
		{
			// Without an event the prompt falls back to "Gauntlet" and "Retry".
			this.spendWidget.TrySpend(dungeonName, this.refillCost, new Action(this.OnConfirmRush), "Try Again", myActionLabel);
		}
	}

	public void OnConfirmRush()
	{
		Managers.EndlessDungeon.RefillAttempt();
	}

	public int getNumAttempts()
	{
		return this.numAttempts;
	}
}
