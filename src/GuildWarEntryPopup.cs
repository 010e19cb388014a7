/*
 * Tells the player to join a guild or recruit members for a guild war event. Each Show method
 * picks the event data, sets the banner, and then writes the title and message.
 */
using UnityEngine;

public class GuildWarEntryPopup : Popup
{
	[SerializeField]
    private WebLoadingSprite guildBanner;

	[SerializeField]
	private tk2dBaseSprite portrait;
    
	[SerializeField]
	private tk2dTextMesh title;
	
	[SerializeField]
	private tk2dTextMesh description;

    private ServiceEventData eventData;

    /// <summary>
    /// Loads the prefab from Resources, opens it through the popup manager and returns its
    /// component.
    /// </summary>
    public static GuildWarEntryPopup Instantiate() {
        return DorvaDex.AbstractManagers.Popup.LoadPopup(Resources.Load<GameObject>("Popups/GuildWarEntryPopup")).GetComponent<GuildWarEntryPopup>();
    }
	
    /// <summary>
    /// A web image is preferred over a portrait sprite; with neither, both are hidden. eventData
    /// must be set before this runs.
    /// </summary>
    void SetupBanner() {
        if(!string.IsNullOrEmpty(eventData.WebImage)) {
            guildBanner.gameObject.SetActive(true);
            portrait.gameObject.SetActive(false);
            guildBanner.ResetSprite(TSprite.UI, string.Empty, eventData.WebImage, true);
        } else {
            guildBanner.gameObject.SetActive(false);
            if(!string.IsNullOrEmpty(eventData.Portrait)) {
                portrait.gameObject.SetActive(true);
                Managers.Sprite.SwapSprite(portrait, TSprite.UI, eventData.Portrait);
            } else {
                portrait.gameObject.SetActive(false);
            }
        }
    }

    public void ShowJoinGuildMessage(ServiceEventData _eventData = null) {
        // With no argument, the event is looked up by the current guild war event's ID.
        eventData = _eventData ?? Managers.Events.FindEvent(Managers.GuildWar.CurrentEvent.EventID);

        SetupBanner();

        title.text = "Join a guild!";
        description.text = Managers.GuildWar.JoinGuildMessage;
    }

    public void ShowRecruitMembersMessage(ServiceEventData _eventData = null) {
        eventData = _eventData ?? Managers.Events.FindEvent(Managers.GuildWar.CurrentEvent.EventID);
        
        SetupBanner();
        
        title.text = "Recruit more members!";
        description.text = Managers.GuildWar.RecruitMembersMessage;
    }
	
	void OnReadMoreTapped()
    {
        // Opens the link only when the event has one.
        if (!string.IsNullOrEmpty(eventData.LinkURL))
            Application.OpenURL(eventData.LinkURL);
    }

    void OnViewGuildTapped() {
        Managers.ScreenMgr.NavigateTo(TScreen.Guild);
    }
}
