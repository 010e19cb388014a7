/*
 * Registers the game managers as static properties tagged with the Manager attribute, so code
 * reaches them as Managers.X. It also keeps one shared flag for a pending platform login:
 * IsWaitingForLogins exposes it to the base class, and the login callbacks clear it. The Escape
 * key closes a popup or navigates back. The purchase manager is wired through a named hookup
 * method that picks a store component by build flag. A static helper writes card image lists to
 * text files, comparing loaded sprites with the pictures cards use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DorvaDex;

[AddComponentMenu("Tyrant/Managers/Managers")]
public class Managers : AbstractManagers
{
    private static List<IManager> _startSequence;

    /// <summary>
    /// InitStageArg passes a stage number to the attribute; properties without it take the
    /// attribute's default.
    /// </summary>
    [Manager(InitStageArg = 0)]
    public static AppManager App { get; private set; }

    [Manager(InitStageArg = 0)]
    public static ScreenManager ScreenMgr { get; private set; }

    [Manager]
    public static AudioManager Audio { get; private set; }

    private static MeshPool _meshPool = null;
    public static MeshPool meshPool {
        get {
            // Created on first access by adding a MeshPool component to the shared managers
            // object, then reused from _meshPool.
            return _meshPool ?? (_meshPool = AbstractManagers.instance.gameObject.AddComponent<MeshPool>());
        }
    }

    [Manager(InitStageArg = 0)]
    public static SpriteManager Sprite { get; private set; }

    [Manager]
    public static CombatManager Combat { get; private set; }
    [Manager]
    public static MissionManager Mission { get; private set; }
    [Manager]
    public static RaidManager Raid { get; private set; }
    [Manager]
    public static GuildWarManager GuildWar { get; private set; }

    [Manager]
    public static ChatManager Chat { get; private set; }

    [Manager]
    public static ExperimentManager Experiments { get; private set; }
    [Manager]
    public static PlayerManager Player { get; private set; }


    [Manager(InitStageArg=3)]
    public static CardManager Card { get; private set; }

    [Manager]
    public static FusionManager Fusion { get; private set; }

    [Manager]
    public static EquipmentManager Equipment { get; private set; }

    [Manager]
    public static InventoryManager Inventory { get; private set; }

    [Manager]
    public static AchievementManager Achievement { get; private set; }

    [Manager]
    public static StoreManager Store { get; private set; }

    [Manager]
    public static StatsManager Stats { get; private set; }

    [Manager]
    public static UpgradeManager Upgrade { get; private set; }

    [Manager]
    public static EntityManager Entity { get; private set; }

    [Manager(InitStageArg = 1)]
    public static AuthenticationManager Authentication { get; private set; }

    [Manager]
    public static DeckManager Deck { get; private set; }

    [Manager]
    public static RewardManager Reward { get; private set; }

    [Manager(InitStageArg = 0)]
    public static LoggingManager Logging { get; private set; }

    [Manager(InitStageArg=0)]
    public static AnalyticsManager Analytics { get; private set; }

    [Manager(InitStageArg=2)]
    public static InitializationManager Initialization { get; private set; }

    [Manager]
    public static NewsManager News { get; private set; }

    [Manager]
    public static EffectsManager Effects { get; private set; }

    /**
     * +Manager Name: iAP
     * +Description: Responsible for Submitting the purchase requests and getting back the server response and communicate with it to update the purchaed item details .
     */

    [Manager(CustomHookup = "InitPlatformPurchaseManager")]
    public static IPurchaseManager IAP { get; private set; }

    [Manager]
    public static TutorialManager Tutorial { get; private set; }

    [Manager]
    public static GuildManager Guild { get; private set; }

    [Manager]
    public static CinematicManager Cinematic { get; private set; }

    [Manager]
    public static EventTimelineManager Events { get; private set; }

    [Manager]
    public static LeagueManager League { get; private set; }

    [Manager]
    public static FactionManager Faction { get; private set; }

    [Manager]
    public static EndlessDungeonManager EndlessDungeon { get; private set; }


    // PLATFORM-SPECIFIC LOGIN LOGIC:

    protected override bool IsWaitingForLogins
    {
        get
        {
            // True from the start of a platform login until OnKongLogged or OnKongLoginFailed
            // clears it.
            return isWaitingForKongLoginAttempt;
        }
    }

    protected override string _UserID
    {
        get
        {
            return Authentication.UserID;
        }
    }

    protected override string _Password
    {
        get
        {
            return Authentication.Password;
        }
    }



    protected override void BeginLogin_iPhone()
    {
        isWaitingForKongLoginAttempt = true;
        // The flag is raised before the base call, so it is already set while the base login runs.
        base.BeginLogin_iPhone();
    }

    protected override void BeginLogin_Webplayer()
    {
        // Only builds with IsKongWebBuild wait for a login; others leave the flag unchanged, and
        // this override never calls the base login.
        if (AppManager.IsKongWebBuild)
        {
			isWaitingForKongLoginAttempt = true;
		}
    }

    /// <summary>
    /// Static, so every Managers instance shares one login-wait flag.
    /// </summary>
    private static bool isWaitingForKongLoginAttempt;

    /// <summary>
    /// Named by the IAP property's CustomHookup string. It returns a purchase component already
    /// attached to this GameObject, chosen by AppInfo's build flag, and GetComponent gives null if
    /// that component isn't attached.
    /// </summary>
    private IPurchaseManager InitPlatformPurchaseManager() {
        if (AppInfo.IsAmazonBuild) {
            return gameObject.GetComponent<IAPAmazonManager>();
        } else {
            return gameObject.GetComponent<IAPDroidManager>();
        }
    }

    public void OnKongLogged() {
        isWaitingForKongLoginAttempt = false;
    }

    public void OnKongLoginFailed() {
        isWaitingForKongLoginAttempt = false;
    }

    private void Update() {
        // Unity also reports the Android back button as Escape. In the Battle screen the key is
        // ignored. Otherwise an open popup is closed, unless the UI is locked or the screen is
        // Combat, in which case the screen navigates back instead.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (ScreenMgr.CurrentScreen == TScreen.Battle) {
                return;
            }

            if (Popup.IsPopupOpen() && !ScreenMgr.IsUILocked && ScreenMgr.CurrentScreen != TScreen.Combat) {
                ScreenMgr.CloseActivePopup();
            } else {
                ScreenMgr.NavigateBack();
            }
        }
    }

    static void OutputImageList() {
        // Both dictionaries act as sets of names; their bool values are never read.
        Dictionary<string, bool> _loaded_images = new Dictionary<string, bool>();
        Dictionary<string, bool> _used_images = new Dictionary<string, bool>();
        string text = string.Empty;

        Dictionary<string, SpriteInfo> _all_images = Managers.Sprite.GetSprites(TSprite.Card);
        // Lists each distinct card sprite name once, in dictionary order.
        foreach (KeyValuePair<string, SpriteInfo> _pair in _all_images) {
            if (_loaded_images.ContainsKey(_pair.Value.Name) == false) {
                text += _pair.Value.Name + "\n";
                _loaded_images.Add(_pair.Value.Name, true);
            }
        }

        System.IO.File.WriteAllText("/Users/devuser/Desktop/loaded_card_images.txt", text);
        text = string.Empty;

        // Card pictures are lowercased before comparison, while sprite names are kept as loaded.
        foreach (Tyrant.Data.Card _card in Managers.Card.GetAllCards()) {
            string card_pic = _card.Picture.ToLower();
            string image_extensions = ".jpg.png.bmp.gif.swf";
            // Strips a trailing four-character extension found in image_extensions: "Hero.PNG"
            // becomes "hero.png" and then "hero".
            string extension = card_pic.Substring(card_pic.Length - 4, 4);
            if (image_extensions.IndexOf(extension) != -1) {
                card_pic = card_pic.Substring(0, card_pic.Length - 4);
            }

            if (_used_images.ContainsKey(card_pic) == false) {
                text += card_pic + "\n";
                _used_images.Add(card_pic, true);
            }
        }

        System.IO.File.WriteAllText("/Users/devuser/Desktop/used_card_images.txt", text);
        text = string.Empty;

        // Names loaded as sprites but used by no card.
        foreach (KeyValuePair<string, bool> _pair in _loaded_images) {
            if (_used_images.ContainsKey(_pair.Key) == false) {
                text += _pair.Key + "\n";
            }
        }
        System.IO.File.WriteAllText("/Users/devuser/Desktop/orphan_loaded_images.txt", text);
        text = string.Empty;

        // Names that cards use but that have no loaded sprite.
        foreach (KeyValuePair<string, bool> _pair in _used_images) {
            if (_loaded_images.ContainsKey(_pair.Key) == false) {
                text += _pair.Key + "\n";
            }
        }
        System.IO.File.WriteAllText("/Users/devuser/Desktop/orphan_used_images.txt", text);
    }
}
