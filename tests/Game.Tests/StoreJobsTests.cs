/*
 * Drives the store, popup stack, event, objective, news, tutorial, settings and codex code through
 * the game's own managers, each test booting a new game with GameRun.Start, mostly on the
 * store.json seed. Tests build bare components with Child and wire only the labels and popups the
 * code under test touches. They then run frames with GameRun.Frames, or poll with GameRun.Until
 * until the server's reply has changed gold, volt coins (WarBonds), inventory or flags. UnitsOf
 * gives before-and-after unit counts, and RecordedFlags reads what the server stored through a
 * second session. Tests that add Messenger listeners or swap Social.Active undo that in finally
 * blocks.
 */
using System.Collections.Generic;
using System.Linq;
using DorvaDex;
using DorvaDex.Data;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

/// <summary>Store jobs (quartermaster, crates and new units, volt coins, gift, events, objectives, news, tutorial,
/// settings) and the popup stack, on the seed store.json.</summary>
public class StoreJobsTests
{
    /// <summary>
    /// Boots on store.json and builds the quartermaster with its buy-coins and volt coin popups as
    /// bare objects, labels set before any frame runs; the 0.2 seconds of frames let the new
    /// components run their first updates before a test drives them.
    /// </summary>
    private static StoreController OpenStore()
    {
        GameRun.Start("store.json");
        StoreController store = Child<StoreController>("Quartermaster");
        store.buyCoinsPopup = Child<BuyCoinsPopup>("BuyCoinsPopup");
        store.buyCoinsPopup.coinsLabel = Child<tk2dTextMesh>("Coins");
        store.buyCoinsPopup.costLabel = Child<tk2dTextMesh>("Cost");
        store.WarBondPopup = Child<BuyWarBondPopup>("BuyWarBondPopup");
        GameRun.Frames(0.2f);
        return store;
    }

    private static List<ServiceCardData> UnitsOf(int cardID)
    {
        // Returns a new list each call, so tests take its Count before and after a purchase and
        // compare; a bought unit shows as a rise of one, whatever the seed already held.
        return Managers.Deck.Inventory.FindAll(c => c.CardID == cardID);
    }

    [Fact]
    public void StoreSellsAnItemForGoldAtItsListedPrice()
    {
        StoreController store = OpenStore();
        int tanks = UnitsOf(4).Count;

        // Item 1 is bought by its ID; the player starts with 500 gold, so a drop to 200 means the
        // listed price of 300 was charged.
        store.BuyStoreItem(1);

        Assert.True(GameRun.Until(() => Managers.Player.Gold == 200));
        Assert.Equal(tanks + 1, UnitsOf(4).Count);
    }

    [Fact]
    public void StoreAsksForTheCurrencyAPurchaseLacks()
    {
        StoreController store = OpenStore();
        int gunships = UnitsOf(6).Count;

        // 1,200 gold with 500: no purchase; the buy-gold popup offers the 700 missing for 28 volt coins.
        store.BuyStoreItem(3);
        // The popup opens at once, with no frame run: the missing amount is 1,200 − 500 = 700
        // gold, priced at 28 volt coins, 25 gold per coin.
        Assert.True(store.buyCoinsPopup.gameObject.activeSelf);
        Assert.Equal("700", store.buyCoinsPopup.coinsLabel.text);
        Assert.Equal("28", store.buyCoinsPopup.costLabel.text);
        // Confirming the popup pays 28 of the seed's 50 volt coins, leaving 22, and raises gold to
        // exactly the 1,200 the item needs.
        store.buyCoinsPopup.onBuyTapped();
        Assert.True(GameRun.Until(() => Managers.Player.Gold == 1200));
        Assert.Equal(22, Managers.Player.WarBonds);

        // Now affordable; the price goes out as shown ("1,200") and the server takes it.
        store.BuyStoreItem(3);
        // 1,200 − 1,200 leaves 0 gold, and the gunship (card 6) joins the inventory.
        Assert.True(GameRun.Until(() => Managers.Player.Gold == 0));
        Assert.Equal(gunships + 1, UnitsOf(6).Count);

        // A volt coin item, bought after its confirmation, takes volt coins.
        store.BuyStoreItem(Managers.Store.GetStoreItem(2), false);
        // From 22 volt coins down to 2, so item 2 costs 20.
        Assert.True(GameRun.Until(() => Managers.Player.WarBonds == 2));

        // Too few volt coins for the crate: the volt coin offers open instead, nothing is bought.
        store.BuyStoreItem(Managers.Store.GetStoreItem(4), false);
        // The crate costs 30 volt coins (see the crate test, 50 → 20), more than the 2 left, so
        // the offers popup opens; the half second of frames gives any stray request time to land,
        // and the unchanged 2 coins show nothing was charged.
        Assert.True(store.WarBondPopup.gameObject.activeSelf);
        GameRun.Frames(0.5f);
        Assert.Equal(2, Managers.Player.WarBonds);
    }

