using System.Collections;
using System.Reflection;
using DorvaDex;
using DorvaDex.Data;
using UnityEngine;
using Xunit;

/// <summary>
/// Base jobs: sign-in and profile choice, the home base HUD, generator, research, stamina, background
/// refreshes. Seed base.json: the player seed with a one-second generator research and a stored
/// account linked to the account 2002.
/// </summary>
public class BaseJobsTests
{
    /// <summary>
    /// Reaches private, public, instance and static members alike, because the game keeps the
    /// service, pending notifications and several handlers private.
    /// </summary>
    private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    private const string Seed = "base.json";

    [Fact]
    public void FirstLaunchCreatesAnAccountThatTheNextLaunchSignsInWith()
    {
        GameRun.Start();
        string userID = Managers.Authentication.UserID;
        Assert.NotEmpty(userID);
        Assert.NotEmpty(Managers.Authentication.Password);
        Assert.True(Managers.Authentication.UserAccount.IsNewInstall);
        Assert.Equal(userID, Managers.Player.UserData.UserID);
        // The saved preferences file holds the credentials that were just issued. It is put back
        // after CreateScene so that the second start reads them instead of an empty store.
        string prefs = EngineLoop.PlayerPrefsPath;

        // The next launch finds the stored credentials and gets the same account, no new one.
        GameRun.CreateScene();
        EngineLoop.PlayerPrefsPath = prefs;
        Assert.True(Boot.RunUntilFirstScreen(20));
        Assert.Equal(userID, Managers.Authentication.UserID);
        // Known credentials take the server's normal path, so the reply carries no new_user or
        // new_install and the same user id comes back.
        Assert.False(Managers.Authentication.UserAccount.IsNewInstall);
        Assert.Empty(Managers.Authentication.UserAccount.NewUser);
        Assert.Equal(userID, Managers.Player.UserData.UserID);
    }

    [Fact]
    public void ALinkedProfileWaitsForThePlayersChoice()
    {
        GameRun.Start();
        AuthenticationManager auth = Managers.Authentication;
        string localID = auth.UserID;
        UserProfilePopup popup = auth.confPopup;
        UserProfilePanel oldPanel = Panel(popup, "oldProfile");
        UserProfilePanel newPanel = Panel(popup, "newProfile");

        // The server reports a profile linked to the platform account: the popup asks, no_sync is sent meanwhile.
        AccountReply(auth, "2002", "Kong");
        Assert.True(popup.gameObject.activeSelf);
        Assert.True(auth.NoSync);
        Assert.Equal("Local", Label(oldPanel, "nameLabel"));
        Assert.Equal("Linked", Label(newPanel, "nameLabel"));
        Assert.Equal("Level 9", Label(newPanel, "levelLabel"));
        Assert.Equal(localID, auth.UserID);

        // Tapping the linked profile signs in as it.
        newPanel.SendMessage("onTapProfile");
        Assert.Equal("2002", auth.UserID);
        Assert.Equal("pw2002", auth.Password);
        Assert.False(popup.gameObject.activeSelf);

        // With no_sync already set, the local profile is kept and nothing is asked.
        auth.UserID = localID;
        AccountReply(auth, "2003", "Kong");
        Assert.Equal(localID, auth.UserID);
        Assert.Empty(auth.UserAccount.NewUser);
        Assert.False(popup.gameObject.activeSelf);

        // A new user without a platform link is not adopted over stored credentials.
        auth.ResetSync();
        AccountReply(auth, "2004", "");
        Assert.Equal(localID, auth.UserID);
        Assert.False(auth.NoSync);
    }

