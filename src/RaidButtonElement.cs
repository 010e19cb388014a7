using UnityEngine;

/// <summary>
/// One raid row in the events grid: it shows the raid's name, ID and locked state, and asks
/// EventInfoPanel to open the raid when tapped.
/// </summary>
public class RaidButtonElement : SwipeElement
{
	public tk2dTextMesh Label;
	public tk2dTextMesh UnlockTime;
	public tk2dBaseSprite UnlockIcon;
	public GameObject Locked;
	
	public EventInfoPanel panel;
	
	private ServiceRaidData _data;
	
	public ServiceRaidData GetData() {
		return _data;
	}
	
	public override void UpdateElement(int index, DorvaDex.Data.DataObject data)
	{
		base.UpdateElement(index, data);
		_data = data as ServiceRaidData;
		Label.text = _data.Name;
		UnlockTime.text = _data.RaidID.ToString();
		// The lock overlay shows only for raids flagged as hidden.
		Locked.SetActive(_data.IsHidden);
			
		//Modify the offset of the Unlock Icon
		Bounds size = Label.GetEstimatedMeshBoundsForString(Label.text);
		Vector3 offset = UnlockIcon.transform.localPosition;
		// Puts the icon 20 units left of the label's estimated text bounds. For example, center 0,
		// label extents 50 and icon extents 10 give x = -80.
		offset.x = size.center.x - (size.extents.x + UnlockIcon.GetBounds().extents.x)-20;
		UnlockIcon.transform.localPosition = offset;
	}
	
	public void onTapped()
	{
		panel.TransitionToRaid(_data);
	}
}
