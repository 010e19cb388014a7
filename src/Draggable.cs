using UnityEngine;

/// <summary>
/// A general purpose drag and drop utility to facilitate dragging and
/// dropping 2D and 3D objects around game UIs.
/// </summary>
[AddComponentMenu("Tyrant/Behavior/Draggable")]
public class Draggable : MonoBehaviour
{
	/// <summary>
	/// A list of <see cref="DropOutlet.ZoneID"/> values that this draggable
	/// is allowed to be dropped into.
	/// </summary>
	public string[] AllowedDropZones;

	/// <summary>
	/// The z-position to set this draggable at when it is being dragged.
	/// </summary>
	public int zDragPos = -900;

	/// <summary>
	/// DropOutlet.WillReceiveItem reads AllowedDropZones.Length, so the array must not be null.
	/// Matching uses exact string equality.
	/// </summary>
	void Awake() {
	}
	
	
	// Use this for initialization
	void Start() {
	}
	
	
	// Update is called once per frame
	void Update() {
	}
}