    [Fact]
    public void TheNextStartOffersTheLinkedProfileAndGoesOnAsTheChosenOne()
    {
        // base.json stores a linked account, so the second start, not the first, is the one that
        // meets a linked profile.
        GameRun.Start(Seed);
        string localID = Managers.Authentication.UserID;
        string prefs = EngineLoop.PlayerPrefsPath;

        // The next start sends the stored credentials; the server reports the profile linked to them.
        GameRun.CreateScene(Seed);
        EngineLoop.PlayerPrefsPath = prefs;
        AuthenticationManager auth = Managers.Authentication;
        UserProfilePanel oldPanel = Panel(auth.confPopup, "oldProfile");
        UserProfilePanel newPanel = Panel(auth.confPopup, "newProfile");
        Assert.True(GameRun.Until(() => auth.confPopup.gameObject.activeSelf));
        Assert.Equal("Player" + localID, Label(oldPanel, "nameLabel"));
        Assert.Equal("Player2002", Label(newPanel, "nameLabel"));
        // The start is held before any screen while the popup waits for a choice.
        Assert.Equal(TScreen.None, Managers.ScreenMgr.CurrentScreen);

        // Choosing the linked profile signs in as it, and the start goes on to the first screen.
        newPanel.SendMessage("onTapProfile");
        Assert.True(Boot.RunUntilFirstScreen(20));
        Assert.Equal("2002", auth.UserID);
        Assert.Equal("2002", Managers.Player.UserData.UserID);
    }

    [Fact]
    public void TheBaseHudShowsThePlayersValuesAndTheGuildPointLeadsToTheGuild()
    {
        GameRun.Start();
        HomeBaseController home = Home();
        home.updatePlayerInfo();
        // Default seed: 500 gold against a cap of 10000, 50 Volt Coins, level 2 with 20 of 200 xp.
        Assert.Equal("500/10000", home.softCurrencyLabel.text);
        Assert.Equal("500/10000", home.softCurrencyBar.Label.text);
        Assert.Equal("50", home.hardCurrencyLabel.text);
        Assert.Equal("2", home.levelLabel.text);
        Assert.Equal("20/200", home.xpBar.Label.text);
        Assert.Equal("Player" + Managers.Authentication.UserID, home.nameLabel.text);
        Assert.False(home.dominanceHUD.activeSelf);

        // Point 6 on the base is the guild point; the screen change comes a few frames later, so
        // the test polls until it arrives.
        home.handleViewHeli(6);
        Assert.True(GameRun.Until(() => Managers.ScreenMgr.CurrentScreen == TScreen.Guild));
    }

    [Fact]
    public void TappingTheGeneratorCollectsTheBank()
    {
        GameRun.Start();
        HomeBaseController home = Home();
        int collected = 0;
        System.Action<int> onCollected = m => collected = m;
        // COLLECTED_MONEY carries the amount credited; the float text and the bank update before
        // it fires.
        Messenger<int>.AddListener("COLLECTED_MONEY", onCollected);
        try
        {
            // Never collected: the level 1 generator's bank is full.
            Assert.Equal(1000, Managers.Upgrade.getCurrentBankAmount());
            home.onTapBank();
            Assert.Equal("1000", home.moneyFloatText.TextSlot.text);
            Assert.Equal(0, Managers.Upgrade.getCurrentBankAmount());
            Assert.True(GameRun.Until(() => collected == 1000));
            Assert.Equal(1500, Managers.Player.Gold);

            // An empty bank collects nothing.
            home.moneyFloatText.TextSlot.text = "";
            home.onTapBank();
            Assert.Equal("", home.moneyFloatText.TextSlot.text);
        }
        finally
        {
            Messenger<int>.RemoveListener("COLLECTED_MONEY", onCollected);
        }
    }

    [Fact]
    public void WhatIsOverTheGoldCapStaysInTheBank()
    {
        GameRun.Start();
        // The setCurrency cheat puts gold 300 below the cap before the bank is tapped.
        SetCurrency("money", 9700);
        Assert.Equal(9700, Managers.Player.Gold);

        Home().onTapBank();
        // Of the 1000 in the bank only 300 fits under the 10000 cap, so 700 stays, and 700 of 1000
        // is the 0.7 full fraction below.
        Assert.Equal(700, Managers.Upgrade.getCurrentBankAmount());
        Assert.True(GameRun.Until(() => Managers.Player.Gold == 10000));
        Assert.Equal(700, Managers.Upgrade.getCurrentBankAmount());
        Assert.Equal(0.7f, Managers.Upgrade.getBankPercentFull(), 2);
    }

