/*
 * A popup that shows a league reward crate's cost and toggles a lock button by comparing the
 * player's league tier with the crate's required tier. The instance registers itself in Awake and
 * starts hidden. Callers reach it through Instance and pass the reward data to OpenPopup.
 */
using DorvaDex;
using UnityEngine;

public class CrateContentsPopup : Popup
{
    [SerializeField]
    private tk2dTextMesh costLabel;

    [SerializeField]
    private GameObject lockButton;

    private ServiceLeagueRewardData rewardData;

    public System.Action OpenCrateCallback;

    static CrateContentsPopup instance = null;

    public static CrateContentsPopup Instance
    {
        get { return CrateContentsPopup.instance; }
    }

    protected override void Awake()
    {
        // The instance is registered before base.Awake and deactivation, so Instance is set even
        // though the object starts inactive; a later instance replaces an earlier one.
        CrateContentsPopup.instance = this;
        base.Awake();
        this.gameObject.SetActive(false);
    }

    private void OpenCrate()
    {
        ClosePopup();
        OpenCrateCallback();
    }

    public void OpenPopup(ServiceLeagueRewardData rewardData, string name)
    {
        this.rewardData = rewardData;
        base.OpenPopup(name, string.Empty);
        
        costLabel.text = string.Empty + rewardData.cost;
        // The lock button shows only when the player's tier number is strictly greater than
        // tier_req. For example, tier 3 against tier_req 2 shows it, and tier 2 does not.
        if (Managers.League.PlayerLeagueData.tier > rewardData.tier_req)
        {
            lockButton.SetActive(true);
        }
        else
        {
            lockButton.SetActive(false);
        }
    }

}
