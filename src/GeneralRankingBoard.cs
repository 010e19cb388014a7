using UnityEngine;
using System;

/// <summary>
/// Shows a ranking board as a pinned first row plus a scrollable grid holding every later row, and
/// highlights the local player's row.
/// </summary>
public class GeneralRankingBoard : MonoBehaviour 
{
	[SerializeField] private GeneralRankingElement first;
	[SerializeField] private GeneralRankingElement next;
	[SerializeField] private SlideGrid rankingsGrid;
	[SerializeField] private tk2dTextMesh boardName;
	[SerializeField] private tk2dTextMesh boardNote;

    private ServiceRankingBoardData boardData;

    private bool autoSelectionEnabled = true;

    public string BoardTitle
    {
        // Falls back to a fixed title until board data exists.
        get { return boardData == null ? "Rankings" : boardData.Name; }
    }

    public void LoadRankingBoard(ServiceRankingBoardData board)
    {
        boardData = board;
        LoadRankingBoard();
    }

	public void LoadRankingBoard(string boardName, string boardID)
	{
        // Draws whatever cached board exists right away, then asks for fresh data; the refresh
        // callback goes through the ranking popup, not back into this instance.
        boardData = Managers.Achievement.GetBoard(boardName);
        LoadRankingBoard();
        Managers.Achievement.UpdateRankingBoardData(boardName, boardID, Managers.ScreenMgr.RankingPopup.LoadRankingBoard );
	}

    private void LoadRankingBoard()
    {
        Debug.Log("Loading Ranking Board");
		rankingsGrid.EmptyData();

        if(boardData == null)
        {
            rankingsGrid.gameObject.SetActive(false);
            first.gameObject.SetActive(false);
            boardName.text = "No Ranking Board Data";
            boardNote.text = "Loading Ranking data...";
        } 
        else
        {
            rankingsGrid.gameObject.SetActive(true);
            boardName.text = boardData.Name; 
            boardNote.text = boardData.Note; 

            // Find the user's row within the scrollable grid (the first row is not part of it)
            var cur = boardData.Rankings.FindIndex(rank => ((ServiceRankingBoardData.ServiceRankingData)rank).UserID == Convert.ToInt32(Managers.Player.UserData.UserID));
            // Shifts the index down by one because the grid starts at row 1. A player in row 0
            // becomes -1 and gets no grid highlight; a player not found (-1) becomes -2 and also
            // gets none.
            cur--;

            // Show the scrollable part of the data if there is more than just the first row.
            if(boardData.Rankings.Count > 1)
            {
                // GetRange(1, Count-1) skips the pinned first row; with 3 rankings this passes
                // rows 1 and 2.
                rankingsGrid.RefreshData(boardData.Rankings.GetRange(1, boardData.Rankings.Count-1));
                // Forces the grid to build its elements now so the highlight lookup below can find
                // them.
                rankingsGrid.ForceUpdate();
            }

            // Highlight the user's row if it's not first row data.
            if(cur >= 0)
            {
                if(rankingsGrid.getElements() != null && rankingsGrid.getElements().Count > cur)
                {
                    GeneralRankingElement el = rankingsGrid.getElements()[cur] as GeneralRankingElement;

                    if(el != null)
                    {
                        el.SetActive();
                    }
                }                
            }

            // The pinned row shows whenever there is at least one ranking; an empty board shows no
            // rows.
            if(boardData.Rankings.Count > 0)
            {
                first.gameObject.SetActive(true);
                first.UpdateElement(0, boardData.Rankings[0]);
            }
            else
            {
                first.gameObject.SetActive(false);
            }
            
            handleAutoSelection();
        }
    }

    public void setAutoSelectionEnabled(bool enabled)
    {
        autoSelectionEnabled = enabled;
    }

    /// <summary>
    /// Scrolls the grid so the board's SelectedIndex row sits near the middle, as long as the index
    /// is non-negative.
    /// </summary>
    private void handleAutoSelection()
    {
        if (boardData == null)
            return;

        if (boardData.SelectedIndex < 0)
            return;

        // Resets the scroll to 0 first so the element's local y is measured from a known position.
        rankingsGrid.setToPoint(0);
        // SelectedIndex is used as a grid index as-is, once it is known to lie within the grid's
        // element count.
        if (rankingsGrid.getElements() == null || rankingsGrid.getElements().Count <= boardData.SelectedIndex)
            return;
        GeneralRankingElement el = rankingsGrid.getElements()[boardData.SelectedIndex] as GeneralRankingElement;
        var dest = -(int)(el.transform.localPosition.y + rankingsGrid.maxScroll/2);
        rankingsGrid.slideToPoint(dest, 2f);
        
    }
}
