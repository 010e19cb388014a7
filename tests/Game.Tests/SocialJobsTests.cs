/*
 * Drives the social features through the live managers. Each test starts a game run from the seed,
 * then calls a manager, injects a raw reply or builds a view component, and pumps frames with
 * GameRun.Until until a manager property or a Messenger event shows the answer. Tests that listen
 * for an event add the listener before the call and remove it in a finally block, so a failed
 * assertion leaves no handler behind for later tests. The Launch helpers plant a hidden battle
 * button in a map's private selected-button field, call OnConfirm and wait for COMBAT_STARTED. Run
 * lets a test block until a manager coroutine has finished.
 */
using System;
using System.Collections;
using System.Reflection;
using DorvaDex;
using DorvaDex.Data;
using UnityEngine;
using Xunit;

/// <summary>The social jobs: raids, guild wars, rankings, factions, guilds and chat.</summary>
public class SocialJobsTests
{
    /// <summary>
    /// Every test here starts from this seed file, and the names, ids and counts asserted below
    /// assume it.
    /// </summary>
    private const string Seed = "social.json";

    [Fact]
    public void RaidStatusOrderAndRewardGoThroughTheRaidManager()
    {
        GameRun.Start(Seed);
        ServiceRaidBattleData boss = Managers.Raid.GetBattleData(11);
        Assert.Equal(750, boss.CurrentHealth);
        Assert.Equal("Titan Damage", boss.Rankings.Name);
        Assert.True(Managers.Raid.GetBattleData(12).IsDead);
        // Exactly one reward is pending at the start: the one for battle 12 that is claimed at the
        // end of this test.
        Assert.Single(Managers.Raid.GetRaidRewards());

        // The boss's marker, as the raid view spawns it, runs its frames.
        BattleData bossBattle = new BattleData(boss) { raid_id = 1 };
        // The marker gets its parent, the boss's icon, its battle data and a command tag before
        // any frames run. The empty EngineLoop.Exceptions check afterwards makes an exception in
        // its frame code fail the test.
        BattleButton marker = BattleButton.Instantiate(new GameObject("Nodes").transform, "battle11", bossBattle.IconName);
        marker.battleData = bossBattle;
        marker.SetTagSprite("command");
        GameRun.Frames(0.2f);
        Assert.Empty(EngineLoop.Exceptions);

        // A guild leader's order comes back in the raid status.
        Managers.Raid.SetRaidCommand(11, 2);
        // The order is confirmed only through the status read back, so the test polls until battle
        // 11 reports command 2.
        Assert.True(GameRun.Until(() => Managers.Raid.GetBattleData(11).CommandID == 2));

        APIResponse claimed = null;
        // Claims the reward of battle 12 in raid 1. The callback stores the reply that the next
        // line waits for.
        Managers.Raid.API_ClaimRaidReward(12, 1, r => claimed = r);
        Assert.True(GameRun.Until(() => claimed != null));
        Assert.True(claimed.Response.Result);
        // The claimed reward leaves the list the rewards popup shows.
        Assert.Empty(Managers.Raid.GetRaidRewards());
    }

    [Fact]
    public void RaidLaunchIsRefusedOutsideAGuildAndOnADefeatedBattleElseFought()
    {
        GameRun.Start(Seed);
        // The controller sits on a bare GameObject, so only its launch handling is exercised.
        RaidMapController raidMap = new GameObject("RaidMap").AddComponent<RaidMapController>();
        // Outside a guild every raid battle is locked.
        Assert.Null(Launch(raidMap, 11, 1));

        Managers.Guild.joinGuild("500");
        Assert.True(GameRun.Until(() => Managers.Guild.IsInGuild));
        // Battle 12 is dead, as the first test shows, so it is refused even inside the guild. A
        // one-second wait is enough to see that no combat starts.
        Assert.Null(Launch(raidMap, 12, 1));
        // Live battle 11 gets ten seconds because a real combat start is expected.
        Assert.NotNull(Launch(raidMap, 11, 10));
        Assert.Equal(TCombatType.Raid, Managers.Combat.CombatType);
        Assert.Equal("jungle_sunset", Managers.Combat.mapName);
        Assert.True(GameRun.Until(() => Managers.ScreenMgr.CurrentScreen == TScreen.Combat));
    }

