using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DorvaDex.Data;
using UnityEngine;
using Xunit;

/// <summary>
/// The combat jobs: campaign missions, playing a battle, rivals and revenge, leagues, the endless
/// dungeon. Seed combat.json: the player seed with a league, a dungeon event and a battle report;
/// a battle is the active squad against the mission's or rival's defending units, and a play wins
/// it (a mission pays 50 gold, 10 xp and 5 scrap). Seed combat-sim.json: its player and first mission
/// with the local simulator on.
/// </summary>
public class CombatJobsTests
{
    private const string Seed = "combat.json";

    private ServiceCombatData started;
    private ServiceCombatData updated;
    private string error;

    private void Listen()
    {
        Messenger<ServiceCombatData>.AddListener("COMBAT_STARTED", d => started = d);
        Messenger<ServiceCombatData>.AddListener("COMBAT_UPDATED", d => updated = d);
        Messenger<string>.AddListener("COMBAT_ERROR", m => error = m);
    }

    /// <summary>The map's launch button with the battle selected (MapController.OnConfirm); the map object stays inactive.</summary>
    private static void Launch(BattleData battle)
    {
        GameObject map = new GameObject("Map");
        map.SetActive(false);
        MapController controller = map.AddComponent<MapController>();
        BattleButton button = map.AddComponent<BattleButton>();
        button.battleData = battle;
        typeof(MapInputInterface).GetField("_selectedButton", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(controller, button);
        Managers.Combat.CombatType = TCombatType.Resume;
        controller.OnConfirm();
    }

    [Fact]
    public void MissionFromTheMapWaitsForRepairsThenItsWinMovesTheCampaignOn()
    {
        GameRun.Start(Seed);
        Listen();
        // The current campaign is the first one not completed.
        Assert.Equal(1, Managers.Mission.getCurrentCampaign());
        BattleData mission = new BattleData(Managers.Mission.getCampaign(2));

        // A damaged squad refuses the mission.
        ServiceDeckData squad = Managers.Deck.GetDeckByID(1);
        squad.SquadDamage = 500;
        squad.RepairStartTime = DorvaDex.AbstractManagers.GameTime.seconds;
        Launch(mission);
        GameRun.Frames(1);
        Assert.Equal(1, Managers.Mission.getCurrentCampaign());
        Assert.Null(started);
        Assert.Equal(TScreen.Base, Managers.ScreenMgr.CurrentScreen);

        squad.SquadDamage = 0;
        Launch(mission);
        Assert.True(GameRun.Until(() => started != null && Managers.ScreenMgr.CurrentScreen == TScreen.Combat));
        Assert.Equal(2, Managers.Mission.getCurrentCampaign());
        Assert.Equal(TCombatType.Mission, Managers.Combat.CombatType);
        Assert.Equal("jungle_sunset", Managers.Combat.mapName);
        Assert.True(Managers.Combat.isCombatActive());

        Managers.Combat.PlayCard(1, false, 0);
        Assert.True(GameRun.Until(() => updated != null));
        Assert.True(updated.IsWinner);
        Assert.True(GameRun.Until(() => Managers.Mission.getCampaignProgress(2) == 1));
        Assert.Equal(550, Managers.Player.Gold);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void MissionBattleIsTheActiveSquadAgainstTheMissionAndItsPlayPaysOnce()
    {
        GameRun.Start(Seed);
        Listen();
        // The reserve unit 5 joins squad 1 in slot 5 before the battle; the server's reply holds it.
        Managers.Deck.AddCardToDeck(1, 5, 5);
        Assert.True(GameRun.Until(() => Managers.Deck.GetDeckByID(1).cards.Exists(c => c.UnitIndex == 5)));

        Managers.Combat.StartMission(1);
        Assert.True(GameRun.Until(() => started != null));
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, started.AttackDeck.ConvertAll(c => c.UnitIndex));
        Assert.Equal(new[] { 1, 2, 4 }, started.DefendDeck.ConvertAll(c => c.CardID));
        Assert.Equal("First Contact", started.EnemyName);
        Assert.Equal(1, started.MissionID);
        Assert.Equal(new[] { 1, 2, 3 }, started.Turns[0].Draws.ConvertAll(d => d.CardUID));

        // The played card and its slot are the next turn's play, and the play wins the battle.
        Managers.Combat.PlayCard(5, false, 2);
        Assert.True(GameRun.Until(() => updated != null));
        ServiceCombatPlayData play = updated.Turns[updated.Turns.Count - 1].Plays[0];
        Assert.Equal(5, play.CardUID);
        Assert.Equal(2, play.FieldOrder);
        Assert.True(updated.IsWinner);
        Assert.Equal(50, updated.Rewards[0].Gold);
        Assert.True(GameRun.Until(() => Managers.Player.Gold == 550));

        // The battle is over: another play is refused and pays nothing more.
        Managers.Combat.PlayCard(4, false, 3);
        Assert.True(GameRun.Until(() => error != null));
        Assert.Equal("No such battle.", error);
        Assert.Equal(550, Managers.Player.Gold);
        Assert.Equal(5, Managers.Player.SalvagePoints);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AResumedBattleIsTheOpenOneAndAForfeitLosesItForNothing()
    {
        GameRun.Start(Seed);
        Listen();
        Managers.Combat.StartMission(1);
        Assert.True(GameRun.Until(() => started != null));
        long battleID = Managers.Combat.BattleID;
        Assert.True(battleID > 0);
        Assert.False(started.HasOutcome);

        // After a restart the ids are gone; the resume's ids of 0 get the open battle.
        started = null;
        Managers.Combat.setCombatActive(false);
        Managers.Combat.ResumeCombat();
        Assert.True(GameRun.Until(() => started != null));
        Assert.Equal(battleID, Managers.Combat.BattleID);
        Assert.False(started.HasOutcome);

        Managers.Combat.ForfeitBattle();
        Assert.True(GameRun.Until(() => updated != null));
        Assert.True(updated.IsLoser);
        Assert.False(updated.HasRewards);
        Assert.Same(updated, Managers.Combat.LastCombatData);

        // The forfeited battle is no longer open: its results are refused, and nothing was paid.
        Managers.Combat.GetBattleResults();
        Assert.True(GameRun.Until(() => error != null));
        Assert.Equal(500, Managers.Player.Gold);
        Assert.Equal(0, Managers.Player.SalvagePoints);
        Assert.Equal(1, Managers.Mission.getCampaignProgress(1));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void LocalSimulatorReplaysTheSeedAndEqualityFindsADesync()
    {
        GameRun.Start(Seed);
        Listen();
        Managers.Combat.StartMission(1);
        Assert.True(GameRun.Until(() => started != null));

        // The squad's units have no set slot, so the simulator's attack deck (its enemy) takes a
        // free slot drawn from the battle's seed: with seed 12345 it opens with three draws and a
        // play in lane 2, with no unit in front, so on turn 3 its hit goes to the player's commander.
        // The same seed gives the same turns.
        started.RandomSeed = 12345;
        ServiceCombatData random = Simulate(started);
        Assert.Equal(new[] { 1, 2, 3 }, random.GetTurn(1).Draws.ConvertAll(d => d.CardUID));
        Assert.Equal(2, random.GetTurn(1).Plays[0].FieldOrder);
        Assert.Equal(new[] { -2 }, random.GetTurn(3).Actions[0].Targets);
        Assert.True(random.Equals(Simulate(started)));

        // A unit set in lane 0 is played there and hits the player's unit in front of it with its
        // attack; the equality finds the other placement, and another seed's, as a desync.
        started.AttackDeck.ForEach(c => c.ForcedLocation = c.CardUID - 1);
        ServiceCombatData placed = Simulate(started);
        Assert.Equal(0, placed.GetTurn(1).Plays[0].FieldOrder);
        ServiceCombatActionData hit = placed.GetTurn(3).Actions[0];
        Assert.Equal(1, hit.CardUID);
        Assert.Equal(new[] { 101 }, hit.Targets);
        Assert.Equal(2, hit.Value);
        Assert.False(placed.Equals(random));
        started.AttackDeck.ForEach(c => c.ForcedLocation = -1);
        started.RandomSeed = 100;
        Assert.False(random.Equals(Simulate(started)));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void WithTheSimulatorOnAPlayedCardsTurnsComeFromTheSimulatorAndTheServersMatchingReplyIsNoDesync()
    {
        GameRun.Start("combat-sim.json");
        Listen();
        ServiceCombatData server = null;
        Messenger<ServiceCombatData>.AddListener("COMBAT_SERVER_UPDATED", d => server = d);
        Managers.Combat.StartMission(1);
        Assert.True(GameRun.Until(() => started != null));
        Assert.True(Managers.Combat.IsUsingCombatSim());

        // The combat screen's player with blank parts, its controller linked back to it as in the
        // scene (the fill leaves that cycle out); its start inits its simulator from the battle.
        GameObject screen = new GameObject("CombatPlayer");
        screen.SetActive(false);
        CombatPlayer player = screen.AddComponent<CombatPlayer>();
        Boot.Fill(player);
        player.combatController.player = player;
        screen.SetActive(true);
        GameRun.Frames(0.1f);

        // A played card goes to the server and runs the simulator, whose turns are played back: the
        // player holds the defending deck, as the stand-in builds a battle with the simulator on, and
        // the enemy's unit hits the player's commander. The stand-in's reply, a won battle with no
        // actions (the check compares only the actions a reply holds), is no desync.
        Assert.DoesNotContain("Combat Sim has desynced", Logged(() =>
        {
            player.OnCardSelected(1, 0);
            Assert.Equal(1, player.CombatData.GetTurn(2).Plays[0].CardUID);
            Assert.Equal(new[] { -2 }, player.CombatData.GetTurn(3).Actions[0].Targets);
            Assert.True(GameRun.Until(() => server != null));
        }));

        // A server with the same rules answers with the same turns: no desync; other damage is one.
        ServiceCombatData same = Simulate(started, 1);
        Assert.DoesNotContain("Combat Sim has desynced", Logged(() => Messenger<ServiceCombatData>.Broadcast("COMBAT_SERVER_UPDATED", same)));
        ServiceCombatData other = Simulate(started, 1);
        other.GetTurn(3).Actions[0].Value++;
        Assert.Contains("Combat Sim has desynced", Logged(() => Messenger<ServiceCombatData>.Broadcast("COMBAT_SERVER_UPDATED", other)));
        Assert.Null(updated);
        Assert.True(player.CombatData.IsWinner);
        Assert.Empty(EngineLoop.Exceptions);
    }

    private static ServiceCombatData Simulate(ServiceCombatData battle, int card = 101)
    {
        CombatSim sim = new CombatSim();
        sim.Init(battle);
        sim.PlayCardAndRun(card, 0);
        return sim.GetCombatData();
    }

    /// <summary>What the game logs while the action runs.</summary>
    private static string Logged(System.Action action)
    {
        TextWriter console = System.Console.Out;
        StringWriter log = new StringWriter();
        System.Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            System.Console.SetOut(console);
        }
        return log.ToString();
    }

    [Fact]
    public void RivalHuntAndRevengeStartBattlesAndAViewedRivalIsNoLongerNew()
    {
        GameRun.Start(Seed);
        Listen();
        Assert.True(Managers.Stats.Rivals[0].IsNew);
        StatsManager.SetRivalViewed("900");
        Assert.True(GameRun.Until(() => !Managers.Stats.Rivals[0].IsNew));

        Launch(new BattleData(Managers.Stats.Rivals[0]));
        Assert.True(GameRun.Until(() => started != null && Managers.ScreenMgr.CurrentScreen == TScreen.Combat));
        Assert.Equal(TCombatType.Hunting, Managers.Combat.CombatType);
        Assert.Equal("900", Managers.Combat.targetID);

        // Revenge from a battle report (BattleReportElement.confirmBattle) takes the report's time;
        // a time with no report is refused and the error reaches the combat screen.
        started = null;
        Managers.Combat.timestamp = "1699999999";
        Managers.Combat.StartHunting("900", 0);
        Assert.True(GameRun.Until(() => error != null));
        Assert.Equal("No such battle report.", error);
        Assert.Null(started);
        Managers.Combat.timestamp = "1700000000";
        Managers.Combat.StartHunting("900", 0);
        Assert.True(GameRun.Until(() => started != null));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void BattleReportsListReceivesThePlayersReports()
    {
        GameRun.Start(Seed);
        BattleReportsPanel panel = new GameObject("BattleReports").AddComponent<BattleReportsPanel>();
        panel.grid = new GameObject("List").AddComponent<BattleReportsList>();
        panel.grid.NoneLabel = new GameObject("None").AddComponent<tk2dTextMesh>();
        GameRun.Frames(0.1f);

        panel.Refresh();

        FieldInfo data = typeof(PagedGrid).GetField("_dataSource", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.True(GameRun.Until(() => ((List<DataObject>)data.GetValue(panel.grid)).Count == 1));
        ServiceReportData report = (ServiceReportData)((List<DataObject>)data.GetValue(panel.grid))[0];
        Assert.Equal("Raider Camp", report.name);
        Assert.True(report.revenge);
        GameRun.Frames(0.1f);
        Assert.False(panel.grid.NoneLabel.gameObject.activeSelf);

        // A lost battle's report whose rewards name no item is read too.
        report = new ServiceReportData(new JSONObject(@"{""data"":""{\""victory\"":false,\""rewards\"":{\""rating_change\"":-5,\""gold\"":0}}"",""time"":""1700000000""}"));
        Assert.Equal(-5, report.rating);
        Assert.Equal(0, report.item);
    }

    [Fact]
    public void LeagueRefreshGivesTheTierAndARewardCostsTokens()
    {
        GameRun.Start(Seed);
        APIResponse refreshed = null;
        Managers.League.RefreshLeagueData(r => refreshed = r);
        Assert.True(GameRun.Until(() => refreshed != null));
        Assert.Equal("Silver", Managers.League.CurrentName);
        Assert.Equal(30, Managers.League.PlayerLeagueData.tokens);
        Assert.Equal(0.8f, Managers.League[2].upperCutoff);
        // Tiers outside the list are clamped to its ends.
        Assert.Equal("Bronze", Managers.League[0].name);
        Assert.Equal("Gold", Managers.League[9].name);

        int units = Managers.Deck.Inventory.Count;
        Managers.League.ClaimLeagueReward(1, null);
        Assert.True(GameRun.Until(() => Managers.League.PlayerLeagueData.tokens == 10));
        Assert.True(GameRun.Until(() => Managers.Deck.Inventory.Count == units + 1));
        Assert.True(Managers.Deck.IsInInventory(3));
    }

    [Fact]
    public void DungeonBattleSpendsAnAttemptAndARefillRestoresThem()
    {
        GameRun.Start(Seed);
        Listen();
        ServiceEventData dungeon = Managers.EndlessDungeon.GetDungeonEvent();
        Assert.Equal(1, dungeon.BattleData.GetNumAttemptsWithRecharge());
        BattleData battle = new BattleData(dungeon);
        battle.battle_id = "7";

        Launch(battle);
        Assert.True(GameRun.Until(() => started != null && Managers.ScreenMgr.CurrentScreen == TScreen.Combat));
        Assert.True(GameRun.Until(() => Managers.EndlessDungeon.GetDungeonEvent().BattleData.NumAttempts == 0));

        // With no attempt left the map sends nothing (the server would refuse it with an error).
        started = null;
        Launch(new BattleData(Managers.EndlessDungeon.GetDungeonEvent()) { battle_id = "7" });
        // The attempts panel (DungeonAttacks) refreshes on DUNGEON_UPDATED and reads the refilled attempts.
        int attemptsShown = -1;
        Callback dungeonUpdated = () => attemptsShown = Managers.EndlessDungeon.GetDungeonEvent().BattleData.NumAttempts;
        Messenger.AddListener("DUNGEON_UPDATED", dungeonUpdated);
        Managers.EndlessDungeon.RefillAttempt();
        Assert.True(GameRun.Until(() => attemptsShown == 3));
        Messenger.RemoveListener("DUNGEON_UPDATED", dungeonUpdated);
        GameRun.Frames(0.5f);
        Assert.Null(started);
        Assert.Null(error);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
