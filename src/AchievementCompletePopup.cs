/*
 * Shows a reward popup for achievements completed in a batch. The ACHIEVEMENTS_COMPLETED message
 * delivers a list that onDataUpdated stores and consumes from the front. Entries with a gold or wb
 * reward open the popup, and entries with neither are dropped without display. Closing the popup
 * calls onDataUpdated again on the stored list, so queued rewards appear one after another until
 * the list is empty.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

public class AchievementCompletePopup : Popup {
    public tk2dTextMesh NameLabel;
    public tk2dTextMesh GoldLabel;
    public tk2dTextMesh WarBondLabel;

    private List<DataObject> dataList;

    public AudioClip completedSound;

    //-----------------------------------------------------------------
    protected override void Awake() {
        base.Awake();

        // The listener is added here and removed in OnDestroy, so a destroyed popup stops
        // receiving the message.
        Messenger<List<DataObject>>.AddListener("ACHIEVEMENTS_COMPLETED", onDataUpdated);
    }

    //-----------------------------------------------------------------
    void OnDestroy() {
        // Any exception from removal is ignored so teardown continues.
        try {
            Messenger<List<DataObject>>.RemoveListener("ACHIEVEMENTS_COMPLETED", onDataUpdated);
        }
        catch { }
    }
    //-----------------------------------------------------------------
    public override void OpenPopup() {
		base.OpenPopup ();

		Managers.Audio.PlaySound("objective_complete");
    }

	//-----------------------------------------------------------------
	public override void ClosePopup() {
		base.ClosePopup ();

		if (dataList != null && dataList.Count > 0) {
			onDataUpdated(dataList);
		}
	}

    //-----------------------------------------------------------------
    public void LoadAchievement(ServiceAchievementData data) {
        // Both reward labels start hidden and only positive amounts reveal them, so an amount from
        // an earlier achievement never lingers.
        WarBondLabel.gameObject.SetActive(false);
        GoldLabel.gameObject.SetActive(false);

        // If this check fails, only the name is cleared and the popup stays closed.
        if (data) {
            Managers.Audio.PlaySound(completedSound);
            NameLabel.text = data.name;
            if (data.gold > 0) {
                GoldLabel.text = "" + data.gold;
                GoldLabel.gameObject.SetActive(true);
            }
            if (data.wb > 0) {
                WarBondLabel.text = "" + data.wb;
                WarBondLabel.gameObject.SetActive(true);
            }
            OpenPopup();
        }
        else {
            NameLabel.text = string.Empty;
        }
    }

    //-----------------------------------------------------------------
    private void onDataUpdated(List<DataObject> dataList) {
        this.dataList = dataList;
        if (dataList != null && dataList.Count > 0) {
            // Removal changes the list instance received with the message, which is also the one
            // stored in dataList.
            ServiceAchievementData data = dataList[0] as ServiceAchievementData;
            // Example: with [A (gold 0, wb 0), B (gold 50)], A is removed and the recursion shows
            // B and removes it. Closing then finds the list empty.
            if (data.gold > 0 || data.wb > 0) {
                LoadAchievement(data);
                dataList.Remove(data);
            }
            else {
                dataList.Remove(data);
                onDataUpdated(dataList);
            }
        }
    }
}
