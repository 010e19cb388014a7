/*
 * Shows unclaimed raid rewards in a sliding grid. LoadRewardsIfNecessary opens the popup only when
 * rewards exist. After each claim, HandleRewards reloads the list and closes the popup once it is
 * empty.
 */
using UnityEngine;
using DorvaDex.Data;
using System.Collections.Generic;

public class RewardsPopup : Popup
{
    [SerializeField] private RewardElement element;
    [SerializeField] private SlideGrid rewardsGrid;
    [SerializeField] private NewUnitPopup newUnitPopup;

    public void LoadRewardsIfNecessary()
    {
        List<DataObject> rewards = Managers.Raid.GetRaidRewards();
        if (rewards.Count == 0)
            return;

        this.OpenPopup();

        // The grid is emptied before it is refilled, so rows from an earlier visit do not remain.
        this.rewardsGrid.EmptyData();

        this.rewardsGrid.gameObject.SetActive(true);
        this.rewardsGrid.RefreshData(rewards);
        this.rewardsGrid.ForceUpdate();
    }

    public void OpenRewardPopup(APIResponse response)
    {
    }

    public void HandleRewards(APIResponse response)
    {
        // Called back by RewardElement after a claim request, so the list is read again from the
        // raid manager.
        List<DataObject> rewards = Managers.Raid.GetRaidRewards();
        if(rewards.Count == 0)
        {
            this.ClosePopup();
        }
        this.rewardsGrid.RefreshData(rewards);
        this.rewardsGrid.ForceUpdate();
    }
}
