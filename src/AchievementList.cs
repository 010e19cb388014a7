/*
 * Feeds the achievement swipe grid. At creation and on every ACHIEVEMENTS_UPDATED message, it
 * reloads achievements from the achievement manager, sorts them and sets _dirty.
 */
using DorvaDex.Data;

public class AchievementList : SwipeGrid {

    //-----------------------------------------------------------------
    public tk2dTextMesh none;

	//-----------------------------------------------------------------
	void Awake() {
		Messenger.AddListener("ACHIEVEMENTS_UPDATED", onDataUpdated);

		// Loading here gives the grid data without waiting for the first message.
		onDataUpdated();
	}

	//-----------------------------------------------------------------
	void OnDestroy() {
		try {
			Messenger.RemoveListener("ACHIEVEMENTS_UPDATED", onDataUpdated);
		} catch {}
	}

    //-----------------------------------------------------------------
    public int getCount() {
        // Returns 0 until a data source has been loaded.
        if (_dataSource != null) {
            return _dataSource.Count;
        }
        return 0;
    }

    //-----------------------------------------------------------------
    public void RefreshData() {
    }

	//-----------------------------------------------------------------
	private void onDataUpdated() {
        _dataSource = Managers.Achievement.getAchievements();
        // A null result leaves _dataSource null and _dirty unchanged.
        if (_dataSource == null) {
            return;
        }
        // Complete entries come first, then larger endTime, then achievement_id ascending. For
        // example, two incomplete entries with endTime 0 and 100 sort as the 100 one first.
        _dataSource.Sort(delegate (DataObject i1, DataObject i2) {
            ServiceAchievementData i1c = (ServiceAchievementData)i1;
            ServiceAchievementData i2c = (ServiceAchievementData)i2;
            if (i1c.isComplete() != i2c.isComplete()) {
                return i2c.isComplete().CompareTo(i1c.isComplete());
            }
            else if (i1c.endTime != i2c.endTime) {
                return i2c.endTime.CompareTo(i1c.endTime);
            }
            return i1c.achievement_id.CompareTo(i2c.achievement_id);
        });

        _dirty = true;
	}
}
