/*
 * Keeps the client's copy of guild war state: whether a war is running, the current event, its
 * matches and battles, three ranking boards and two prompt strings the server can replace.
 * OnAPIResponse refreshes all of this from each API response. It sends one Messenger broadcast
 * when any event field changed and another when any ranking board changed, so listeners can
 * re-read the properties. The request methods start the Service coroutines or hand them back, and
 * do not read their results here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildWarManager : GameManager
{
    public const string MaxDefeatsMessage = "You have suffered too many defeats!";
    public const string AlreadyDefeated = "You have acheived victory over this opponent!";
    public const string SearchingForOpponent = "Unable to launch while searching for an opponent.";

    private bool isWarActive = false;
    private ServiceGuildWarEventData currentEvent;
    private List<ServiceGuildWarMatchData> matches;
    private List<ServiceGuildWarBattleData> battles;
    private ServiceRankingBoardData localRankings;
    private ServiceRankingBoardData globalRankings;
    private ServiceRankingBoardData memberRankings;
    private string joinGuildMessage = "You must join a guild to participate.";
    private string recruitMembersMessage = "Your guild does not have enough members to participate.";

    public bool IsWarActive { get { return isWarActive; } }
    public ServiceGuildWarEventData CurrentEvent { get { return currentEvent; } }
    public List<ServiceGuildWarMatchData> Matches { get { return matches; } }
    /// <summary>
    /// The last entry of matches counts as the current one, e.g. with three matches this returns
    /// matches[2]; it returns null when the list is null or empty.
    /// </summary>
    public ServiceGuildWarMatchData CurrentMatch { get { return matches == null || matches.Count == 0 ? null : matches[matches.Count - 1]; } }
    public List<ServiceGuildWarBattleData> Battles { get { return battles; } }
    public ServiceRankingBoardData LocalRankings { get { return localRankings; } }
    public ServiceRankingBoardData GlobalRankings { get { return globalRankings; } }
    public ServiceRankingBoardData MemberRankings { get { return memberRankings; } }
    public string JoinGuildMessage { get { return joinGuildMessage; } }
    public string RecruitMembersMessage { get { return recruitMembersMessage; } }

    public override void Startup()
    {
        _status = TManagerStatus.Started;
    }

    public override void Shutdown()
    {
        _status = TManagerStatus.Shutdown;
    }

    public override void OnAPIResponse(DorvaDex.Data.JSONObject json)
    {
        // Using |= rather than || means a true result from one FieldValue call does not skip the
        // later calls, so all four fields are read on every response.
        bool eventChanged = false;
        eventChanged |= json.FieldValue("guild_war_active", out isWarActive, isWarActive);
        eventChanged |= json.FieldValue<ServiceGuildWarEventData>("guild_war_event_data", out currentEvent, currentEvent);
        eventChanged |= json.FieldValue<ServiceGuildWarBattleData>("guild_war_battles", ref battles);
        eventChanged |= json.FieldValue<ServiceGuildWarMatchData>("guild_war_matches", ref matches);

        if (eventChanged)
        {
            Messenger.Broadcast("GUILD_WAR_STATUS_UPDATED");
        }

        // Rankings use their own flag, so an update that touches only rankings does not fire
        // GUILD_WAR_STATUS_UPDATED.
        bool rankingsChanged = false;
        rankingsChanged |= json.FieldValue<ServiceRankingBoardData>("guild_war_local_rankings", out localRankings);
        rankingsChanged |= json.FieldValue<ServiceRankingBoardData>("guild_war_global_rankings", out globalRankings);
        rankingsChanged |= json.FieldValue<ServiceRankingBoardData>("guild_war_member_rankings", out memberRankings);

        if (rankingsChanged)
        {
            Messenger.Broadcast("GUILD_WAR_RANKINGS_UPDATED");
        }

        // The results of these two calls are not checked, so a changed prompt string triggers no
        // broadcast.
        json.FieldValue("guild_war_join_guild_msg", out joinGuildMessage, joinGuildMessage);
        json.FieldValue("guild_war_recruit_msg", out recruitMembersMessage, recruitMembersMessage);
    }

    /// <summary>
    /// Returns the coroutine without starting it; the caller must run it, unlike
    /// GetGuildWarRankings, which starts its own.
    /// </summary>
    public IEnumerator GetGuildWarStatus()
    {
        return Service.GetGuildWarStatus();
    }

    public IEnumerator ResetGuildWarRivals()
    {
        return Service.ResetGuildWarRivals();
    }

    public void GetGuildWarRankings()
    {
        StartCoroutine(Service.GetGuildWarRankings());
    }

    public void ClaimRewards()
    {
        // Reads CurrentEvent with no null check, so it assumes a response has already supplied
        // guild_war_event_data.
        if (CurrentEvent.HasRewardsToClaim)
        {
            StartCoroutine(Service.ClaimGuildWarRewards());
        }
    }
}
