/*
 * At Start, reparents this object under the serialized parent if one is assigned.
 */
using UnityEngine;

public class AttachOnStart : MonoBehaviour {
	[SerializeField]
	private Transform parent;

	
	// Use this for initialization
	void Start () {
		if(parent != null) {
			this.transform.parent = parent;
		}
		
	}
}
