using UnityEngine;

/// <summary>
/// Provides a helper class for facilitating dragging and dropping by
/// using <see cref="Draggable"/>.
/// <br />
/// <see cref="WillReceiveItem"/> checks whether the item can be dropped here,
/// and <see cref="DropItem"/> sends <see cref="ReceivedItemMessage"/> to the
/// drop outlet target so it can take the appropriate action.
/// </summary>
[AddComponentMenu("Tyrant/Behavior/Drop Outlet")]
public class DropOutlet : MonoBehaviour
{
	/// <summary>
	/// The ID for this drop zone, which clientside scripts can decide how to interpret.
	/// </summary>
	public string ZoneID;
	
	/// <summary>
	/// The object that will receive the <see cref="ReceivedItemMessage"/>.
	/// </summary>
	public GameObject TargetObject;
	
	/// <summary>
	/// The message to pass to the target object if a draggable object has been dropped here.
	/// </summary>
	public string ReceivedItemMessage;

	protected virtual void Awake() {
	}
	
	// Use this for initialization
	protected virtual void Start() {
	}
	
	
	// Update is called once per frame
	protected virtual void Update() {
	}
	
	/// <summary>
	/// Linear scan with exact string equality. An empty AllowedDropZones array is accepted by no
	/// zone.
	/// </summary>
	public virtual bool WillReceiveItem(Draggable item) {
		bool found = false;
		
		for (int i = 0; i < item.AllowedDropZones.Length; ++i) {
			if (ZoneID == item.AllowedDropZones[i]) {
				found = true;
				break;
			}
		}
		
		return found;
	}
	
	/// <summary>
	/// Returns true whether or not the item was accepted; acceptance is known only through
	/// WillReceiveItem. SendMessage expects a receiver for ReceivedItemMessage on TargetObject.
	/// </summary>
	public virtual bool DropItem(Draggable item) {
		if (WillReceiveItem(item)) {
			TargetObject.SendMessage(ReceivedItemMessage, item);
		}
		
		return true;
	}
}
