using UnityEngine;
using System.Collections;

public class FPSLabel : MonoBehaviour {
	private tk2dTextMesh fpsLabel;
	
	private float accum = 0; 
	private int frames = 0; 
    	
	// Use this for initialization
	private void Start () {
		// Only counts and displays in dev mode; Update still accumulates otherwise.
		if(AppInfo.DevMode) {
			this.fpsLabel = this.gameObject.GetComponent<tk2dTextMesh>();
			this.StartCoroutine(FPS());
		}
	}
	
	// Update is called once per frame
	private void Update () {
        // Sums the per-frame rate scaled by timeScale; a paused game adds zero.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
	}
	
    private IEnumerator FPS() {
        while(true){
            // Display the fps and reset every half second
			float fps =  accum / frames;
            this.fpsLabel.text = "FPS: " + Mathf.RoundToInt(fps);
			this.fpsLabel.Commit();
			accum = 0;
			frames = 0;
			
            yield return new WaitForSeconds(0.5f);
        }
    }
}