    [Fact]
    public void ResearchStartsOnTheServerAndARushFinishesIt()
    {
        GameRun.Start();
        HeliUpgradePopup popup = Research(1);
        popup.onUpgradeTapped();
        Assert.True(GameRun.Until(() => Managers.Upgrade.isUpgrading()));
        Assert.Equal(1, Managers.Upgrade.getUpgradingID());
        Assert.Equal(600, Managers.Upgrade.getUpgradeEndTime() - Managers.Upgrade.getUpgradeStartTime());
        Assert.Equal(1, Managers.Upgrade.getUpgradeLevel(1));
        // The start spends all 500 gold the player had.
        Assert.Equal(0, Managers.Player.Gold);

        // The speed-up is priced by the ten minutes left, 14 Volt Coins, not by the gold the start cost.
        int asked = 0;
        System.Action<int> onAsked = n => asked = n;
        Messenger<int>.AddListener("PREMIUM_CURRENCY_REQUESTED", onAsked);
        SetCurrency("tokens", 4);
        popup.onRushTapped();
        Messenger<int>.RemoveListener("PREMIUM_CURRENCY_REQUESTED", onAsked);
        // Worked case: a price of 14 with 4 Volt Coins on hand asks the player for the 10 missing.
        Assert.Equal(10, asked);
        SetCurrency("tokens", 50);

        // The confirm handler sends the rush; the level rises only when the server's reply
        // arrives.
        popup.onConfirmRush();
        Assert.True(GameRun.Until(() => Managers.Upgrade.getUpgradeLevel(1) == 2));
        Assert.False(Managers.Upgrade.isUpgrading());
        // The level 2 generator holds more.
        Assert.Equal(2000, Managers.Upgrade.getCurrentBankAmount());
    }

    [Fact]
    public void ResearchTheGoldDoesNotCoverAsksForTheShortfall()
    {
        GameRun.Start();
        int asked = 0;
        System.Action<int> onAsked = n => asked = n;
        Messenger<int>.AddListener("SOFT_CURRENCY_REQUESTED", onAsked);
        try
        {
            // The squad bay's next level costs 800 gold; the player has 500.
            Research(2).onUpgradeTapped();
            // Worked case: 800 needed minus 500 held is 300. The request is raised at once, before
            // any call to the server.
            Assert.Equal(300, asked);
            // One frame lets any call that had been sent go out; the research must still not be
            // running.
            GameRun.Frames(1);
            Assert.False(Managers.Upgrade.isUpgrading());
        }
        finally
        {
            Messenger<int>.RemoveListener("SOFT_CURRENCY_REQUESTED", onAsked);
        }
    }

    [Fact]
    public void ResearchLeftToRunItsTimeCompletes()
    {
        GameRun.Start(Seed);
        Managers.Upgrade.startUpgrade(1);
        Assert.True(GameRun.Until(() => Managers.Upgrade.isUpgrading()));
        // base.json makes this research last one second, so the test can wait for its end in real
        // time.
        Assert.Equal(1, Managers.Upgrade.getUpgradeEndTime() - Managers.Upgrade.getUpgradeStartTime());

        // Past its end time the player manager asks for a refresh, whose reply has it done.
        Assert.True(GameRun.Until(() => Managers.Upgrade.getUpgradeLevel(1) == 2));
        Assert.False(Managers.Upgrade.isUpgrading());
        // Finishing by time spends no Volt Coins, so the 50 the player holds are unchanged.
        Assert.Equal(50, Managers.Player.WarBonds);
    }