    [Fact]
    public void RaidPollingAsksForAnUpdateOnceTheRaidEnds()
    {
        GameRun.Start(Seed);
        // The injected raid ends three game seconds from now and resets 100 seconds later. After
        // 1.5 seconds of frames the end is still ahead, so NeedsDataRefresh stays false until the
        // end time passes.
        long ending = AbstractManagers.GameTime.seconds + 3;
        AbstractManagers.DispatchAPIResponse(new JSONObject("{\"raids_enabled\":1,\"raids\":[{\"id\":1,\"name\":\"Titan Strike\",\"end_time\":" + ending
            + ",\"reset_time\":" + (ending + 100) + ",\"raid_battle\":{\"raid_battle_id\":[11,12]}}]}"));
        GameRun.Frames(1.5f);
        Assert.False(Managers.Raid.NeedsDataRefresh);
        Assert.True(GameRun.Until(() => Managers.Raid.NeedsDataRefresh));

        // The map's update sends the poll; the server's raid replaces the ended one.
        bool updated = false;
        Callback onStatus = () => updated = true;
        Messenger.AddListener("RAID_STATUS_UPDATED", onStatus);
        try
        {
            Managers.Raid.API_Update();
            // API_Update clears the flag as soon as it sends the poll, before the reply arrives.
            Assert.False(Managers.Raid.NeedsDataRefresh);
            Assert.True(GameRun.Until(() => updated));
        }
        finally
        {
            Messenger.RemoveListener("RAID_STATUS_UPDATED", onStatus);
        }
        // A later end time shows that the server's raid replaced the three-second one. The two
        // seconds of frames that follow check that the new raid does not set the refresh flag
        // again.
        Assert.True(Managers.Raid.getActiveRaid().EndTime > ending);
        GameRun.Frames(2);
        Assert.False(Managers.Raid.NeedsDataRefresh);
    }

