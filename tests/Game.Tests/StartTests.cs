/*
 * Checks the game's start path: parsing an init reply, dispatching raw replies to managers that
 * have not started, the staged manager start behind the web login, the server client's account and
 * init calls, and full boots and resets. Most tests build the scene with GameRun.CreateScene, push
 * JSON through AbstractManagers.DispatchAPIResponse and read manager state directly. The server
 * and boot tests pump frames with GameRun.Until instead. Run drives a client coroutine to its end
 * before the test reads what the callback stored.
 */
using System.Collections;
using DorvaDex;
using DorvaDex.Data;
using UnityEngine;
using Xunit;

/// <summary>The start path: the init reply, the manager stages, dispatch, the server client, the boot.</summary>
public class StartTests
{
    /// <summary>
    /// Reply shared by the parse and dispatch tests: user 1001 at level 3 with two cards, one deck,
    /// one achievement, campaign 1 at progress 2, and location 1 on the jungle_sunset map.
    /// </summary>
    private const string InitReply = @"{""result"":true,""time"":1700000000,""version"":""1"",""client_version"":0,""battle_to_resume"":0,
 ""user_data"":{""user_id"":""1001"",""name"":""Player1001"",""level"":3,""xp"":0,""money"":500,""tokens"":50,""active_deck"":1,
   ""flags"":{""music"":true,""sound"":true,""tutorial"":0}},
 ""user_tasks"":{},
 ""user_units"":[{""unit_index"":1,""unit_id"":1,""deck_id"":1,""slot_id"":1,""level"":1},{""unit_index"":2,""unit_id"":2,""deck_id"":0,""slot_id"":-1,""level"":2}],
 ""user_decks"":[{""deck_id"":1,""name"":""Squad 1"",""units"":[]}],
 ""user_achievements"":[{""achievement_id"":7,""name"":""Squad Leader"",""progress"":1,""max_progress"":3}],
 ""current_campaigns"":[{""id"":1,""name"":""Mission 1"",""progress"":2,""max_progress"":3,""location"":1}],
 ""locations"":[{""id"":1,""name"":""Base"",""map"":""jungle_sunset"",""bundle_id"":2}]}";

    [Fact]
    public void InitReplyIsReadAsTheStartPathReadsIt()
    {
        GameRun.CreateScene();
        // The same text is both parsed and dispatched, so the typed reply and the managers' copies
        // can each be checked.
        InitResponse init = new InitResponse(new JSONObject(InitReply));
        AbstractManagers.DispatchAPIResponse(new JSONObject(InitReply));

        Assert.True(init.Response.Result);
        Assert.Equal("Player1001", init.UserData.Name);
        Assert.Equal(3, init.UserData.Level);
        Assert.Equal(2, init.Cards.Count);
        // Cards keep the order of the reply, so index 1 is unit_index 2 at level 2.
        Assert.Equal(2, init.Cards[1].Level);
        Assert.Single(init.Decks);
        Assert.Equal(2, Managers.Mission.getCampaignProgress(1));
        Assert.Single(Managers.Achievement.getAchievements());

        // A failed reply carries its message in an array; ResultMessage gives that message as a
        // string.
        InitResponse failed = new InitResponse(new JSONObject(@"{""result"":false,""time"":1700000000,""result_message"":[""Down for maintenance""]}"));
        Assert.False(failed.Response.Result);
        Assert.Equal("Down for maintenance", failed.Response.ResultMessage);
    }

    [Fact]
    public void StagesWaitForTheLoginThenStartInOrder()
    {
        Managers managers = GameRun.CreateScene();
        // With Kong available the managers wait for the login. The finally block turns it back off
        // so that later tests boot without a login.
        KongJSGameObject.SetIsKongAvailable("true");
        try
        {
            GameRun.Frames(1);
            // The web build holds every stage until the publisher's login answers.
            Assert.Equal(TManagerStatus.Uninitialized, Managers.App.Status);
            // OnKongLogged releases the stages that the login was holding.
            managers.OnKongLogged();
        }
        finally
        {
            KongJSGameObject.SetIsKongAvailable("false");
        }
        Assert.True(GameRun.Until(() => Managers.App.Status == TManagerStatus.Started));
        // Stage 1 (authentication) waits for the account; the cards (stage 3) wait for init (stage 2).
        Assert.NotEqual(TManagerStatus.Started, Managers.Card.Status);
        Assert.True(GameRun.Until(() => Managers.Initialization.Status == TManagerStatus.Started));
        Assert.Equal(TManagerStatus.Started, Managers.Authentication.Status);
        // Cards and decks are checked once IsReady turns true.
        Assert.True(GameRun.Until(() => AbstractManagers.IsReady));
        Assert.Equal(TManagerStatus.Started, Managers.Card.Status);
        Assert.Equal(TManagerStatus.Started, Managers.Deck.Status);
    }

    [Fact]
    public void DispatchReachesManagersBeforeTheyStartAndFillsTheDataStore()
    {
        GameRun.CreateScene();
        AbstractManagers.DispatchAPIResponse(new JSONObject(InitReply));
        // The second reply adds feature locks and league data, and its later time moves the game
        // clock forward.
        AbstractManagers.DispatchAPIResponse(new JSONObject(@"{""result"":true,""time"":1700000100,""feature_locks"":{""pvp"":1},""league_data"":[{""id"":4,""name"":""Gold""}],""player_league_data"":{""league_id"":1}}"));

        // Mission has not started, yet the dispatched location is already there: dispatch does not
        // wait for start-up.
        Assert.Equal(TManagerStatus.Uninitialized, Managers.Mission.Status);
        Assert.Equal("jungle_sunset", Managers.Mission.LocationByID(1).MapBG);
        Assert.Equal(1, AbstractManagers.Data.GetJSONData("feature_locks\\pvp").IntValue);
        Assert.Equal("Gold", AbstractManagers.Data.GetJSONData("league_data\\<player_league_data\\league_id>\\name").StringValue);
        // The clock runs on from the reply's time, so the ten-second window allows for the time
        // the test takes.
        Assert.InRange(AbstractManagers.GameTime.seconds, 1700000100, 1700000110);
    }

    [Fact]
    public void ServerClientCreatesAnAccountThenSendsItsCredentials()
    {
        GameRun.CreateScene();
        // GetUserAccount runs with no credentials set and answers with a new user id and password.
        TyrantMobileService service = new TyrantMobileService(AppInfo.SynapseServerUrl);
        GetUserAccountResponse account = null;
        Run(service.GetUserAccount(r => account = r));
        Assert.True(account.Response.Result);
        Assert.NotEmpty(account.NewUser);

        service.SetCredentials(account.NewUser, account.NewPassword);
        InitResponse init = null;
        Run(service.InitGame(r => init = r));
        Assert.Equal(account.NewUser, init.UserData.UserID);

        // Another account's id with this password is refused, and the message reaches the caller.
        service.SetCredentials(account.NewUser, "wrong");
        InitResponse refused = null;
        Run(service.InitGame(r => refused = r));
        Assert.False(refused.Response.Result);
        Assert.NotEmpty(refused.Response.ResultMessage);
    }

    [Fact]
    public void BootReachesTheBaseScreenAndANewPlayerItsFirstMission()
    {
        // With no seed file, the default start ends on the base screen with the BaseScreen level
        // loaded.
        GameRun.Start();
        Assert.Equal(TScreen.Base, Managers.ScreenMgr.CurrentScreen);
        Assert.Equal("BaseScreen", Application.loadedLevelName);

        // The new-player seed sends the boot straight into combat on the jungle_sunset map.
        GameRun.Start("new-player.json");
        Assert.Equal(TScreen.Combat, Managers.ScreenMgr.CurrentScreen);
        Assert.Equal("jungle_sunset", Managers.Combat.mapName);
    }

    [Fact]
    public void ResetScreenShutsTheManagersDownAndStartsThemAgain()
    {
        GameRun.Start();
        // Adding the reset component starts the cycle: the managers first leave the ready state,
        // with cards shut down, and then become ready again.
        new GameObject("ResetScreen").AddComponent<ResetController>();
        Assert.True(GameRun.Until(() => !AbstractManagers.IsReady));
        Assert.Equal(TManagerStatus.Shutdown, Managers.Card.Status);
        Assert.True(GameRun.Until(() => AbstractManagers.IsReady));
        Assert.Equal(TManagerStatus.Started, Managers.Card.Status);
    }

    private static void Run(IEnumerator call)
    {
        // The call is started first; Await then yields on the running Coroutine rather than
        // starting the call itself.
        Coroutine running = AbstractManagers.instance.StartCoroutine(call);
        bool done = false;
        AbstractManagers.instance.StartCoroutine(Await(running, () => done = true));
        Assert.True(GameRun.Until(() => done));
    }

    private static IEnumerator Await(Coroutine running, System.Action done)
    {
        // Yielding on a Coroutine resumes this waiter when the call ends.
        yield return running;
        done();
    }
}
