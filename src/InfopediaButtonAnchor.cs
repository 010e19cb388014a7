/*
 * Pins the codex button to the top-left corner of the tk2d camera's screen area. It runs once on
 * Start and again through ForceUpdate.
 */
using UnityEngine;

public class InfopediaButtonAnchor : MonoBehaviour {
    public Transform codexButton;

	// Use this for initialization
	void Start () {
        SetupCodexButton();
	}

    public void ForceUpdate()
    {
        SetupCodexButton();
    }

    private void SetupCodexButton()
    {


        if (codexButton == null) return;
        codexButton.gameObject.SetActive(true);
        tk2dCamera camera = GameObject.FindObjectOfType<tk2dCamera>();
        if (camera != null)
        {
            //Position of codex button
            Vector3 newLoc = new Vector3(-camera.ScreenExtents.width / 2f + codexButton.renderer.bounds.extents.x, (camera.ScreenExtents.height / 2f) - codexButton.renderer.bounds.extents.y, codexButton.localPosition.z);
            codexButton.localPosition = newLoc;
        }
    } 
}
