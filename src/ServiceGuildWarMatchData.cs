/*
 * Score and timing for one guild war match: defeats, kill counts, guild names, end time and
 * result. Duration and IsInProgress read MatchStartTime from the guild war manager's current
 * event, so that event must be set. The result comes from the "result" field, and when it is
 * missing it is worked out from the kill counts.
 */
using static DorvaDex.AbstractManagers;
using DorvaDex.Data;
using System;
using UnityEngine;

public class ServiceGuildWarMatchData : ServiceData
{
    public readonly int ID;
    public readonly int MyDefeats;
    public readonly int MyKills;
    public readonly int MyKillsBest;
    public readonly int UsKills;
    public readonly int ThemKills;
    public readonly long EndTime;

    public readonly string UsName = string.Empty;
    public readonly string ThemName = string.Empty;

    public ServiceGuildWarMatchData(JSONObject json) : base(json)
    {
        json.FieldValue("id", out ID, 0);
        json.FieldValue("my_defeats", out MyDefeats, 0);
        json.FieldValue("my_kills", out MyKills, 0);
        json.FieldValue("my_kills_best", out MyKillsBest, 0);
        json.FieldValue("us_kills", out UsKills, 0);
        json.FieldValue("them_kills", out ThemKills, 0);
        // UsKills and ThemKills are already parsed by this point, so the default uses them. A tie
        // such as 10 to 10 gives Losing (2), not Winning.
        json.FieldValue("result", out matchResult, UsKills > ThemKills ? (int)Result.Winning : (int)Result.Losing);
        json.FieldValue("us_name", out UsName, string.Empty);
        json.FieldValue("them_name", out ThemName, string.Empty);
        json.FieldValue("end_time", out EndTime, 0L);
    }

    public enum Result
    {
        Missed = 0,
        Winning = 1,
        Losing = 2
    }
    private readonly int matchResult;

    /// <summary>
    /// Sets fixed names and counts and an end time 300 seconds after the current game time.
    /// matchResult stays 0, which is Missed.
    /// </summary>
    public ServiceGuildWarMatchData()
    {
        MyDefeats = 3;
        UsKills = 456;
        ThemKills = 345;
        UsName = "Good Guy Guild";
        ThemName = "Bad Guy Guild";
        EndTime = GameTime.seconds + 300;
    }

    public override ServiceData Create(JSONObject json)
    {
        return new ServiceGuildWarMatchData(json);
    }

    public long Duration
    {
        // Measured from the current event's match start to this match's end.
        get { return EndTime - Managers.GuildWar.CurrentEvent.MatchStartTime; }
    }

    public long TimeRemaining { get { return EndTime - GameTime.seconds; } }

    public bool IsInProgress
    {
        get { return Managers.GuildWar.CurrentEvent.MatchStartTime <= GameTime.seconds 
              && GameTime.seconds < EndTime; }
    }

    public Result MatchResult
    {
        // Enum.GetValues lists Result in value order 0, 1, 2, so the index equals the value, and
        // matchResult must lie in that range. A value of 1 gives Winning.
        get { return (Result)Enum.GetValues(typeof(Result)).GetValue(matchResult); }
    }
}
