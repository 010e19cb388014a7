/*
 * Displays one row of a ranking list. UpdateElement writes an entry's texts, text color, icon and
 * gauge, then resets the row to the inactive sprites; SetActive swaps in the highlight sprites.
 */
using UnityEngine;

public class GeneralRankingElement : SwipeElement 
{
    [SerializeField] private tk2dTextMesh Header;
    [SerializeField] private tk2dTextMesh PlayerName;
    [SerializeField] private tk2dTextMesh Rank;
    [SerializeField] private tk2dTextMesh Description;
    [SerializeField] private tk2dTextMesh Stat;
    [SerializeField] private WebLoadingSprite WebIcon;
    [SerializeField] private GaugeBar Gauge;
    [SerializeField] private tk2dBaseSprite Background;

    /// <summary>
    /// Sprite names swapped in by SetActive (active pair) and UpdateElement (inactive pair); they
    /// are public, so each instance can set its own.
    /// </summary>
    public string activeFill = "raid_ranking_yellow_fill";
    public string inactiveFill = "codex_header_button";
    public string activeBG = "raid_ranking_yellow_empty";
    public string inactiveBG = "raid_ranking_empty";


    public override void OnTapped ()
	{
        base.OnTapped();
	}

    /// <summary>
    /// Call this after UpdateElement, because UpdateElement restores the inactive sprites.
    /// </summary>
    public void SetActive()
    {
        // Switch to the active coloration.
        if (Gauge != null)
            Managers.Sprite.SwapSprite(Gauge.Gauge, TSprite.UI, activeFill);
        Managers.Sprite.SwapSprite(Background, TSprite.UI, activeBG);
    }

    public override void UpdateElement(int index, DorvaDex.Data.DataObject data)
    {
        base.UpdateElement(index, data);
        var rank = (ServiceRankingBoardData.ServiceRankingData)data;

        // A null entry hides the row and leaves its earlier texts in place.
        if (rank == null) {
            this.gameObject.SetActive(false);
            return;
        }

        Header.text = rank.Header;

        PlayerName.text = rank.Name;

        // The rank is blank when there is no player name or the rank is 0; rank 7 shows as "7.".
        if (string.IsNullOrEmpty(rank.Name) || rank.Rank == 0)
        {
            Rank.text = string.Empty;
        }
        else
        {
            Rank.text = rank.Rank + ".";
        }

        // The icon is hidden only when both the local and the web icon names are empty; otherwise
        // both names go to WebIcon.
        if (string.IsNullOrEmpty(rank.Icon) && string.IsNullOrEmpty(rank.WebIcon))
        {
            WebIcon.gameObject.SetActive(false);
        }
        else
        {
            WebIcon.gameObject.SetActive(true);
            WebIcon.SetSprite(TSprite.UI, rank.Icon, rank.WebIcon, true);
        }

        Description.text = rank.Description;

        Stat.text = rank.Stat;

        Header.color = rank.TextColor;
        PlayerName.color = rank.TextColor;
        Rank.color = rank.TextColor;
        Description.color = rank.TextColor;
        Stat.color = rank.TextColor;

        if (Gauge != null)
        {
            // Percentage is set against a capacity of 1.
            Gauge.Capacity = 1f;
            Gauge.SetValue(rank.Percentage);
        }

        // Change styling to inactive initially
        if (Gauge != null)
            Managers.Sprite.SwapSprite(Gauge.Gauge, TSprite.UI, inactiveFill);
        Managers.Sprite.SwapSprite(Background, TSprite.UI, inactiveBG);
    }

    public void onTapProfile()
    {
    }
}
