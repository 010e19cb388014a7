/*
 * Whenever it is enabled, writes the client version prefixed with "v" into a tk2dTextMesh on the
 * same object, if one is present.
 */
using UnityEngine;

public class ClientVersionLabel : MonoBehaviour {

	void OnEnable () {
		var label = gameObject.GetComponent<tk2dTextMesh>();
		if (label != null) {
			label.text = "v" + AppInfo.CLIENT_VERSION;
		}
	}
}
