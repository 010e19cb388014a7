/*
 * Kicks this object back along its local z and returns it, repeating numTimes times. activate
 * moves it by -distance over a quarter of duration. iTween then calls deactivate, which moves it
 * back to the saved position over the full duration. finish then clears the flag and starts the
 * next kick, so numTimes 3 gives three kicks.
 */
using UnityEngine;
using System.Collections;

public class RecoilEffect : MonoBehaviour {
    private Vector3 center;
    private bool recoiling;

    private float distance;
    private float duration;
    private int numTimes;

    public void activate(float distance, float duration, int numTimes) {
        // Ignores calls while a kick is still running, so overlapping calls do not shift the saved
        // center.
        if (recoiling) {
            return;
        }
        recoiling = true;

        center = transform.localPosition;
        this.distance = distance;
        this.duration = duration;
        this.numTimes = numTimes;

        Hashtable paramHash = new Hashtable();
        paramHash.Add("amount", new Vector3(0, 0, -distance));
        paramHash.Add("time", duration / 4);
        paramHash.Add("oncompletetarget", gameObject);
        paramHash.Add("oncomplete", "deactivate");

        iTween.MoveBy(gameObject, paramHash);
    }

    public void deactivate() {
        Hashtable paramHash = new Hashtable();
        paramHash.Add("position", center);
        paramHash.Add("islocal", true);
        paramHash.Add("time", duration);
        paramHash.Add("oncompletetarget", gameObject);
        paramHash.Add("oncomplete", "finish");

        iTween.MoveTo(gameObject, paramHash);
    }

    public void finish() {
        recoiling = false;
        if (numTimes > 1) {
            activate(distance, duration, numTimes - 1);
        }
    }
}