    [Fact]
    public void ARushTheVoltCoinsDoNotCoverIsRefused()
    {
        GameRun.Start();
        bool replied = false;
        Callback onReply = () => replied = true;
        Messenger.AddListener("UPGRADES_UPDATED", onReply);
        try
        {
            // The ten minutes left of the generator research cost 14 Volt Coins to speed up.
            Managers.Upgrade.startUpgrade(1);
            Assert.True(GameRun.Until(() => Managers.Upgrade.isUpgrading()));
            SetCurrency("tokens", 13);
            // The flag is reset before each rush so that only the reply to this rush can set it.
            replied = false;
            Managers.Upgrade.rushUpgrade();
            Assert.True(GameRun.Until(() => replied));
            // With 13 of the 14 needed, the reply still arrives and fires UPGRADES_UPDATED, but
            // the research runs on and no coins are taken.
            Assert.True(Managers.Upgrade.isUpgrading());
            Assert.Equal(1, Managers.Upgrade.getUpgradeLevel(1));
            Assert.Equal(13, Managers.Player.WarBonds);

            SetCurrency("tokens", 14);
            Managers.Upgrade.rushUpgrade();
            Assert.True(GameRun.Until(() => Managers.Upgrade.getUpgradeLevel(1) == 2));
            Assert.Equal(0, Managers.Player.WarBonds);
        }
        finally
        {
            Messenger.RemoveListener("UPGRADES_UPDATED", onReply);
        }

        // A device whose decimal separator is the comma reads the server's rush price as sent.
        System.Globalization.CultureInfo device = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
        device.NumberFormat.NumberDecimalSeparator = ",";
        device.NumberFormat.NumberGroupSeparator = ".";
        System.Globalization.CultureInfo before = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = device;
        try
        {
            // Building the response is what stores hc_ph in the store manager; the object itself
            // is not kept.
            new APIResponse(new JSONObject(@"{""result"":true,""time"":1700000000,""hc_ph"":80.5}"));
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = before;
        }
        Assert.Equal(80.5f, Managers.Store.HC_PER_HOUR);
    }

    [Fact]
    public void StaminaAndEnergyRefillWithTimeAndTheScannerRefillsStamina()
    {
        GameRun.Start();
        PlayerManager player = Managers.Player;
        long now = AbstractManagers.GameTime.seconds;
        // Worked case: 4 stamina, a 300-second recharge and a last update 600 seconds ago give 4 +
        // 600/300 = 6.
        AbstractManagers.DispatchAPIResponse(new JSONObject(("{'result':true,'time':" + now + ",'user_data':{'user_id':'" + Managers.Authentication.UserID
            + "','stamina':4,'max_stamina':10,'stamina_recharge_time':300,'last_stam_update_time':" + (now - 600)
            + ",'energy':5,'energy_recharge_time':60}}").Replace('\'', '"')));
        Assert.InRange(player.Stamina, 6f, 6.1f);
        // 300 more seconds adds one point, for 7; the next 3000 seconds would add 10 but are
        // capped at max_stamina 10.
        EngineLoop.Frame(300);
        Assert.InRange(player.Stamina, 7f, 7.1f);
        EngineLoop.Frame(3000);
        Assert.Equal(10f, player.Stamina);

        // Energy counts whole recharge periods since the last update, up to the init's max_energy (20).
        typeof(PlayerManager).GetField("_lastLocalUpdateTime", Any).SetValue(player, System.DateTime.Now.AddSeconds(-700).Ticks);
        Assert.Equal(16, player.Energy);
        typeof(PlayerManager).GetField("_lastLocalUpdateTime", Any).SetValue(player, System.DateTime.Now.AddSeconds(-7000).Ticks);
        Assert.Equal(20, player.Energy);

        // The scanner speed-up: the server refills stamina.
        AbstractManagers.DispatchAPIResponse(new JSONObject(("{'result':true,'time':" + AbstractManagers.GameTime.seconds + ",'user_data':{'user_id':'"
            + Managers.Authentication.UserID + "','stamina':2,'max_stamina':10,'last_stam_update_time':" + AbstractManagers.GameTime.seconds + "}}").Replace('\'', '"')));
        Assert.InRange(player.Stamina, 2f, 2.1f);
        player.rushStamina();
        Assert.True(GameRun.Until(() => player.Stamina == 10f));
    }