    [Fact]
    public void GuildWarStatusRankingsAndRewardClaim()
    {
        GameRun.Start(Seed);
        // GetGuildWarStatus is a coroutine, so Run drives it to its end before the status is read.
        Run(Managers.GuildWar.GetGuildWarStatus());
        Assert.True(Managers.GuildWar.IsWarActive);
        Assert.Equal("Border War", Managers.GuildWar.CurrentEvent.Name);
        Assert.True(Managers.GuildWar.CurrentMatch.IsInProgress);
        // Rival 901 is also the rival whose status the launch test below rewrites.
        Assert.Equal("901", Managers.GuildWar.Battles[0].rivalID);

        bool ranked = false;
        Callback onRankings = () => ranked = true;
        Messenger.AddListener("GUILD_WAR_RANKINGS_UPDATED", onRankings);
        try
        {
            Managers.GuildWar.GetGuildWarRankings();
            Assert.True(GameRun.Until(() => ranked));
        }
        finally
        {
            Messenger.RemoveListener("GUILD_WAR_RANKINGS_UPDATED", onRankings);
        }
        Assert.Equal("Members", Managers.GuildWar.MemberRankings.Name);

        Assert.True(Managers.GuildWar.CurrentEvent.HasRewardsToClaim);
        // The war popup claims as it opens, and stays open while the reply arrives.
        GuildWarPopup.Instantiate();
        // The claim is seen only through HasRewardsToClaim turning false. The extra frames then
        // let the popup handle the reply, and the test checks that nothing was thrown.
        Assert.True(GameRun.Until(() => !Managers.GuildWar.CurrentEvent.HasRewardsToClaim));
        GameRun.Frames(0.2f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void GuildWarLaunchIsRefusedAtTheDefeatLimitAndOnADefeatedRivalElseFought()
    {
        GameRun.Start(Seed);
        Run(Managers.GuildWar.GetGuildWarStatus());
        // The map's handler only; its scene parts stay unbuilt.
        GameObject mapObject = new GameObject("Map");
        // Deactivating the object before AddComponent stops Unity from calling Awake and Start on
        // the controller.
        mapObject.SetActive(false);
        MapController map = mapObject.AddComponent<MapController>();

        const string Match = "{\"id\":1,\"end_time\":4102444800,\"my_defeats\":";
        // With three defeats the launch is refused. The later replies carry two defeats or none,
        // so their outcome depends on the rival's status alone.
        AbstractManagers.DispatchAPIResponse(new JSONObject("{\"guild_war_matches\":[" + Match + "3}]}"));
        Assert.Null(Launch(map, new BattleData(Managers.GuildWar.Battles[0]), 1));

        // Status 1 on rival 901 refuses the launch even though the defeat count is below three.
        AbstractManagers.DispatchAPIResponse(new JSONObject("{\"guild_war_matches\":[" + Match + "2}],"
            + "\"guild_war_battles\":[{\"rival_id\":\"901\",\"location\":1,\"status\":1}]}"));
        Assert.Null(Launch(map, new BattleData(Managers.GuildWar.Battles[0]), 1));

        // This reply carries no match, so the count of two defeats stays, and status 0 lets the
        // launch through.
        AbstractManagers.DispatchAPIResponse(new JSONObject("{\"guild_war_battles\":[{\"rival_id\":\"901\",\"location\":1,\"status\":0}]}"));
        Assert.NotNull(Launch(map, new BattleData(Managers.GuildWar.Battles[0]), 10));
        Assert.Equal(TCombatType.GuildWar, Managers.Combat.CombatType);
    }

    [Fact]
    public void RankingsBoardIsFetchedForTheDominanceButton()
    {
        GameRun.Start(Seed);
        // The board's name is already known before any fetch; the fetch below fills in its
        // rankings.
        Assert.Equal("Dominance", Managers.Achievement.GetBoard("dom").Name);

        ServiceRankingBoardData board = null;
        // The second argument is empty for the dominance board and holds a battle id for the raid
        // board below.
        Managers.Achievement.UpdateRankingBoardData("dom", string.Empty, b => board = b);
        Assert.True(GameRun.Until(() => board != null));
        Assert.Equal(3, board.Rankings.Count);
        Assert.Equal(901, board.GetRankingForUser(901).UserID);
        // The stat comes back as a string, so 900 is compared as text.
        Assert.Equal("900", board.GetRankingForUser(901).Stat);

        // A raid battle's board comes by the same call.
        board = null;
        Managers.Achievement.UpdateRankingBoardData("raid", "11", b => board = b);
        Assert.True(GameRun.Until(() => board != null));
        Assert.Equal("Titan Damage", board.Name);
        Assert.Equal(2, board.Rankings.Count);

        // A board of one ranking holds it.
        board = new ServiceRankingBoardData(new JSONObject(@"{""name"":""Solo"",""data"":[{""user_id"":901,""rank"":1,""stat"":""900""}]}"));
        Assert.Equal("900", board.GetRankingForUser(901).Stat);
    }

    [Fact]
    public void FactionJoinAndLeave()
    {
        GameRun.Start(Seed);
        Assert.Equal(2, Managers.Faction.factions.Count);
        // 0 means no faction: it is the value before joining and the value that leaveFaction
        // returns to.
        Assert.Equal(0, Managers.Faction.getMyFactionID());

        Managers.Faction.joinFaction(2);
        Assert.True(GameRun.Until(() => Managers.Faction.getMyFactionID() == 2));
        Assert.Equal("Shadow", Managers.Faction.getFaction(Managers.Faction.getMyFactionID()).name);

        Managers.Faction.leaveFaction();
        Assert.True(GameRun.Until(() => Managers.Faction.getMyFactionID() == 0));
    }

    [Fact]
    public void GuildCreateEditLeaveAndJoin()
    {
        GameRun.Start(Seed);
        Assert.False(Managers.Guild.IsInGuild);

        Managers.Guild.createGuild("Falcons");
        Assert.True(GameRun.Until(() => Managers.Guild.IsInGuild));
        Assert.Equal("Falcons", Managers.Guild.myGuildData.name);
        Assert.True(Managers.Guild.isGuildLeader());
        Assert.Equal("Credits from battles +25%", Managers.Guild.getActivePerksString());

        // The settings popup sends the message typed, whole, and the settings changed after it; the
        // rating wraps below 0 to 15000.
        EditSettingsPopup settings = new GameObject("EditSettingsPopup").AddComponent<EditSettingsPopup>();
        // The three handlers below write to these labels, so all three labels are set before any
        // handler is called.
        settings.messageLabel = Label();
        settings.recruitmentStatusLabel = Label();
        settings.minRatingLabel = Label();
        settings.onGuildMessageConfirmed("Hold the line through the weekend war");
        settings.onMinRatingDown();
        // One step up leaves the recruitment status at 1, as checked after the save.
        settings.onRecruitmentUp();
        int replies = 0;
        Callback onGuild = () => replies++;
        Messenger.AddListener("MY_GUILD_UPDATED", onGuild);
        try
        {
            // The listener is added before OKTapped so that neither reply is missed.
            settings.OKTapped();
            // Both calls answer with the guild; the last answer may predate the other change, so the
            // guild is fetched once more after both.
            Assert.True(GameRun.Until(() => replies == 2));
            Managers.Guild.updateGuild();
            Assert.True(GameRun.Until(() => replies == 3));
        }
        finally
        {
            Messenger.RemoveListener("MY_GUILD_UPDATED", onGuild);
        }
        Assert.Equal("Hold the line through the weekend war", Managers.Guild.myGuildData.message);
        Assert.Equal(15000, Managers.Guild.myGuildData.minRating);
        Assert.Equal(1, Managers.Guild.myGuildData.recruitmentStatus);

        Managers.Guild.leaveGuild();
        Assert.True(GameRun.Until(() => !Managers.Guild.IsInGuild));

        // Guild 500 gives a membership without leadership and includes member 900, which the
        // promote and kick steps below rely on.
        Managers.Guild.joinGuild("500");
        Assert.True(GameRun.Until(() => Managers.Guild.IsInGuild));
        Assert.Equal("Iron Wolves", Managers.Guild.myGuildData.name);
        Assert.False(Managers.Guild.isGuildLeader());
        Assert.Equal("Wolf", Managers.Guild.getGuildMember("900").name);

        // The player first becomes leader; only then is member 900 kicked.
        Managers.Guild.promoteMember(Managers.Authentication.UserID);
        Assert.True(GameRun.Until(() => Managers.Guild.isGuildLeader()));
        Managers.Guild.kickMember("900");
        Assert.True(GameRun.Until(() => Managers.Guild.getGuildMember("900") == null));
    }

    [Fact]
    public void ChatPanelShowsOwnLineAtOnceAndOthersAfterARefresh()
    {
        GameRun.Start(Seed);
        ChatPanel panel = new GameObject("ChatPanel").AddComponent<ChatPanel>();
        tk2dTextMesh chatLog = Label();
        // room_id, chatLog and chatLabel are private, so Set writes them by reflection before the
        // panel's frames run.
        Set(panel, "room_id", "guild");
        Set(panel, "chatLog", chatLog);
        Set(panel, "chatLabel", Label());
        // A tenth of a second of frames lets the panel run its startup before a message is
        // confirmed.
        GameRun.Frames(0.1f);
        // The brackets are stripped from the line shown, and the player's own line appears at
        // once, preceded by the name and a colour code.
        panel.onChatMessageConfirmed("[hello]");
        Assert.Contains(Managers.Player.PlayerName + "^CffffffFF: hello\n", chatLog.text);

        // Another player writes in the room; the panel's polling brings it in.
        SynapseServer other = new SynapseServer(AppInfo.SynapseServerUrl);
        other.SetCredentials("7001", "secret");
        Hashtable args = new Hashtable { { "chat_room", "guild" }, { "chat_password", string.Empty }, { "text", "hi there" }, { "last_chat_id", "0" } };
        WWW posted = other.CallAPI("sendChat", args, true);
        Assert.True(GameRun.Until(() => posted.isDone));

        // The wait is widened to 20 seconds because the line arrives only with one of the panel's
        // later polls.
        Assert.True(GameRun.Until(() => chatLog.text.Contains("hi there"), 20));
        Assert.Contains("Player7001^CffffffFF: hi there", chatLog.text);
        // The server's copy of the player's own line is not shown twice.
        Assert.Equal(1, CountOf(chatLog.text, ": hello"));
    }

    [Fact]
    public void ChatTurnedOffByTheServerSendsNothingAndSaysSo()
    {
        GameRun.Start(Seed);
        string log = string.Empty;
        // Each callback call replaces log, so the assertions see the room's latest text.
        Managers.Chat.setCallback("guild", text => log = text);
        AbstractManagers.DispatchAPIResponse(new JSONObject("{\"chat_enabled\":0}"));
        Assert.Equal("Chat is currently offline.\n", log);

        Managers.Chat.sendChat("guild", "anyone?");
        // While chat is off, the message never reaches the log.
        Assert.DoesNotContain("anyone?", log);

        AbstractManagers.DispatchAPIResponse(new JSONObject("{\"chat_enabled\":1}"));
        // Turning chat back on clears the offline notice and leaves an empty log.
        Assert.Equal(string.Empty, log);
    }

    /// <summary>
    /// Gives a bare text mesh to components that need a label to write into.
    /// </summary>
    private static tk2dTextMesh Label()
    {
        return new GameObject("Label").AddComponent<tk2dTextMesh>();
    }

    private static void Set(object target, string field, object value)
    {
        // Finds only private instance fields declared on the target's own runtime type. A wrong
        // name makes GetField return null, and the SetValue call then throws a
        // NullReferenceException.
        target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }

    private static int CountOf(string text, string part)
    {
        // Splitting on the part gives one piece more than there are matches. For example, "a:
        // hello b: hello" splits into three pieces, so the result is 2. Overlapping matches count
        // once.
        return text.Split(new[] { part }, StringSplitOptions.None).Length - 1;
    }

    /// <summary>The raid view's launch on a button of the raid battle; the battle started, or null.</summary>
    private static ServiceCombatData Launch(RaidMapController raidMap, int battleID, double seconds)
    {
        // The raid battle is wrapped with raid_id 1, as the marker in the first test is.
        return Launch(raidMap, new BattleData(Managers.Raid.GetBattleData(battleID)) { raid_id = 1 }, seconds);
    }

    /// <summary>The map mode's launch on a (hidden) button of the battle; the battle started, or null.</summary>
    private static ServiceCombatData Launch(MapInputInterface map, BattleData battle, double seconds)
    {
        // The object is inactive before the button is added, so the button's Awake and Start never
        // run.
        GameObject buttonObject = new GameObject("battle" + battle.battle_id);
        buttonObject.SetActive(false);
        BattleButton button = buttonObject.AddComponent<BattleButton>();
        button.battleData = battle;
        // The field is private to MapInputInterface, and GetField on a derived type would not find
        // it, so the lookup goes through the base type.
        typeof(MapInputInterface).GetField("_selectedButton", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(map, button);
        return WaitForCombat(map.OnConfirm, seconds);
    }

    private static ServiceCombatData WaitForCombat(Action start, double seconds = 10)
    {
        ServiceCombatData started = null;
        Action<ServiceCombatData> onStarted = data => started = data;
        // The listener is in place before start so that a combat started inside start is still
        // caught.
        Messenger<ServiceCombatData>.AddListener(MessengerEvents.COMBAT_STARTED, onStarted);
        try
        {
            start();
            // The result of Until is ignored: a refused launch leaves started null, and that null
            // is what the callers assert.
            GameRun.Until(() => started != null, seconds);
        }
        finally
        {
            Messenger<ServiceCombatData>.RemoveListener(MessengerEvents.COMBAT_STARTED, onStarted);
        }
        return started;
    }

    private static void Run(IEnumerator call)
    {
        bool done = false;
        // Await yields on the call as a nested coroutine, so done flips only after the call, and
        // anything it yields on, has finished.
        AbstractManagers.instance.StartCoroutine(Await(call, () => done = true));
        Assert.True(GameRun.Until(() => done));
    }

    private static IEnumerator Await(IEnumerator call, Action done)
    {
        yield return AbstractManagers.instance.StartCoroutine(call);
        done();
    }
}
