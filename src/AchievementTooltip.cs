/*
 * Briefly shows the first achievement in the manager's list, labelled complete or current, and
 * then fades out. open reloads it and does nothing while the same entry is still first. When the
 * list is empty the object is turned off.
 */
using UnityEngine;
using System.Collections.Generic;


public class AchievementTooltip : MonoBehaviour
{
    public tk2dTextMesh statusLabel;
    public tk2dTextMesh nameLabel;

    public FadeChildren fader;

    private ServiceAchievementData data;
    /// <summary>
    /// Seconds left before the fade-out starts; 0 or less means no countdown.
    /// </summary>
    private float timeLeft;

    public float duration=5f;

    protected void Awake()
    {
    }

    void OnDestroy()
    {
        try
        {
        }
        catch { }
    }
    void Update()
    {
        // The fade-out is started once, on the frame the countdown crosses zero.
        if(timeLeft > 0 )
        {
            timeLeft -= Time.deltaTime;
            if(timeLeft <= 0)
            {
                fader.fade(1,0,2,true);
            }
        }
    }
    public void onDataUpdated()
    {
        open();

    }
    public void open()
    {
        List<DorvaDex.Data.DataObject> achievements = Managers.Achievement.getAchievements();

        if(achievements.Count <= 0  )
        {
            gameObject.SetActive(false);
            return;
        }

        // Returns early when the first entry is the one already shown, so repeated updates don't
        // restart the fade or timer.
        if(data == (ServiceAchievementData)achievements[0])
        {
            return;
        }

        data = (ServiceAchievementData)achievements[0];

        if (data.progress >= data.max_progress)
        {
            statusLabel.color = Color.yellow;
            statusLabel.text = "Objective Complete";
        }
        else
        {
            statusLabel.color = Color.grey;
            statusLabel.text = "Current Objective";
        }
        fader.fade(0, 1, 1);
        nameLabel.text = data.name;
        gameObject.SetActive(true);
        // Restarts the visible time to duration seconds (5 by default).
        timeLeft = duration;
    }
}
