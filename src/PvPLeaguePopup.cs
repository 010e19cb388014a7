/*
 * Runs the PvP league screen, which shows the player's league emblem, name, rank, token count, a
 * countdown to the league end, a progress meter, and two pages (a reward list and a ranking board)
 * that slide in and out. OpenPopup draws the screen from the cached league JSON, then asks the
 * league manager for fresh data and passes RefreshScreen as the callback, so the screen is drawn a
 * second time when the response arrives. Update advances the countdown every frame and redraws the
 * token text when the count changes. Page switching goes through currentMode and ChangeScreens,
 * which tween a shared content container and the side bar.
 */
using System;
using System.Collections;

using UnityEngine;

using DorvaDex;
using DorvaDex.Data;

public class PvPLeaguePopup : Popup
{
    private enum Mode {
        Rewards,
        Ranks,
    }

    /// <summary>
    /// Starts as Rewards, because that is the enum's zero value, and stays at whatever page was
    /// last chosen while the popup is closed.
    /// </summary>
    private Mode currentMode;
    [SerializeField] private LeagueRewardList rewardList;
    [SerializeField] private Transform sideBar;

    [SerializeField] private WebLoadingSprite leagueEmblem;
    [SerializeField] private tk2dTextMesh leagueName;
    [SerializeField] private tk2dTextMesh rank;
    [SerializeField] private LeagueStatusMeter rankMeter;
    [SerializeField] private tk2dTextMesh timer;
    [SerializeField] private tk2dTextMesh tokenCount;

    [SerializeField] private GameObject rewardsButtonSelected;
    [SerializeField] private GameObject ranksButtonSelected;

    // This is what were actually modifying in the document for animation
    [SerializeField] private GameObject contentContainer;

    [SerializeField] private GeneralRankingBoard rankingBoard;

    /// <summary>
    /// Rebuilt from "league_rankings_data" on every RefreshScreen, but it is loaded into
    /// rankingBoard only in OnTapRanks, when the mode changes to Ranks.
    /// </summary>
    private ServiceRankingBoardData leagueRankings;

    [SerializeField] private float transitionTime = 0.3f;

    /// <summary>
    /// Set in Awake, so the accessor returns the most recently awakened popup, or null before any
    /// has awakened.
    /// </summary>
    private static PvPLeaguePopup instance = null;
    public static PvPLeaguePopup Instance {
        get {
            return instance;
        }
    }

    protected override void Awake() {
        instance = this;
        base.Awake();

        // base.Awake runs first while the object is still active, and then the popup is hidden
        // until it is opened.
        gameObject.SetActive(false);
    }

    private void TokenCount_RefreshText() {
        // With 3 tokens and a max_tokens entry of 5, this shows "3/5".
        tokenCount.text = Managers.League.PlayerLeagueData.tokens + "/" + DorvaDex.AbstractManagers.Data.GetJSONData("player_league_data\\max_tokens");
    }



    /// <summary>
    /// -1 cannot equal a real token count of 0 or more, so the first Update always redraws the
    /// tokens. long.MaxValue makes the first frame count as "before the end", so a league that has
    /// already expired triggers a refresh on that frame.
    /// </summary>
    private int prevTokenCount = -1;
    private long prevTimeRemaining = long.MaxValue;

    private int tier {
        get {
            return Managers.League.PlayerLeagueData.tier;
        }
    }

    public override void OpenPopup() {
        RefreshScreen();
        // Lays out the pages for the mode left from the last visit. OnTapRewards then switches to
        // Rewards if that mode was Ranks.
        ChangeScreens();

        base.OpenPopup();

        OnTapRewards();
        Managers.League.RefreshLeagueData(new APICallback(RefreshScreen));

        Managers.Tutorial.SendEvent("pvpLeaguePopup", "1");
    }

    /// <summary>
    /// Waits one frame, then keeps waiting while an iTween component is on this object, such as the
    /// popup's own open tween. Only then does it fill the meter from 0 to league_progress, so the
    /// fill is not hidden behind another animation.
    /// </summary>
    private IEnumerator OnTransitionComplete() {
        yield return new WaitForEndOfFrame();

        // Wait for any pending animation to stop
        while (GetComponent<iTween>() != null) {
            yield return new WaitForEndOfFrame();
        }

        // Animate our meter to fill with no delay
        rankMeter.Set(0, DorvaDex.AbstractManagers.Data.GetJSONData("player_league_data\\league_progress").FloatValue, true);
    }



