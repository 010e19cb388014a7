/*
 * Opens itself, passes the board data, or a name and ID, to its ranking board, then takes the
 * board's title, which falls back when there is no data.
 */
using UnityEngine;

public class GeneralRankingPopup : Popup
{
	[SerializeField] private GeneralRankingBoard rankingBoard;

    public void LoadRankingBoard(ServiceRankingBoardData board)
    {
        OpenPopup();
		rankingBoard.LoadRankingBoard(board);
        setTitle(rankingBoard.BoardTitle);
    }

	public void LoadRankingBoard(string boardName, string boardID)
	{
        OpenPopup();
		rankingBoard.LoadRankingBoard(boardName, boardID);
        setTitle(rankingBoard.BoardTitle);
	}
}