    [Fact]
    public void AScreenLoadAfterAnHourRefreshesTheData()
    {
        GameRun.Start();
        int refreshes = 0;
        Callback onRefresh = () => refreshes++;
        Messenger.AddListener("INITIAL_DATA_UPDATED", onRefresh);
        try
        {
            // The last init reply is compared by reference, because a refresh replaces it with a
            // new object.
            InitResponse first = Managers.Initialization.LastResponse;
            Managers.ScreenMgr.NavigateTo(TScreen.Map);
            Assert.True(GameRun.Until(() => Managers.ScreenMgr.CurrentScreen == TScreen.Map));
            // One more frame after arriving on the map would let a refresh begin if one were due;
            // none must be.
            GameRun.Frames(1);
            Assert.Equal(0, refreshes);
            Assert.Same(first, Managers.Initialization.LastResponse);

            // Time is moved forward just past one hour (3600 seconds), so the next screen load
            // refreshes the data.
            EngineLoop.Frame(3601);
            Managers.ScreenMgr.NavigateTo(TScreen.Base);
            Assert.True(GameRun.Until(() => refreshes == 1));
            Assert.NotSame(first, Managers.Initialization.LastResponse);
            Assert.Equal(TScreen.Base, Managers.ScreenMgr.CurrentScreen);
        }
        finally
        {
            Messenger.RemoveListener("INITIAL_DATA_UPDATED", onRefresh);
        }
    }

    [Fact]
    public void RunningResearchIsNotifiedAndItsEndAsksForARefresh()
    {
        GameRun.Start();
        int refreshes = 0;
        Callback onRefresh = () => refreshes++;
        Messenger.AddListener("INITIAL_DATA_UPDATED", onRefresh);
        try
        {
            Managers.Upgrade.startUpgrade(1);
            Assert.True(GameRun.Until(() => Managers.Upgrade.isUpgrading()));
            AppUtil.Notification research = Pending()["research"];
            Assert.Equal("Your Generator research has completed.", research.Message);
            // The notification is due when the 600-second research ends. The range allows for time
            // passing during the test.
            Assert.InRange((research.FireTime - System.DateTime.UtcNow).TotalSeconds, 590, 601);

            // The end time passes: the player manager asks for a refresh of the data.
            EngineLoop.Frame(601);
            Assert.True(GameRun.Until(() => refreshes == 1));

            Managers.Upgrade.rushUpgrade();
            Assert.True(GameRun.Until(() => !Managers.Upgrade.isUpgrading()));
            // Finishing the research by a rush cancels its pending notification.
            Assert.Empty(Pending());
        }
        finally
        {
            Messenger.RemoveListener("INITIAL_DATA_UPDATED", onRefresh);
        }
    }

    private static System.Collections.Generic.Dictionary<string, AppUtil.Notification> Pending()
    {
        // AppUtil keeps scheduled notifications in a static field keyed by name, such as
        // "research".
        return (System.Collections.Generic.Dictionary<string, AppUtil.Notification>)typeof(AppUtil).GetField("pending", Any).GetValue(null);
    }

    /// <summary>The research popup on the upgrade, shown, with the timer its handlers restart.</summary>
    private static HeliUpgradePopup Research(int upgradeID)
    {
        // The popup reads its upgrade from upgrade_id, which is set before its handlers run.
        HeliUpgradePopup popup = new GameObject("HeliUpgradePopup").AddComponent<HeliUpgradePopup>();
        typeof(HeliUpgradePopup).GetField("upgrade_id", Any).SetValue(popup, upgradeID);
        typeof(HeliUpgradePopup).GetMethod("ensureTimer", Any).Invoke(popup, null);
        // Shown, as the screen manager shows an opened popup.
        popup.gameObject.SetActive(true);
        return popup;
    }

