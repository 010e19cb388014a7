/*
 * One reward tier cell in a RewardList grid. Each UpdateElement call picks the background and
 * dimmer from the grid's IsInFlux flag and the reward's Earned flag, colors the two costs, and
 * shows at most one of item, unit or crate. It also stores the tap action that OnTappedBox runs.
 * The crate case borrows a mesh from the shared pool, and that mesh is returned when the cell is
 * bound to new data.
 */
using UnityEngine;
using System;
using DorvaDex;
using DorvaDex.Data;

public class RewardBox : SwipeElement
{
    [SerializeField]
    private tk2dSlicedSprite background;

    [SerializeField]
    private tk2dSlicedSprite foregroundDimmer;

    [SerializeField]
    private tk2dSpriteReference bgQualified;

    [SerializeField]
    private tk2dSpriteReference bgEarned;

    [SerializeField]
    private tk2dSpriteReference bgMissed;

    [SerializeField]
    private tk2dSpriteReference bgDefault;

    [SerializeField]
    private UnitInfoThumbnail unit;

    [SerializeField]
    private EquipmentThumbnail item;

    [SerializeField]
    private GameObject crate;

    [SerializeField]
    private Cost primary;

    [SerializeField]
    private Cost secondary;

    [SerializeField]
    private tk2dSpriteReference currencyIcon;

    [SerializeField]
    private tk2dSpriteReference lockIcon;

    [SerializeField]
    private tk2dTextMesh tierName;

    /// <summary>
    /// Serializable so each value label and icon pair can be assigned in the inspector.
    /// </summary>
    [Serializable]
    private struct Cost
    {
        [SerializeField]
        private tk2dTextMesh value;

        [SerializeField]
        private tk2dSprite icon;

        public tk2dTextMesh Value { get { return value; } }
        public tk2dSprite Icon { get { return icon; } }
    }

    private ServiceClaimRewardData rewardData;
    private GameObject mesh;
    private bool isLocked = false;
    private Action onTapCallback;

    /// <summary>
    /// Casts the owning grid, so this element only works inside a RewardList.
    /// </summary>
    private bool IsInFlux { get { return ((RewardList)Grid).IsInFlux; } }

    public override void UpdateElement(int index, DataObject data)
    {
        _index = index;
        rewardData = data as ServiceClaimRewardData;
        isLocked = false;
        // While in flux nothing is dimmed and earned tiers get the qualified background.
        // Afterwards, missed tiers are dimmed and get the missed background.
        if (IsInFlux)
        {
            foregroundDimmer.gameObject.SetActive(false);
            (rewardData.Earned ? bgQualified : bgDefault).AssignToSprite(background);
        }
        else
        {
            foregroundDimmer.gameObject.SetActive(!rewardData.Earned);
            (rewardData.Earned ? bgEarned : bgMissed).AssignToSprite(background);
        }

        tierName.text = "Tier " + rewardData.Tier;

        primary.Value.text = rewardData.PrimaryCost.ToString();
        // Each cost turns red when its requirement is not reached; both flags start as true in
        // ServiceClaimRewardData.
        primary.Value.color = rewardData.PrimaryCostReached ? Color.white : Color.red;
        secondary.Value.text = rewardData.SecondaryCost.ToString();
        secondary.Value.color = rewardData.SecondaryCostReached ? Color.white : Color.red;

        // Cells are rebound to new data, so the previous crate mesh goes back to the pool before
        // the new content is chosen.
        if (mesh != null)
        {
            Managers.meshPool.releaseMesh(mesh);
            mesh = null;
        }

        item.gameObject.SetActive(false);
        unit.gameObject.SetActive(false);
        crate.gameObject.SetActive(false);

        // ItemID wins over UnitID, which wins over Model.
        if (rewardData.ItemID > 0)
        {
            item.Load(rewardData.ItemID);
            item.gameObject.SetActive(true);
            // The callbacks read the rewardData field, not a copy, so a tap uses whichever reward
            // the cell holds at that moment.
            onTapCallback = delegate { Managers.ScreenMgr.InfopediaPopup.OpenItem(rewardData.ItemID); };
        }
        else if (rewardData.UnitID > 0)
        {
            unit.LoadCard(new ServiceCardData(rewardData.UnitID));
            unit.gameObject.SetActive(true);
            onTapCallback = delegate { Managers.ScreenMgr.InfopediaPopup.OpenUnit(rewardData.UnitID); };
        }
        else if (!String.IsNullOrEmpty(rewardData.Model))
        {
            mesh = Managers.meshPool.getMesh("crate/" + rewardData.Model, "crate/basic_crate");

            // The pooled mesh is reset under the crate's UnitTransform child so it sits exactly on
            // that anchor.
            mesh.transform.parent = crate.transform.FindChild("UnitTransform");
            mesh.transform.localScale = Vector3.one;
            mesh.transform.localPosition = Vector3.zero;
            mesh.transform.localRotation = Quaternion.identity;
            crate.gameObject.SetActive(true);
            onTapCallback = delegate
            {
                CrateContentsPopup.Instance.gameObject.SetActive(true);
                var grid = CrateContentsPopup.Instance.GetComponentInChildren<PagedGrid>();
            };
        }
    }

    public void OnTappedBox()
    {
        if (onTapCallback != null)
        {
            onTapCallback();
        }
    }
}
