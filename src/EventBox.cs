/*
 * List cell for one event: it shows the icon, the name, a frame marking the selected event and,
 * for timed events, the time left with a progress bar of elapsed time. A tap loads the event into
 * the event popup.
 */
using UnityEngine;
using DorvaDex.Data;

using DorvaDex;

public class EventBox : SwipeElement
{
    public tk2dSprite icon;
    public tk2dTextMesh nameLabel;
    public tk2dTextMesh timeLeftLabel;
    public NewEventPopup eventPopup;
    public ProgressBar progressBar;

    private ServiceEventData eventData;

    public override void UpdateElement(int index, DorvaDex.Data.DataObject data)
    {
        _index = index;

        eventData = data as ServiceEventData;

        Managers.Sprite.SwapSprite(icon, TSprite.UI, getIcon());
        tk2dSlicedSprite slicedSprite = base.GetComponent<tk2dSlicedSprite>();

        // The selection frame is only drawn when the cell has a sliced sprite.
        if (slicedSprite != null)
        {
            if (eventPopup.getSelectedEvent() == eventData.EventID)
            {
                Managers.Sprite.SwapSprite(slicedSprite, TSprite.UI, "selected_Frame");
            }
            else
            {
                Managers.Sprite.SwapSprite(slicedSprite, TSprite.UI, "reg_frame");
            }
            // The sliced sprite is rebuilt after the sprite swap.
            slicedSprite.Build();
        }
        nameLabel.text = eventData.Name;

        // Only events with an end time show the countdown and progress; others hide both.
        if (eventData.EndTime > 0)
        {
            // Time left is end minus now, and the bar shows elapsed time against total length;
            // e.g. start 0, end 3600, now 900 gives 2700 left and 900/3600.
            int timeLeft = (int)(eventData.EndTime - DorvaDex.AbstractManagers.GameTime.seconds);
            int eventDuration = (int)(eventData.EndTime - eventData.StartTime);
            timeLeftLabel.text = FormatUtils.TimeDigital(timeLeft);
            progressBar.SetValue(eventDuration - timeLeft, eventDuration);
            progressBar.gameObject.SetActive(true);
            timeLeftLabel.gameObject.SetActive(true);
        }
        else
        {
            progressBar.gameObject.SetActive(false);
            timeLeftLabel.gameObject.SetActive(false);
        }
    }

    private string getIcon()
    {
        return eventData.Icon;
    }

    public void OnTappedButton()
    {
        eventPopup.Refresh(eventData);
    }
}