    /// <summary>The base controller with the plain HUD pieces its handlers use; its Start (the scene's setup) does not run.</summary>
    private static HomeBaseController Home()
    {
        // The root is inactive while components are added to it.
        GameObject root = new GameObject("BaseController");
        root.SetActive(false);
        HomeBaseController home = root.AddComponent<HomeBaseController>();
        System.Type[] plain = { typeof(tk2dTextMesh), typeof(tk2dSprite), typeof(tk2dButton), typeof(PulseSprite), typeof(ProgressBar),
            typeof(FloatText), typeof(ParticleScaler), typeof(ParticleSystem) };
        // Each public GameObject field gets a child named after the field, and each field of a
        // plain type gets a child carrying that component. Other fields are left null.
        foreach (FieldInfo field in typeof(HomeBaseController).GetFields())
        {
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(home, Boot.Child(root, field.Name));
            }
            else if (System.Array.IndexOf(plain, field.FieldType) >= 0)
            {
                field.SetValue(home, Boot.Child(root, field.Name).AddComponent(field.FieldType));
            }
        }
        // Progress bars write through their label and gauge, so both are built for the two bars
        // the HUD update uses.
        foreach (ProgressBar bar in new[] { home.softCurrencyBar, home.xpBar })
        {
            bar.Label = Boot.Child(bar.gameObject, "Label").AddComponent<tk2dTextMesh>();
            bar.Gauge = Boot.Child(bar.gameObject, "Gauge").AddComponent<GaugeBar>();
            bar.Gauge.Gauge = Boot.Child(bar.gameObject, "Sprite").AddComponent<tk2dSlicedSprite>();
        }
        // Collecting from the bank writes the amount into this text slot, which the generator test
        // reads.
        home.moneyFloatText.TextSlot = Boot.Child(home.moneyFloatText.gameObject, "Text").AddComponent<tk2dTextMesh>();
        home.moneyFloatText.icon = Boot.Child(home.moneyFloatText.gameObject, "Icon").AddComponent<tk2dSprite>();
        return home;
    }

    /// <summary>The debug screen's cheat call, through the game's service client.</summary>
    private static void SetCurrency(string key, int amount)
    {
        Hashtable currency = new Hashtable();
        currency.Add(key, amount);
        // The service is a static private field of GameManager. Its callAPI is a coroutine, so it
        // is run to the end to make sure the amount is on the server before the test goes on.
        Run(((TyrantMobileService)typeof(GameManager).GetField("_service", Any).GetValue(null)).callAPI("setCurrency", currency));
    }

    private static void Run(IEnumerator call)
    {
        bool done = false;
        // The wrapper coroutine flips done only after the call finishes; GameRun.Until pumps
        // frames until then or fails the assertion.
        AbstractManagers.instance.StartCoroutine(Await(call, () => done = true));
        Assert.True(GameRun.Until(() => done));
    }

    private static IEnumerator Await(IEnumerator call, System.Action done)
    {
        yield return AbstractManagers.instance.StartCoroutine(call);
        done();
    }

    private static void AccountReply(AuthenticationManager auth, string newUser, string link)
    {
        // The JSON is written with single quotes and turned into double quotes. user_data is the
        // current local user and new_user_data the profile under newUser, whose password is "pw"
        // followed by the id.
        string json = ("{'result':true,'time':" + AbstractManagers.GameTime.seconds + ",'new_user':'" + newUser + "','new_password':'pw" + newUser
            + "','platform_link':'" + link + "','user_data':{'user_id':'" + auth.UserID + "','name':'Local','level':1},"
            + "'new_user_data':{'user_id':'" + newUser + "','name':'Linked','level':9,'money':70,'tokens':3}}").Replace('\'', '"');
        // The reply goes straight into the private handler, as if the server had answered
        // getUserAccount, with no call over the network.
        typeof(AuthenticationManager).GetMethod("OnUserAccount", Any).Invoke(auth, new object[] { new GetUserAccountResponse(new JSONObject(json)) });
    }

    private static UserProfilePanel Panel(UserProfilePopup popup, string field)
    {
        GameObject go = new GameObject(field);
        go.transform.parent = popup.transform;
        UserProfilePanel panel = go.AddComponent<UserProfilePanel>();
        foreach (string label in new[] { "nameLabel", "levelLabel", "creditsLabel", "vcLabel" })
        {
            // Each of the four labels the panel fills gets its own text mesh, so Label can read
            // back what the popup wrote.
            typeof(UserProfilePanel).GetField(label, Any).SetValue(panel, new GameObject(label).AddComponent<tk2dTextMesh>());
        }
        // The panel is stored in the popup's field of the same name, oldProfile or newProfile,
        // where the popup writes the profiles it shows.
        typeof(UserProfilePopup).GetField(field, Any).SetValue(popup, panel);
        return panel;
    }

    private static string Label(UserProfilePanel panel, string field)
    {
        return ((tk2dTextMesh)typeof(UserProfilePanel).GetField(field, Any).GetValue(panel)).text;
    }
}
