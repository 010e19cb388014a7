/*
 * Fills a swipe grid with the upgrade definitions of the current category, leaving out completed
 * ones while the checkbox is selected. RefreshData rebuilds the whole data source and sorts it
 * with completed upgrades last, then by card rarity, equipment rarity and Order. A category
 * change, a checkbox toggle or an "INITIAL_DATA_UPDATED" message each rebuild the list and set
 * _dirty. A non-empty list in category 1, 2 or 4 also sends a tutorial event.
 */
using System.Collections.Generic;
using UnityEngine;
using DorvaDex;
using DorvaDex.Data;

public class HeliUpgradeList : SwipeGrid {
    public tk2dTextMesh none;
	public CheckBox hideCompletedBox;
	protected int categoryID;

	private void Awake() {
		// The box is selected before the first RefreshData, so completed upgrades start out
		// hidden.
		hideCompletedBox.setSelected(true);

		onDataUpdated();
		Messenger.AddListener("INITIAL_DATA_UPDATED", onDataUpdated);
	}

	private void OnDestroy() {
		Messenger.RemoveListener("INITIAL_DATA_UPDATED", onDataUpdated);
	}

	public int getCount() {
		if ( _dataSource != null ) {
			return _dataSource.Count;
		}
		return 0;
	}

    public void setCategory( int categoryID ) {
        this.categoryID = categoryID;
        this.RefreshData();
        this._dirty = true;
    }

	public void onToggleCheckBox() {
		// Toggles the box and rebuilds right away, since the filter reads the box state inside
		// RefreshData.
		this.hideCompletedBox.setSelected(!this.hideCompletedBox.isSelected());
		this.RefreshData();
		this._dirty = true;
	}

	public void RefreshData() {
		List<DataObject> upgrades = Managers.Upgrade.getUpgradeDefinitions();
		// A new list replaces the data source on each call, so no entries survive from the last
		// category.
		this._dataSource = new List<DataObject>();
        
		foreach ( DataObject data in upgrades ) {
			ServiceUpgradeDefinition def = (ServiceUpgradeDefinition)data;

			// Keeps a definition when its category matches and either the box is cleared or the
			// upgrade is not completed.
			if(def.Category == this.categoryID && (!hideCompletedBox.isSelected() || !Managers.Upgrade.isCompleted(def.UpgradeID))) {
				_dataSource.Add(data);
			}
		}

		_dataSource.Sort( delegate(DataObject a, DataObject b) {
			ServiceUpgradeDefinition d1 = (ServiceUpgradeDefinition)a;
			ServiceUpgradeDefinition d2 = (ServiceUpgradeDefinition)b;

			bool completed1 = Managers.Upgrade.isCompleted(d1.UpgradeID);
			bool completed2 = Managers.Upgrade.isCompleted(d2.UpgradeID);

			// if an upgrade is completed, it goes to the bottom
			if ( completed1 && !completed2 ) {
				return 1;
			}
			else if ( completed2 && !completed1 ) {
				return -1;
			}

			// order by card rarity, then equipment rarity, then by order
			if ( d1.Card != d2.Card ) {
				return Managers.Card.getCardRarity( d1.Card ).CompareTo( Managers.Card.getCardRarity( d2.Card ) );
			}
			else if ( d1.EquipmentID != d2.EquipmentID ) {
				return Managers.Equipment.getEquipmentRarity( d1.EquipmentID ).CompareTo( Managers.Equipment.getEquipmentRarity( d2.EquipmentID ) );
			}
			
			if ( d1.Order < d2.Order ) {
				return -1;
			}
			else if ( d1.Order > d2.Order ) {
				return 1;
			}
			
			return 0;
		} );

		// Tutorial events go only to categories 1, 4 and 2, and only when the filtered list has
		// entries.
		if(_dataSource.Count > 0) {
			if ( categoryID == 1 ) {
				Managers.Tutorial.SendEvent("popup", "researchHeli", "1");
			}
			else if ( categoryID == 4 ) {
				Managers.Tutorial.SendEvent("popup", "researchEquipment", "1");
			}
            else if (categoryID == 2)
            {
                Managers.Tutorial.SendEvent("popup", "researchFusion", "1");
            }

		}
	}

    private void onDataUpdated() {
        RefreshData();
        this._dirty = true;
    }
}
