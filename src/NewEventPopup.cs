/*
 * Shows one event's details in a popup, above a grid of all active events sorted by priority.
 * Refresh fills the labels and image, marks the event as viewed, and starts a once-a-second timer
 * whose ticks run updateTime to redraw the countdown and the grid. onViewTapped closes the popup
 * and routes to a screen chosen by the first matching event field, and onURLTapped opens the
 * event's link. Enabling and disabling the object resume and pause the timer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DorvaDex;
using DorvaDex.Data;
using Tyrant.Data;

public class NewEventPopup : Popup
{
    public WebLoadingSprite webimage;
    public tk2dBaseSprite portrait;
    public tk2dTextMesh nameLabel;
    public tk2dTextMesh descLabel;
    public tk2dTextMesh timeLeftLabel;
    public tk2dTextMesh linkLabel;
    public GameObject linkView;
    public GameObject stdView;
    public HomeBaseController controller;
    public StoreController storeController;
    public SwipeGrid eventGrid;

    protected ServiceEventData eventData;
    protected LocalTimer timer;

    public void Refresh(ServiceEventData eventData)
    {
        // During the tutorial nothing is opened and eventData is not replaced.
        if (Managers.Tutorial.InTutorial)
        {
            return;
        }

        OpenPopup();

        this.eventData = eventData;
        // A web image takes precedence, the portrait is used only when WebImage is empty, and
        // neither shows when both are empty.
        if (!string.IsNullOrEmpty(eventData.WebImage))
        {
            webimage.gameObject.SetActive(true);
            portrait.gameObject.SetActive(false);

            webimage.SetSprite(TSprite.UI, string.Empty, eventData.WebImage, true);
        }
        else
        {
            webimage.gameObject.SetActive(false);
            if (!string.IsNullOrEmpty(eventData.Portrait))
            {
                portrait.gameObject.SetActive(true);
                Managers.Sprite.SwapSprite(portrait, TSprite.UI, eventData.Portrait);
            }
            else
            {
                portrait.gameObject.SetActive(false);
            }
        }

        nameLabel.text = string.Empty + eventData.Name;
        descLabel.text = string.Empty + eventData.Desc;
        // Reset to yellow on each refresh, because updateTime turns the label red once an event
        // has finished and that color would otherwise carry over to the next event.
        timeLeftLabel.color = Color.yellow;

        // The standard and link views are mutually exclusive: a non-empty LinkName shows the link
        // view and hides the standard one.
        stdView.SetActive(string.IsNullOrEmpty(eventData.LinkName));
        if(linkView != null) linkView.SetActive(!string.IsNullOrEmpty(eventData.LinkName));
        if(!string.IsNullOrEmpty(eventData.LinkName) && linkLabel != null) linkLabel.text = eventData.LinkName;

        // The timer component is added only once per popup and reused after that; its NotifyMethod
        // string matches the private updateTime method below.
        if (timer == null)
        {
            timer = gameObject.AddComponent<LocalTimer>();
            timer.Interval = 1.0f;
            timer.NotifyMethod = "updateTime";
        }
        timer.StartTimer();

        Managers.Events.setViewedEvent();

        List<DataObject> events = Managers.Events.getActiveEvents();
        // Sorts by descending Priority, since b is compared to a: priorities 1, 5, 3 become 5, 3,
        // 1. The casts assume every active event is a ServiceEventData.
        events.Sort(delegate(DataObject a1, DataObject b1)
        {
            ServiceEventData a = (ServiceEventData)a1;
            ServiceEventData b = (ServiceEventData)b1;
            
            return b.Priority.CompareTo(a.Priority);
        });

        eventGrid.RefreshData(events);
        // Draws the countdown at once instead of waiting for the first timer tick.
        updateTime();
    }

    public int getSelectedEvent()
    {
        return eventData.EventID;
    }

    public void OnEnable()
    {
        if (timer != null)
        {
            timer.StartTimer();
        }
    }

    public void OnDisable()
    {
        if (timer != null)
        {
            timer.StopTimer();
        }
    }

    private void updateTime()
    {
        if (eventData == null)
        {
            return;
        }

        // An EndTime of zero or less means the event has no end, and the countdown label is
        // hidden. For EndTime 1000 at game time 940, 60 seconds are shown.
        if (eventData.EndTime > 0)
        {
            long timeLeft = eventData.EndTime - AbstractManagers.GameTime.seconds;
            if (timeLeft <= 0)
            {
                timeLeftLabel.text = "Event Finished";
                timeLeftLabel.color = Color.red;
            }
            else
            {
                timeLeftLabel.text = FormatUtils.TimeDigital(timeLeft);
            }
            timeLeftLabel.gameObject.SetActive(true);
        }
        else
        {
            timeLeftLabel.gameObject.SetActive(false);
        }

        eventGrid.ForceUpdate();
    }

    /// <summary>
    /// Only the first matching branch runs, in this order: ranking, endless-dungeon type, bundle
    /// package, event box, campaign, then view action.
    /// </summary>
    public void onViewTapped()
    {
        ClosePopup();
        if (!string.IsNullOrEmpty(eventData.RankingID))
        {
            controller.onTapRanking(eventData.RankingID, eventData.RankingIndex);
        }
        else if (eventData.Type == EndlessDungeonManager.EVENT_TYPE)
        {
            Managers.ScreenMgr.EventOverviewPopup.OpenPopup<EventOverviewPopup>().Refresh(eventData);
        }
        else if (eventData.BundlePackage > 0)
        {
            controller.storePopup.OpenPopup();
            storeController.BuyStoreItem(eventData.BundlePackage);
        }
        else if (eventData.EventBox > 0)
        {
            controller.storePopup.OpenPopup();
            storeController.BuyStoreItem(eventData.EventBox);
        }
        else if (eventData.Campaign > 0)
        {
            // A squad that needs repairs is sent to the squads screen with a message instead of
            // being launched on the map.
            if (Managers.Deck.needsRepairs())
            {
                controller.onTapSquads();
                Managers.ScreenMgr.Say("Your squad is currently destroyed and cannot be launched.");
            }
            else
            {
                controller.onTapMap();
                Managers.ScreenMgr.ScreenParams.Add("campaign_id", string.Empty + eventData.Campaign);
            }
        }
        else if (!string.IsNullOrEmpty(eventData.ViewAction))
        {
            // Guild war actions first require guild membership and then the minimum member count.
            // Failing either shows a guild war entry message and skips navigation.
            if (eventData.ViewAction.StartsWith("GuildWar"))
            {
                if (!Managers.Guild.IsInGuild)
                {
                    GuildWarEntryPopup.Instantiate().ShowJoinGuildMessage(eventData);
                    return;
                }
                else if (!Managers.GuildWar.CurrentEvent.HasMinMembers)
                {
                    GuildWarEntryPopup.Instantiate().ShowRecruitMembersMessage(eventData);
                    return;
                }
            }

            MapInputInterface.OverridePreviouslySelectedBattleID(eventData.ViewAction);
            Managers.ScreenMgr.NavigateTo(TScreen.Map);
        }
    }

    public void onURLTapped()
    {
        if (!string.IsNullOrEmpty(eventData.LinkURL))
        {
            Application.OpenURL(eventData.LinkURL);
        }
    }
}
