/*
 * Tracks the player's guild, lists of guilds, invites, recruits and guild bonuses. Most requests
 * start a service coroutine with no callback, and their results return through OnAPIResponse. That
 * method updates only the fields present in the response and broadcasts a matching message. It
 * then shows any result message and forwards the character token to the Kongregate API when one is
 * available.
 */
using DorvaDex.Data;
using System.Collections.Generic;
using Tyrant.Data;
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/Guild Manager")]
public class GuildManager : GameManager
{
    string characterToken;

    public List<ServiceGuildData> topGuilds         { get; private set; }
    public List<ServiceGuildData> recruitingGuilds  { get; private set; }
    public List<ServiceGuildMemberData> recruitsList{ get; private set; }
    /// <summary>
    /// Unlike the other lists this has a public setter, so code outside the manager can replace the
    /// player's guild.
    /// </summary>
    public ServiceGuildData myGuildData             { get; set; }

    public List<ServiceGuildData> guildInvites      { get; private set; }
    public List<ServiceGuildBonusData> bonusList    { get; private set; }

    public string CharacterToken
    {
        get { return characterToken; }
    }

    public bool IsInGuild
    {
        // guild_id is a string parsed on every read and must hold an integer, so "0" counts as not
        // being in a guild.
        get { return (myGuildData != null && int.Parse(myGuildData.guild_id) > 0); }
    }

    public override void Startup()
    {
        _status = TManagerStatus.Started;
    }

    public override void Shutdown()
    {
        _status = TManagerStatus.Shutdown;
    }

    public override void OnAPIResponse(JSONObject response)
    {
        // always grab character token
        if (response.FieldValue("character_token", out characterToken, string.Empty))
        {
            if (KongregateAPI.GetAPI() != null)
                KongregateAPI.GetAPI().Services.SetCharacterToken(characterToken);
        }

        if (response.HasField("faction"))
        {
            // The whole guild object is rebuilt from the response rather than merged.
            myGuildData = new ServiceGuildData(response.GetField("faction"));
            Messenger.Broadcast("MY_GUILD_UPDATED");
        }

        if (response.HasField("guilds"))
        {
            // Top and recruiting guilds share one GUILD_LIST_UPDATED message, so listeners cannot
            // tell which list changed.
            topGuilds = response.ToJSONList<ServiceGuildData>("guilds");
            Messenger.Broadcast("GUILD_LIST_UPDATED");
        }

        if (response.HasField("recruiting_guilds"))
        {
            recruitingGuilds = response.ToJSONList<ServiceGuildData>("recruiting_guilds");
            Messenger.Broadcast("GUILD_LIST_UPDATED");
        }

        if (response.HasField("faction_invites"))
        {
            guildInvites = response.ToJSONList<ServiceGuildData>("faction_invites");
            Messenger.Broadcast("GUILD_INVITES_UPDATED");
        }

        if (response.HasField("user_lfg"))
        {
            // The recruits list raises MY_GUILD_UPDATED, the same message as the guild data
            // itself.
            recruitsList = response.ToJSONList<ServiceGuildMemberData>("user_lfg");
            Messenger.Broadcast("MY_GUILD_UPDATED");
        }

        if (response.HasField("guild_bonus"))
        {
            // No message is broadcast for bonuses; getActivePerksString reads this list when
            // asked.
            bonusList = response.ToJSONList<ServiceGuildBonusData>("guild_bonus");
        }

        // Any response with a non-empty result message shows it, whichever fields it carried.
        ServiceBasicData resultData = new ServiceBasicData(response);
        if (!string.IsNullOrEmpty(resultData.ResultMessage))
        {
            Managers.ScreenMgr.Say(resultData.ResultMessage);
        }
    }

    public void createGuild(string name)
    {
        StartCoroutine(Service.createGuild(name, onCreateGuild));
    }

    public void leaveGuild()
    {
        StartCoroutine(Service.leaveGuild());
        // The guild chat room is cleared at once, before the server confirms the leave.
        Managers.Chat.clearRoom("guild");
    }

    public void setGuildMessage(string message)
    {
        StartCoroutine(Service.setGuildMessage(message));
    }

    public void saveSettings(int recruitmentStatus, int minRating)
    {
        StartCoroutine(Service.setGuildSettings(recruitmentStatus, minRating));
    }

    public void updateGuild()
    {
        StartCoroutine(Service.updateGuild());
    }

    public void kickMember(string member_id)
    {
        StartCoroutine(Service.kickGuildMember(member_id));
    }

    public void promoteMember(string member_id)
    {
        StartCoroutine(Service.promoteGuildMember(member_id));
    }

    public void findRecruits(string name)
    {
        StartCoroutine(Service.findRecruits(name));
    }

    public void joinGuild(string guild_id)
    {
        StartCoroutine(Service.joinGuild(guild_id));
    }

    public void acceptGuildInvite(string guild_id)
    {
        StartCoroutine(Service.acceptGuildInvite(guild_id));
    }

    public void loadTopGuilds()
    {
        StartCoroutine(Service.loadTopGuilds());
    }

    public void loadRecruitingGuilds()
    {
        StartCoroutine(Service.loadRecruitingGuilds());
    }

    public void loadRecruits()
    {
        StartCoroutine(Service.loadRecruits());
    }

    public void invitePlayer(string user_id)
    {
        StartCoroutine(Service.invitePlayer(user_id));
    }

    public bool isGuildLeader()
    {
        if (myGuildData == null)     { return false; }

        if (myGuildData.leader_id.Equals(Managers.Authentication.UserID))
        {
            return true;
        }

        return false;
    }

    public void searchForGuild(string name)
    {
    }

    public ServiceGuildMemberData getGuildMember(string user_id)
    {
        if (myGuildData == null)    { return null; }

        // Returns null when there is no guild or no member with that ID.
        return myGuildData.members.Find(m => m.user_id == user_id);
    }

    public void getGuildMemberDeck(string user_id, APICallback callback)
    {
        StartCoroutine(Service.getGuildMemberDeck(user_id, callback));
    }

    public int getNumActiveMembers()
    {
        if (myGuildData == null)    { return 0; }

        return myGuildData.numActiveMembers;
    }

    public void onCreateGuild(APIResponse response)
    {
        // Only failure is acted on, passing the server's message along with GUILD_NAME_FAILED.
        if (response.Response.Result)
        {

        }
        else
        {
            Messenger<string>.Broadcast("GUILD_NAME_FAILED", response.Response.ResultMessage);
        }
    }

    /// <summary>
    /// Returns "None" only when no bonus list has arrived. With a list but no active perks it
    /// returns an empty string. Active titles A and B give "A\nB".
    /// </summary>
    public string getActivePerksString()
    {
        string str = string.Empty;

        if (bonusList == null) { return "None"; }

        foreach (ServiceGuildBonusData sgbd in bonusList)
        {
            if (sgbd.isActive)
            {
                if (!string.IsNullOrEmpty(str))
                {
                    str += "\n";
                }
                str += sgbd.Title;
            }
        }

        return str;
    }
}
