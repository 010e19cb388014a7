/*
 * Fills one row of the raid reward list from a reward record and its battle's data. Tapping the
 * row sends a claim request, and the owning RewardsPopup's HandleRewards is called back to redraw
 * the list.
 */
using UnityEngine;
using DorvaDex.Data;

public class RewardElement : SwipeElement 
{
    [SerializeField] private RewardsPopup popup;
    [SerializeField] private tk2dSprite BossIcon;
    [SerializeField] private tk2dTextMesh BossName;
    [SerializeField] private tk2dTextMesh DamageDealt;

    private ServiceRaidRewardData reward;

    public void OnRewardTapped()
    {
        // Uses the reward stored by the last UpdateElement, so a row has to be filled before it
        // can be tapped.
        Managers.Raid.API_ClaimRaidReward(this.reward.BattleID, this.reward.EventID, new APICallback(this.popup.HandleRewards));
    }

    public override void UpdateElement(int index, DataObject data)
    {
        base.UpdateElement(index, data);

        this.reward = (ServiceRaidRewardData)data;
        // A null slot, or data that is not a raid reward, hides the row instead of drawing it.
        if (this.reward == null) {
            this.gameObject.SetActive(false);
            return;
        }

        ServiceRaidBattleData battle = Managers.Raid.GetBattleData(this.reward.BattleID);
        Managers.Sprite.SwapSprite(this.BossIcon, TSprite.UI, battle.EnemyIcon);
        this.BossName.text = battle.Name;
        this.DamageDealt.text = this.reward.DamageDealt + " dmg";
    }
}