    /// <summary>
    /// The response argument is ignored and everything is read from cached JSON. This lets the same
    /// method serve as an APICallback and as a direct call.
    /// </summary>
    private void RefreshScreen(APIResponse response = null)
    {
        leagueRankings = new ServiceRankingBoardData(DorvaDex.AbstractManagers.Data.GetJSONData("league_rankings_data"));

        // Hides the emblem's renderer when the league lookup for the player's tier returns null,
        // instead of showing a stale image.
        Action<WebLoadingSprite, ServiceLeagueData> refreshLeague = ((emblem, league) => {
            if (league == null) {
                emblem.GetComponent<Renderer>().enabled = false;
            } else {
                emblem.GetComponent<Renderer>().enabled = true;
                emblem.ResetSprite(TSprite.UI, league.image, league.image);
            }
        });

        refreshLeague(leagueEmblem, Managers.League[Managers.League.PlayerLeagueData.tier]);

        leagueName.text = Managers.League.CurrentName;
        leagueName.color = Managers.League.CurrentColor;

        // Set number of tokens left
        TokenCount_RefreshText();

        int _rank = Managers.League.PlayerLeagueData.rank;
        // A rank of 0 is shown as "Unranked"; a rank of 12 is shown as "Rank 12".
        rank.text = (_rank == 0) ? "Unranked" : "Rank " + _rank;

        rewardList.enabled = true;
        rewardList.RefreshData();

        // Init takes the tier from the JSON. The fill level is set afterwards, by
        // OnTransitionComplete.
        rankMeter.Init(DorvaDex.AbstractManagers.Data.GetJSONData("player_league_data\\tier").IntValue);

        // StartCoroutine needs an active object. When a refresh arrives while the popup is hidden,
        // the meter is initialised but not filled.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(OnTransitionComplete());

        }
    }

    protected override void Update() {
        base.Update();

        long timeRemaining = Managers.League.PlayerLeagueData.endtime - DorvaDex.AbstractManagers.GameTime.seconds;
        timer.text = FormatUtils.TimeFull(timeRemaining);
        // Fires only on the frame that crosses from a positive value to zero or below. If the
        // previous value was 1 and the current one is 0, a refresh is sent; on the next frame the
        // previous value is 0, so no second request goes out.
        if (prevTimeRemaining > 0 && timeRemaining <= 0) {
            Managers.League.RefreshLeagueData(new APICallback(RefreshScreen));
        }
        prevTimeRemaining = timeRemaining;

        // The reward list is refreshed together with the text, because the rewards shown depend on
        // the player's token count.
        if (prevTokenCount != Managers.League.PlayerLeagueData.tokens) {
            prevTokenCount = Managers.League.PlayerLeagueData.tokens;
            TokenCount_RefreshText();
            rewardList.RefreshData();
        }
    }

    private void OnTapRewards() {
        if (currentMode != Mode.Rewards) {
            currentMode = Mode.Rewards;
            ChangeScreens();
        }
    }

    private void OnTapRanks() {
        if (currentMode != Mode.Ranks) {
            currentMode = Mode.Ranks;
            // The board is filled before the slide starts, so it already has content when it comes
            // on screen.
            rankingBoard.LoadRankingBoard(leagueRankings);
            rankingBoard.setAutoSelectionEnabled(false);
            ChangeScreens();
        }
    }

    /// <summary>
    /// The container moves to x 0 for Rewards or to x -1200 for Ranks over transitionTime. The side
    /// bar moves to y -381 or y 700 over 1.5 times as long, so with 0.3 it takes 0.45 seconds. The
    /// hiding step is attached to the longer side-bar tween.
    /// </summary>
    private void ChangeScreens() {
        rewardsButtonSelected.SetActive(currentMode == Mode.Rewards); 
        ranksButtonSelected.SetActive(currentMode == Mode.Ranks); 

        // Ensure that both are active during animation to properly slide them
        this.rewardList.gameObject.SetActive(true);
        this.rankingBoard.gameObject.SetActive(true);

        Hashtable ani = new Hashtable();
        ani.Add("isLocal", true);
        ani.Add("position", (currentMode == Mode.Rewards) ? new Vector3(0, 0, contentContainer.transform.localPosition.z) : new Vector3(-1200, 0, contentContainer.transform.localPosition.z));
        ani.Add("time", transitionTime);
        iTween.MoveTo(contentContainer, ani);

        ani = new Hashtable();
        ani.Add("isLocal", true);
        ani.Add("position", (currentMode == Mode.Rewards) ? new Vector3(sideBar.localPosition.x, -381, sideBar.localPosition.z) : new Vector3(sideBar.localPosition.x, 700, sideBar.localPosition.z));
        ani.Add("time", transitionTime*1.5f);
        // currentMode is read when the tween finishes, not when it starts. If the player switches
        // pages again mid-slide, the page left visible matches the latest choice.
        ani.Add("oncomplete", new Action(() => {
            // Only hide off-screen piece once animation is complete
            this.rewardList.gameObject.SetActive((currentMode == Mode.Rewards));
            this.rankingBoard.gameObject.SetActive((currentMode == Mode.Ranks));
        }));

        iTween.MoveTo(sideBar.gameObject, ani);
    }

}
