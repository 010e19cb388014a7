/*
 * Popup that shows the commander's equipment thumbnail for a positive equipment id, and shows the
 * no-equipment label for zero or negative ids.
 */
using UnityEngine;

public class CommanderEquipmentPopup : Popup
{
	[SerializeField]
	private EquipmentThumbnail equipmentThumbnail;
	[SerializeField]
	private GameObject noEquipmentLabel;

	public void showEquipment(int equipment_id) {
		if (equipment_id > 0) {
			equipmentThumbnail.Load(equipment_id);
			noEquipmentLabel.SetActive(false);
			equipmentThumbnail.gameObject.SetActive(true);
		}
		else {
			noEquipmentLabel.SetActive(true);
			equipmentThumbnail.gameObject.SetActive(false);
		}
	}
}
