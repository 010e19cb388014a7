/*
 * Shows one league reward inside a swipe list. UpdateElement reads the cell's Entry JSON
 * (tier_req, cost, item_id, unit_id or model, and end_time) to choose a locked or priced display,
 * show exactly one of the item, unit or crate visuals, and build the tap action. A LocalTimer
 * added on the first enable calls onUpdateTime every second to refresh the expiry label.
 * OnTappedReward shows a lock notice or a purchase confirmation that claims the reward by id, and
 * OnTappedBox runs the tap action built for the current content.
 */
using static DorvaDex.AbstractManagers;
using DorvaDex.Data;
using System;
using System.Collections.Generic;
using UnityEngine;
using DorvaDex;

public class LeagueRewardBox : SwipeElement
{
    [SerializeField]
    private UnitInfoThumbnail unit;
    [SerializeField]
    private EquipmentThumbnail item;
    [SerializeField]
    private GameObject crate;
    [SerializeField]
    private tk2dTextMesh costValue;
    [SerializeField]
    private tk2dSprite icon;
    [SerializeField]
    private tk2dSpriteReference currencyIcon;

    [SerializeField]
    private tk2dSpriteReference lockIcon;

    [SerializeField]
    private tk2dTextMesh endTimeLabel;

    /// <summary>
    /// Set fresh by each UpdateElement call. When true, it replaces the cost display and purchase
    /// with a lock notice.
    /// </summary>
    private bool isLocked;
    private int tierReq;
    private int cost;
    /// <summary>
    /// A mesh from the shared pool, held only for crate rewards and released before the cell shows
    /// other content.
    /// </summary>
    private GameObject mesh;
    private ServiceLeagueRewardData rewardData;
    private double endTime;
    private LocalTimer timer;
    /// <summary>
    /// Built by UpdateElement for the current content type. It stays null until an item, unit or
    /// model field has been seen.
    /// </summary>
    private Action onTapCallback;

    private void OnEnable()
    {
        // The timer is added once and reused on later enables. It calls onUpdateTime by name every
        // second, so renaming that method stops the countdown.
        if (timer == null)
        {
            timer = this.gameObject.AddComponent<LocalTimer>();
            timer.Interval = 1f;
            timer.NotifyMethod = "onUpdateTime";
        }
        timer.StartTimer();
    }

    private void OnDisable()
    {
        if (timer != null)
        {
            timer.StopTimer();
        }
    }

