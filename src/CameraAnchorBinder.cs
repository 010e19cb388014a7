using UnityEngine;

[AddComponentMenu("Tyrant/UI/Camera Anchor Binder")]
public class CameraAnchorBinder : MonoBehaviour {
	
	// Use this for initialization
	private void Awake () {
		tk2dCameraAnchor anchor = gameObject.GetComponent<tk2dCameraAnchor>();
		if(anchor != null) {
			anchor.AnchorCamera = Managers.ScreenMgr.ActiveCamera.camera;
		}	
	}
	
	// Use this for initialization
	private void Start () {
	
	}
	
	// Update is called once per frame
	private void Update () {
	
	}
}
