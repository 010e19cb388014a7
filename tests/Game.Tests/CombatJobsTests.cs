using System.Collections.Generic;
using System.Reflection;
using DorvaDex.Data;
using UnityEngine;
using Xunit;

/// <summary>
/// The combat jobs: campaign missions, playing a battle, rivals and revenge, leagues, the endless
/// dungeon. Seed combat.json: the player seed with a league, a dungeon event and a battle report;
/// every battle call answers the seed's battle, playCard and forfeitBattle its outcome (a win with
/// 50 gold, 10 xp and 5 scrap). Seed combat-sim.json: its player and battle with the local simulator
/// on, the battle's turns as the simulator plays them.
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
    public void BattleResultsAndAForfeitEndInTheServersOutcome()
    {
        GameRun.Start(Seed);
        Listen();
        Managers.Combat.StartMission(1);
        Assert.True(GameRun.Until(() => started != null));
        Assert.Equal(1L, Managers.Combat.BattleID);
        Assert.Equal(3, started.Turns[0].Draws.Count);
        Assert.False(started.HasOutcome);

        // Resuming asks for the same battle's results, which have no outcome yet.
        Managers.Combat.GetBattleResults();
        Assert.True(GameRun.Until(() => updated != null));
        Assert.False(updated.HasOutcome);

        updated = null;
        Managers.Combat.ForfeitBattle();
        Assert.True(GameRun.Until(() => updated != null));
        Assert.True(updated.IsLoser);
        Assert.Same(updated, Managers.Combat.LastCombatData);
        Assert.Equal(50, updated.Rewards[0].Gold);
        Assert.True(GameRun.Until(() => Managers.Player.Gold == 550));
        Assert.Equal(5, Managers.Player.SalvagePoints);
        Assert.Null(error);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void LocalSimulatorReplaysTheSeedAndEqualityFindsADesync()
    {
        GameRun.Start(Seed);
        Listen();
        Managers.Combat.StartMission(1);
        Assert.True(GameRun.Until(() => started != null));

        ServiceCombatData first = Simulate(started);
        // The enemy (attack deck) opens: three draws and a play at the unit's slot; the player
        // draws on turn 2, plays, and on turn 3 the enemy unit hits it with its attack.
        Assert.Equal(new[] { 1, 2, 3 }, first.GetTurn(1).Draws.ConvertAll(d => d.CardUID));
        Assert.Equal(0, first.GetTurn(1).Plays[0].FieldOrder);
        ServiceCombatActionData hit = first.GetTurn(3).Actions[0];
        Assert.Equal(1, hit.CardUID);
        Assert.Equal(new[] { 101 }, hit.Targets);
        Assert.Equal(2, hit.Value);

        // Units without a set slot take a free slot drawn from the battle's seed: lane 2 here, with
        // no unit in front, so the hit goes to the player's commander. The same seed gives the same
        // turns; another seed places the unit elsewhere, which the equality finds as a desync.
        started.AttackDeck.ForEach(c => c.ForcedLocation = -1);
        ServiceCombatData random = Simulate(started);
        Assert.Equal(2, random.GetTurn(1).Plays[0].FieldOrder);
        Assert.Equal(new[] { -2 }, random.GetTurn(3).Actions[0].Targets);
        Assert.True(random.Equals(Simulate(started)));
        Assert.False(first.Equals(random));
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

        // CombatPlayer's calls (its playback builds unit meshes, art that is not here): the start
        // inits its simulator; a played card goes to the server and runs the simulator, whose
        // turns are played back at once.
        CombatSim sim = new CombatSim();
        sim.Init(started);
        Managers.Combat.PlayCard(101, false, 0);
        sim.PlayCardAndRun(101, 0);
        Assert.Equal(new[] { 101 }, sim.GetCombatData().GetTurn(3).Actions[0].Targets);

        // The server's reply only goes to the desync check, which finds the same turns.
        Assert.True(GameRun.Until(() => server != null));
        Assert.Null(updated);
        Assert.Single(server.GetTurn(3).Actions);
        Assert.True(server.Equals(sim.GetCombatData()));
        Assert.Empty(EngineLoop.Exceptions);
    }

    private static ServiceCombatData Simulate(ServiceCombatData battle)
    {
        CombatSim sim = new CombatSim();
        sim.Init(battle);
        sim.PlayCardAndRun(101, 0);
        return sim.GetCombatData();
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
