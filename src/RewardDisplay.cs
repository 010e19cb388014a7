/*
 * End-of-battle reward panel. Refresh first hides everything. It then shows the gold and SP slots
 * only for positive amounts, and shows the item grid only when items exist. Finally it updates the
 * level bar from the player's XP within the current level. The bar is shown only after a Refresh
 * that passed positive xp.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Tyrant/Combat/Reward Display")]
public class RewardDisplay : MonoBehaviour
{
	public GameObject GoldReward;
	public GameObject SPReward;
	public RewardLabel GoldTextSlot;
	public RewardLabel SPTextSlot;

	public ProgressBar LevelBar;
	public tk2dTextMesh LevelLabel;

	public ItemGrid itemGrid;
	
	protected int level;
	protected float xp;

	void Start() {
		updateLevel();
	}

	void Update()
	{
	}
	
	public void init()
	{
		updateLevel();
	}

	public void HideAll()
	{
		LevelBar.gameObject.SetActive(false);
		GoldReward.gameObject.SetActive(false);		
		SPReward.gameObject.SetActive(false);
	}

	public void Refresh(List<int> cards, int gold, List<ServiceItemData> items)
	{
		// This overload passes zero for SP and xp, so the SP slot and the level bar stay hidden.
		Refresh(cards, gold, 0, 0, 0, 0.0f, items);
	}


	protected void updateLevel() {
		// Progress is measured within the level. For example, XP 1500, BaseXP 1000 and NextXP 2000
		// give 500 / 1000.
		int xp = Managers.Player.XP - Managers.Player.BaseXP;
		int nextXp = Managers.Player.NextXP - Managers.Player.BaseXP;
		// With no positive span to the next level, the bar is hidden and the label is left as it
		// was.
		if (nextXp <= 0) {
			LevelBar.gameObject.SetActive(false);
			return;
		}

		// After a level-up the bar is reset to zero without animation, so the animated fill starts
		// from empty rather than from the old level's value.
		if (Managers.Player.Level > level) {
			LevelBar.SetAnimation(false);
			LevelBar.SetValue(0, nextXp);
		}
		level = Managers.Player.Level;
		// Start and init run with the field xp still 0, so the bar stays hidden until a Refresh
		// passes positive xp.
		LevelBar.gameObject.SetActive(this.xp > 0);
		LevelBar.SetAnimation(true);
		LevelBar.SetValue(xp, nextXp);
		LevelBar.SetText("" + xp + " / " + nextXp);
		LevelLabel.text = "Level " + Managers.Player.Level;
	}
	
	public void Refresh(List<int> cards, int gold, int arenaRating, int trophyRating, int sp, float xp, List<ServiceItemData> items)
	{
		HideAll();

		SetRewardSlot(GoldTextSlot, null, gold, GoldReward);

		if (items != null && items.Count > 0) {
			itemGrid.loadItems(items);
			itemGrid.gameObject.SetActive(true);
		}
		else {
			itemGrid.gameObject.SetActive(false);
		}

		this.xp = xp;
		updateLevel();
		SetRewardSlot(SPTextSlot, null, sp, SPReward);
	}

	private void SetRewardSlot(RewardLabel textSlot, string iconSpriteName, int rewardValue, GameObject obj)
	{
		if(textSlot != null)
		{
			if(rewardValue > 0)
			{
				obj.gameObject.SetActive(true);
				textSlot.setValue(rewardValue);
			}
			else
			{				
				obj.gameObject.SetActive(false);
			}
		}
	}
}