    public override void UpdateElement(int index, DataObject data)
    {
        this._index = index;
        this.rewardData = data as ServiceLeagueRewardData;

        // listItem and Entry refer to the same JSON, so both names read the same fields.
        JSONObject listItem = this.Entry;

        // Reset on every call because cells are reused; otherwise a previous entry's lock or price
        // would carry over.
        this.isLocked = false;
        this.cost = 0;
        JSONObject field;

        if (this.Entry.TryGetField("tier_req", out field))
        {
            this.tierReq = field.IntValue;
            // Locked when the player's tier number is greater than the required one. For example,
            // tier 3 against a requirement of 2 is locked.
            this.isLocked = Managers.League.PlayerLeagueData.tier > this.tierReq;

            if (this.isLocked)
            {
                costValue.text = Managers.League[this.tierReq].name;
                costValue.color = Managers.League[this.tierReq].color;

                lockIcon.AssignToSprite(icon);
            }
        }

        // Locked rows skip pricing and keep a cost of 0. The price turns red when the player has
        // too few tokens, for example 40 tokens against a cost of 50.
        if (this.Entry.TryGetField("cost", out field) && !this.isLocked)
        {
            this.cost = field.IntValue;
            this.costValue.text = field.IntValue.ToString();
            this.costValue.color = (Managers.League.PlayerLeagueData.tokens < field.IntValue) ? Color.red : Color.white;
            this.currencyIcon.AssignToSprite(icon);
        }

        if (this.mesh != null)
        {
            // The previous crate mesh goes back to the pool before this cell shows new content.
            Managers.meshPool.releaseMesh(this.mesh);
            this.mesh = null;
        }

        // All three visuals are hidden first. Then item_id takes precedence over unit_id, and
        // unit_id over model.
        this.item.gameObject.SetActive(false);
        this.unit.gameObject.SetActive(false);
        this.crate.gameObject.SetActive(false);

        if (listItem.TryGetField("item_id", out field))
        {
            int equipId = field.IntValue;

            this.item.Load(field.IntValue);
            this.item.gameObject.SetActive(true);

            // The id is copied into a local, so the closure keeps this entry's value even after
            // field is reused.
            this.onTapCallback = () =>
            {
                Managers.ScreenMgr.InfopediaPopup.OpenItem(equipId);
            };
        }
        else if (listItem.TryGetField("unit_id", out field))
        {
            int unitId = field.IntValue;
            this.unit.LoadCard(new ServiceCardData(field.IntValue, null));
            this.unit.gameObject.SetActive(true);

            this.onTapCallback = () =>
            {
                Managers.ScreenMgr.InfopediaPopup.OpenUnit(unitId);
            };
        }
        else if (listItem.TryGetField("model", out field))
        {
            // The crate mesh is parented under the crate's UnitTransform child and reset, so it
            // sits at that anchor.
            this.mesh = Managers.meshPool.getMesh("crate/" + field.StringValue, "crate/basic_crate");
            this.mesh.transform.parent = this.crate.transform.FindChild("UnitTransform");
            this.mesh.transform.localScale = Vector3.one;
            this.mesh.transform.localPosition = Vector3.zero;
            this.mesh.transform.localRotation = Quaternion.identity;
            this.crate.gameObject.SetActive(true);

            this.onTapCallback = () =>
            {
                CrateContentsPopup.Instance.gameObject.SetActive(true);
                PagedGrid grid = CrateContentsPopup.Instance.GetComponentInChildren<PagedGrid>();

                // The grid reads the first element of the entry's units list. It gets one null
                // placeholder per child of that content, and opening the crate claims the reward
                // by its id.
                grid.Contents = this.Entry.GetField("units").list[0] as JSONObject;
                grid.RefreshData(new List<DataObject>(new DataObject[grid.Contents.numChildren]));

                grid.enabled = true;
                CrateContentsPopup.Instance.OpenCrateCallback = delegate
                {
                    Managers.League.ClaimLeagueReward(Entry.GetField("id").IntValue, null);
                };

                CrateContentsPopup.Instance.OpenPopup(rewardData, Managers.League[this.tierReq].name);
            };
        }

        this.endTime = 0;
        // Without end_time, endTime stays 0 and the expiry label is hidden.
        if (listItem.TryGetField("end_time", out field))
        {
            this.endTime = field.LongValue;
        }

        this.onUpdateTime();
    }

    private void onUpdateTime()
    {
        if (this.endTimeLabel == null) return;
        if (!this.gameObject.activeSelf) return;

        if (this.endTime > 0)
        {
            this.endTimeLabel.gameObject.SetActive(true);
            // The remaining time is endTime minus the current game time. For example, 7200 seconds
            // ahead passes 7200 to TimeBallpark.
            this.endTimeLabel.text = "Expires in " + FormatUtils.TimeBallpark((long)(endTime - GameTime.seconds));
        }
        else
        {
            this.endTimeLabel.gameObject.SetActive(false);
        }
    }

    public void OnTappedReward()
    {
        if (this.isLocked)
        {
            Managers.ScreenMgr.ConfirmPopup.openConfirm("Locked!", "Move up the rankings to earn your spot in the " + Managers.League[this.tierReq].name + " tier", "OK", "Cancel");
        }
        else
        {
            // The claim is registered as the confirm callback, so it runs only if the player
            // accepts the dialog.
            Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(delegate
            {
                Managers.League.ClaimLeagueReward(Entry.GetField("id").IntValue, null);
            });
            Managers.ScreenMgr.ConfirmPopup.openConfirm("Buy Unit", "Would you like to spend " + this.cost + " tokens to buy this unit?", "OK", "Cancel");
        }
    }

    public void OnTappedBox()
    {
        if (this.onTapCallback == null) return;

        this.onTapCallback();
    }
}