    [Fact]
    public void CrateOfChanceBringsItsUnitIntoTheArmy()
    {
        StoreController store = OpenStore();
        ServiceStoreItemData crate = Managers.Store.GetStoreItem(4);
        // The crate is a chance pack of units, so its one unit comes from the server's reply
        // rather than from a fixed listing.
        Assert.Equal("unit", crate.gachaData.GetGachaType());
        Assert.True(crate.gachaData.IsChancePack());
        int gunships = UnitsOf(6).Count;

        // What the crate popup's open button does.
        store.BuyStoreItem(crate, false, false);

        // 50 − 30 leaves 20 volt coins, and one gunship arrives.
        Assert.True(GameRun.Until(() => Managers.Player.WarBonds == 20));
        Assert.Equal(gunships + 1, UnitsOf(6).Count);
    }

    /// <summary>A social platform with a signed-in player, keeping the achievement progress reported.</summary>
    private sealed class SignedIn : ISocialPlatform, ILocalUser
    {
        /// <summary>
        /// Records every achievement ID reported, in order; ReportProgress never calls its
        /// callback, while Authenticate answers true at once.
        /// </summary>
        public readonly List<string> Progress = new List<string>();

        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get { return true; } }
        public string id { get { return "1"; } }
        public void Authenticate(System.Action<bool> callback) { callback(true); }
        public void ReportProgress(string achievementID, double progress, System.Action<bool> callback) { Progress.Add(achievementID); }
        public void ReportScore(long score, string board, System.Action<bool> callback) { }
        public void ShowAchievementsUI() { }
    }

    /// <summary>Buys the item as the store's buy button does, until the purchase's callback has run.</summary>
    private static void Buy(StoreController store, int itemID)
    {
        // The callback takes the reply's banner, which these replies do not hold.
        Managers.Store.BannerItem = Managers.Store.GetStoreItem(itemID);
        // BannerItem is set non-null first, so its return to null can only come from the
        // purchase's callback; the wait below therefore ends exactly when that callback has run.
        store.BuyStoreItem(Managers.Store.GetStoreItem(itemID), false);
        Assert.True(GameRun.Until(() => Managers.Store.BannerItem == null));
    }

    [Fact]
    public void PurchaseBringingOneUnitRevealsItAndCountsItForAchievements()
    {
        StoreController store = OpenStore();
        SignedIn player = new SignedIn();
        ISocialPlatform before = Social.Active;
        // The previous platform is kept and put back in the finally block, so later tests do not
        // report to this fake player.
        Social.Active = player;
        try
        {
            int artillery = UnitsOf(5).Count;

            Buy(store, 2);

            // Buy returns only after the callback, so the counts and the reveal popup are checked
            // with no further frames.
            Assert.Equal(artillery + 1, UnitsOf(5).Count);
            Assert.True(Managers.ScreenMgr.NewUnitPopup.gameObject.activeSelf);
            // An artillery is of rarity 3.
            Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_GET_T3" }, player.Progress);
            Assert.Empty(EngineLoop.Exceptions);
        }
        finally
        {
            Social.Active = before;
        }
    }

    [Fact]
    public void CrateBringingSeveralUnitsShowsThemTogether()
    {
        StoreController store = OpenStore();
        int medics = UnitsOf(3).Count;
        int gunships = UnitsOf(6).Count;

        // Item 6 brings one medic and two gunships for 10 volt coins (50 → 40).
        Buy(store, 6);

        Assert.Equal(medics + 1, UnitsOf(3).Count);
        Assert.Equal(gunships + 2, UnitsOf(6).Count);
        Assert.Equal(40, Managers.Player.WarBonds);
        // The popup for several units lists them in its grid while their crates drop.
        ReceiveMultipleUnits shown = Object.FindObjectOfType<ReceiveMultipleUnits>();
        GameRun.Frames(1f);
        int[] listed = System.Array.ConvertAll(shown.GetComponentsInChildren<UnitInfoThumbnail>(), t => t.card.CardID);
        System.Array.Sort(listed);
        Assert.Equal(new[] { 3, 6, 6 }, listed);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void BuyingVoltCoinsForMoneyEndsUnpaid()
    {
        StoreController store = OpenStore();
        List<string> failures = new List<string>();
        int successes = 0;
        System.Action<string> failed = m => failures.Add(m);
        Callback succeeded = () => successes++;
        Messenger<string>.AddListener("IAP_PURCHASE_FAILED", failed);
        Messenger.AddListener("IAP_PURCHASE_SUCCESS", succeeded);
        try
        {
            // The bundle goes to the platform's billing (Google's here), which has no products to sell.
            Assert.IsType<IAPDroidManager>(Managers.IAP);
            store.BuyStoreItem(Managers.Store.GetStoreItem(5), false);
            // The failure is broadcast before the buy call returns, with no frame run, and item 5
            // is no longer found among the store items.
            Assert.Equal(new[] { "No products found." }, failures);
            Assert.Null(Managers.Store.GetStoreItem(5));

            // A purchase the billing reports as paid still needs the server's check of its receipt.
            GooglePurchase purchase = new GooglePurchase();
            purchase.productId = "tokens_100";
            purchase.originalJson = "{\"productId\":\"tokens_100\"}";
            purchase.signature = "unsigned";
            // A purchase reported as paid by billing is passed on for the server's receipt check;
            // this one fails it, raising the second failure message.
            GoogleIABManager.RaisePurchaseSucceededForTest(purchase);
            Assert.True(GameRun.Until(() => failures.Count == 2));
            Assert.Equal("The purchase could not be verified.", failures[1]);
            // After a store refresh and half a second of frames no success has been broadcast and
            // the volt coins are still the seed's 50.
            Managers.Store.Refresh();
            GameRun.Frames(0.5f);
            Assert.Equal(0, successes);
            Assert.Equal(50, Managers.Player.WarBonds);
        }
        finally
        {
            Messenger<string>.RemoveListener("IAP_PURCHASE_FAILED", failed);
            Messenger.RemoveListener("IAP_PURCHASE_SUCCESS", succeeded);
        }
    }

    [Fact]
    public void BackOnTheBaseQuitsOnlyOnceConfirmed()
    {
        GameRun.Start("store.json");
        ConfirmPopup confirm = Managers.ScreenMgr.ConfirmPopup;

        // Back on the base screen only opens the confirm popup; the quit request waits for OK,
        // which also closes the popup.
        Managers.ScreenMgr.NavigateBack();

        Assert.True(confirm.gameObject.activeSelf);
        Assert.False(EngineLoop.QuitRequested);
        confirm.OKTapped();
        Assert.False(confirm.gameObject.activeSelf);
        Assert.True(EngineLoop.QuitRequested);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void PopupsStackAndUnstackThroughThePopupManager()
    {
        GameRun.Start("store.json");
        Popup first = Child<Popup>("First");
        Popup second = Child<Popup>("Second");
        GameObject shadow = Managers.ScreenMgr.ShadowBG.gameObject;
        Assert.False(first.gameObject.activeSelf);

        first.OpenPopup();
        second.OpenPopup();
        Assert.True(first.gameObject.activeSelf && second.gameObject.activeSelf);
        // With two popups open the shadow's z lies between them, the newer one at the lowest z, so
        // the shadow sits between the top popup and the one below it.
        Assert.True(second.transform.position.z < shadow.transform.position.z);
        Assert.True(shadow.transform.position.z < first.transform.position.z);

        second.ClosePopup();
        Assert.False(second.gameObject.activeSelf);
        // Closing the top popup leaves the popup manager with the first still open.
        Assert.True(AbstractManagers.Popup.IsPopupOpen());
        // The shadow moves behind the popup now on top.
        Assert.True(shadow.activeSelf && first.transform.position.z < shadow.transform.position.z);

        Managers.ScreenMgr.CloseActivePopup();
        Assert.False(first.gameObject.activeSelf);
        // Closing the last open popup leaves none open and hides the shadow.
        Assert.False(AbstractManagers.Popup.IsPopupOpen());
        Assert.False(shadow.activeSelf);
    }

    /// <summary>The flags the server recorded, as a second session (the next start) reads them.</summary>
    private static ServiceUserFlagData RecordedFlags()
    {
        // A new service client with the current account's credentials runs InitGame as a coroutine
        // on the managers' instance; each call makes a fresh request, which is why tests poll this
        // inside GameRun.Until until the server has stored the flag.
        TyrantMobileService service = new TyrantMobileService(AppInfo.SynapseServerUrl);
        service.SetCredentials(Managers.Authentication.UserID, Managers.Authentication.Password);
        InitResponse init = null;
        AbstractManagers.instance.StartCoroutine(service.InitGame(r => init = r));
        Assert.True(GameRun.Until(() => init != null));
        return init.UserData.Flags;
    }

    private static T Child<T>(string name) where T : Component
    {
        // Each call makes a new active root object holding just the one component; callers parent
        // it themselves where needed.
        return new GameObject(name).AddComponent<T>();
    }

    [Fact]
    public void EventRewardsAreClaimedFromTheEventOverview()
    {
        GameRun.Start("store.json");
        // The event was not known before this start, so it is the new one.
        Assert.Equal(7, Managers.Events.getNewEvent().EventID);
        // Marked as viewed so that, after the claim, a null from getNewEvent shows the reply did
        // not make event 7 new again.
        Managers.Events.setViewedEvent();

        EventOverviewPopup overview = Child<EventOverviewPopup>("EventOverviewPopup");
        overview.nameLabel = Child<tk2dTextMesh>("Name");
        overview.descLabel = Child<tk2dTextMesh>("Desc");
        overview.timeLeftLabel = Child<tk2dTextMesh>("TimeLeft");
        overview.pointsLabel = Child<tk2dTextMesh>("Points");
        overview.rankLabel = Child<tk2dTextMesh>("Rank");
        overview.rewardGrid = Child<SwipeGrid>("Rewards");
        overview.viewButton = new GameObject("View");
        overview.claimButton = new GameObject("Claim");
        // Only the labels, grid and two buttons Refresh writes to are supplied; the rank is shown
        // as "#" plus the number.
        overview.Refresh(Managers.Events.FindEvent(7));
        Assert.Equal("Jungle Offensive", overview.nameLabel.text);
        Assert.Equal("40", overview.pointsLabel.text);
        Assert.Equal("#3", overview.rankLabel.text);
        // The event has ended with its rewards unclaimed: claim shows instead of view.
        Assert.Equal("Event Finished", overview.timeLeftLabel.text);
        Assert.True(overview.claimButton.activeSelf && !overview.viewButton.activeSelf);
        Assert.False(Managers.Events.FindEvent(7).HasClaimedRewards);

        // The claim goes to the server; HasClaimedRewards turns true once its reply is read.
        overview.onClaimTapped();

        Assert.True(GameRun.Until(() => Managers.Events.FindEvent(7).HasClaimedRewards));
        // The same event in the reply is not new again.
        Assert.Null(Managers.Events.getNewEvent());
        // The rewards popup read the raid rewards, with raids disabled since the start.
        GameRun.Frames(0.2f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    private static GiftBoxController OpenGift(StoreController store)
    {
        GiftBoxController gift = Child<GiftBoxController>("GiftBox");
        // The gift box is made a child of the store's object before its labels and ad box are
        // supplied.
        gift.transform.parent = store.transform;
        gift.cost = Child<tk2dTextMesh>("Cost");
        gift.remainingBattlesLabel = Child<tk2dTextMesh>("Remaining");
        gift.adBox = Child<SalvageCrateAdBox>("AdBox");
        GameRun.Frames(0.2f);
        return gift;
    }

    [Fact]
    public void GiftBundleShowsItsBattlesAndIsBoughtFromItsBox()
    {
        StoreController store = OpenStore();
        GiftBoxController gift = OpenGift(store);
        Assert.Equal("100", gift.cost.text);
        Assert.Equal("5/5", gift.remainingBattlesLabel.text);
        int soldiers = UnitsOf(1).Count;

        // Tapping the ad box buys the gift bundle: 500 − 100 leaves 400 gold, and one soldier
        // (card 1) arrives.
        gift.adBox.onTapped();

        Assert.True(GameRun.Until(() => Managers.Player.Gold == 400));
        Assert.Equal(soldiers + 1, UnitsOf(1).Count);
        // The purchase counts for this period: the gift's flyout, made again, has one battle fewer.
        Assert.Equal("4/5", OpenGift(store).remainingBattlesLabel.text);
    }

    [Fact]
    public void BattleTicketOfferFillsTheSlotItsCostNames()
    {
        OpenStore();
        BattleTicketsController tickets = Child<BattleTicketsController>("BattleTickets");
        SalvageCrateAdBox[] boxes = new SalvageCrateAdBox[2];
        for (int i = 0; i < boxes.Length; i++)
        {
            boxes[i] = Child<SalvageCrateAdBox>("Slot" + i);
            // Each box gets a Slot component and is parented under the flyout, so the flyout can
            // find its slots among its children.
            boxes[i].gameObject.AddComponent<Slot>();
            boxes[i].transform.parent = tickets.transform;
            boxes[i].costLabel = Child<tk2dTextMesh>("Cost");
        }

        // Handed the store's offers by id, the flyout puts the ticket (Crate_Salvage, 2 volt coins) in slot 1.
        tickets.updateButtons(Managers.Store.StoreItems.ToDictionary(item => item.ItemID.ToString()));

        // Slot 0 receives no offer, so its cost label stays blank.
        Assert.True(string.IsNullOrEmpty(boxes[0].costLabel.text));
        Assert.Equal("2", boxes[1].costLabel.text);
    }

    [Fact]
    public void FinishedObjectiveIsClaimedForItsReward()
    {
        GameRun.Start("store.json");
        Assert.True(Managers.Achievement.hasReadyAchievements());

        // Claiming objective 1 leaves one objective in the list and raises gold from 500 to 600.
        Managers.Achievement.completeAchievement(1);

        Assert.True(GameRun.Until(() => Managers.Achievement.getAchievements().Count == 1));
        Assert.Equal(600, Managers.Player.Gold);
        Assert.False(Managers.Achievement.hasReadyAchievements());
    }

    [Fact]
    public void CompletedObjectivesAreShownBeforeTheScreenChanges()
    {
        GameRun.Start("store.json");
        AchievementCompletePopup popup = Child<AchievementCompletePopup>("AchievementCompletePopup");
        popup.NameLabel = Child<tk2dTextMesh>("Name");
        popup.GoldLabel = Child<tk2dTextMesh>("Gold");
        popup.WarBondLabel = Child<tk2dTextMesh>("WarBonds");

        // A reply naming two objectives just completed, read as every reply is.
        JSONObject reply = new JSONObject(@"{""result"":true,""time"":1700000000,""completed_achievements"":[
            {""achievement_id"":1,""name"":""Squad Leader"",""progress"":1,""max_progress"":1,""reward"":{""sc"":100}},
            {""achievement_id"":3,""name"":""Quartermaster"",""progress"":1,""max_progress"":1,""reward"":{""hc"":5}}]}");
        // The reply is dispatched and then parsed as an APIResponse; together these queue the
        // completed objectives for the popup, which shows the first at once.
        AbstractManagers.DispatchAPIResponse(reply);
        new APIResponse(reply);
        Assert.Equal("Squad Leader", popup.NameLabel.text);
        Assert.Equal("100", popup.GoldLabel.text);

        // The second is shown instead of leaving; the screen changes once it is closed.
        Assert.False(Managers.ScreenMgr.NavigateTo(TScreen.Map));
        Assert.Equal("Quartermaster", popup.NameLabel.text);
        Assert.Equal("5", popup.WarBondLabel.text);
        // The second objective pays only volt coins (hc), so the gold label is hidden and the volt
        // coin label shows 5.
        Assert.False(popup.GoldLabel.gameObject.activeSelf);
        Assert.Equal(TScreen.Base, Managers.ScreenMgr.CurrentScreen);
        popup.ClosePopup();
        // Closing the last queued objective lets the blocked change to the map go through.
        Assert.True(GameRun.Until(() => Managers.ScreenMgr.CurrentScreen == TScreen.Map));

        // One with no reward is passed over for the next; once that is closed the screen changes.
        reply = new JSONObject(@"{""result"":true,""time"":1700000000,""completed_achievements"":[
            {""achievement_id"":4,""name"":""Scout"",""progress"":1,""max_progress"":1},
            {""achievement_id"":1,""name"":""Squad Leader"",""progress"":1,""max_progress"":1,""reward"":{""sc"":100}}]}");
        AbstractManagers.DispatchAPIResponse(reply);
        new APIResponse(reply);
        // Scout has no reward, so it is skipped and Squad Leader is shown first; once it is closed
        // nothing is queued and navigation returns true.
        Assert.Equal("Squad Leader", popup.NameLabel.text);
        popup.ClosePopup();
        Assert.True(Managers.ScreenMgr.NavigateTo(TScreen.Base));
    }

    [Fact]
    public void NewsIsNewOnlyUntilSeen()
    {
        GameRun.Start("store.json");
        Assert.Equal(2, Managers.News.CurrentNews.Count);
        // Reading isNew marks the news as seen: true on the first read, false on the second.
        Assert.True(Managers.News.isNew);
        Assert.False(Managers.News.isNew);

        // The update brings the same news: still seen. Seen up to an older item only: new again.
        bool updated = false;
        Callback onUpdate = () => updated = true;
        Messenger.AddListener("INITIAL_DATA_UPDATED", onUpdate);
        // ForceRefresh fetches the initial data again and broadcasts INITIAL_DATA_UPDATED when
        // done; the listener is removed before the next checks.
        Managers.Initialization.ForceRefresh();
        Assert.True(GameRun.Until(() => updated));
        Messenger.RemoveListener("INITIAL_DATA_UPDATED", onUpdate);
        Assert.False(Managers.News.isNew);
        // Setting last_news to a mark older than the current items makes the news count as new
        // again.
        PlayerPrefs.SetString("last_news", "2024-01-01");
        Assert.True(Managers.News.isNew);
    }

    [Fact]
    public void TutorialGuideRunsThroughItsStepsAndIsSaved()
    {
        GameRun.Start("store.json");
        List<string> highlighted = new List<string>();
        System.Action<string> onHighlight = id => highlighted.Add(id);
        Messenger<string>.AddListener("TUTORIAL_HIGHLIGHT_ELEMENT", onHighlight);
        try
        {
            TutorialElement item = Child<TutorialElement>("StoreItem");
            item.ElementID = "StoreItem";
            item.Highlight = Child<TutorialHighlight>("Glow");
            // The guide is not running before the store is opened.
            Assert.False(Managers.Tutorial.InTutorial);

            // The first visit to the store starts the guide and highlights its first element.
            Child<StoreController>("Quartermaster");
            GameRun.Frames(0.2f);
            Assert.True(Managers.Tutorial.InTutorial);
            // The store's first update starts the guide and highlights StoreItem; the element
            // turns its glow on.
            Assert.Equal(new[] { "StoreItem" }, highlighted);
            Assert.True(item.Highlight.gameObject.activeSelf);

            // As the confirm popup and the new unit reveal report themselves.
            Managers.Tutorial.SendEvent("confirmPopup", "1");
            // Each reported event advances the guide one step: the confirm popup highlight moves
            // to StoreBuyButton and StoreItem's glow goes off.
            Assert.Equal(new[] { "StoreItem", "StoreBuyButton" }, highlighted);
            Assert.False(item.Highlight.gameObject.activeSelf);
            Managers.Tutorial.SendEvent("receivedNewUnit", "1");

            // The new unit event ends the guide and disables it; the server later records the
            // tutorial flag as 1.
            Assert.False(Managers.Tutorial.InTutorial);
            Assert.True(Managers.Tutorial.Disabled);
            Assert.True(GameRun.Until(() => RecordedFlags().Tutorial == 1));
        }
        finally
        {
            Messenger<string>.RemoveListener("TUTORIAL_HIGHLIGHT_ELEMENT", onHighlight);
        }
    }

    [Fact]
    public void DecliningTheTutorialEndsTheGuide()
    {
        GameRun.Start("store.json");
        Child<StoreController>("Quartermaster");
        GameRun.Frames(0.2f);
        Assert.True(Managers.Tutorial.InTutorial);

        // Confirming the decline ends and disables the guide, and the server records the tutorial
        // flag as -1, unlike the 1 of a guide run to its end.
        Child<TutorialConfirmDisable>("TutorialConfirmDisable").YesTapped();

        Assert.False(Managers.Tutorial.InTutorial);
        Assert.True(Managers.Tutorial.Disabled);
        Assert.True(GameRun.Until(() => RecordedFlags().Tutorial == -1));
    }

    [Fact]
    public void SettingsAreSavedAsUserFlags()
    {
        GameRun.Start("store.json");
        int updates = 0;
        Callback updated = () => updates++;
        Messenger.AddListener("PLAYER_SETTING_UPDATED", updated);
        try
        {
            // Each setting change is sent to the server as a user flag; the repeated speed of 2 is
            // a no-op.
            Managers.Player.MusicSetting = false;
            Managers.Player.SoundSetting = false;
            Managers.Player.AutoPilotSetting = true;
            Managers.Player.CombatSpeedSetting = 2;
            // The same value again sends nothing.
            Managers.Player.CombatSpeedSetting = 2;
            // The wait is for six PLAYER_SETTING_UPDATED broadcasts before the flags are read from
            // a new session.
            Assert.True(GameRun.Until(() => updates == 6));
        }
        finally
        {
            Messenger.RemoveListener("PLAYER_SETTING_UPDATED", updated);
        }

        ServiceUserFlagData flags = RecordedFlags();
        Assert.False(flags.MusicOn);
        Assert.False(flags.SoundOn);
        Assert.True(flags.AutoPilotOn);
        Assert.Equal(2, flags.Speed);
    }

    [Fact]
    public void CodexListsTheAttainableUnitsThroughItsFilter()
    {
        // Uses the default seed; card 2001 is not among the attainable cards, so the codex never
        // lists it.
        GameRun.Start();
        List<Tyrant.Data.Card> cards = Managers.Card.GetPlayerAttainableCards();
        Assert.DoesNotContain(cards, c => c.ID == 2001);

        InventoryFilter filter = new InventoryFilter();
        filter.Rarity = 3;
        // Rarity 3 matches cards 5 and 6; adding the flank skill narrows it to 6.
        Assert.Equal(new[] { 5, 6 }, Codex(cards, filter));
        filter.ToggleSkill(Managers.Card.GetSkillTypeByID("flank"));
        Assert.Equal(new[] { 6 }, Codex(cards, filter));
        // Choosing the same rarity again clears it; the skill alone still filters.
        filter.Rarity = 3;
        Assert.Equal(new[] { 6 }, Codex(cards, filter));
    }

    private static int[] Codex(List<Tyrant.Data.Card> cards, InventoryFilter filter)
    {
        // Each card is matched at its level 1 stats, and the IDs keep the attainable list's order.
        return cards.FindAll(c => filter.Matches(c, c.getLevel(1))).ConvertAll(c => c.ID).ToArray();
    }
}
