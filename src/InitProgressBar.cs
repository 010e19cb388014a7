/*
 * Shows and updates a progress bar out of 100 on each "INIT_PROGRESS" message, and logs any value
 * lower than the previous one.
 */
using UnityEngine;
using Tyrant;

public class InitProgressBar : MonoBehaviour
{
    public ProgressBar progress;

    private int lastVal;

    private void Awake()
    {
		progress.SetValue(0, 100);
        Messenger<int>.AddListener("INIT_PROGRESS", onInitUpdate);
    }

    void OnDisable()
    {
        Messenger<int>.RemoveListener("INIT_PROGRESS", onInitUpdate);
    }

	public void onInitUpdate(int val)
	{
        if (val < lastVal)
        {
            UnityEngine.Debug.Log("Init value = " +val);
        }

        lastVal = val;
        // The handler reactivates the object, so the bar reappears on every update.
        gameObject.SetActive(true);
		progress.SetValue(val, 100);
	}
}
