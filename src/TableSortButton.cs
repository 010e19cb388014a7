/*
 * A checkbox-style sort button for a leaderboard table. Tapping a button that is not selected
 * plays a sound and broadcasts RANKINGS_SORT_SELECTED with its board and sort field. Each live
 * button listens for that message. Buttons on the same board select themselves if their field
 * matches and deselect otherwise, so at most one per board stays checked.
 */
using UnityEngine;

[AddComponentMenu ("Tyrant/UI/Table Sort Button")]
public class TableSortButton : MonoBehaviour
{
	public tk2dSprite CheckMark;
	public tk2dSlicedSprite FrameSlot;
	public AudioClip TappedSound;
	public string BoardID;
	public string SortField;

	protected bool _selected;
	
	public TableSortButton ()
	{
	}
	
	public float Width
	{
		get
		{
			return FrameSlot.dimensions.x;
		}
	}
	
	public float Height
	{
		get
		{
			return FrameSlot.dimensions.y;
		}
	}
	
	private void Awake ()
	{
		// The listener is added in Awake and removed in OnDestroy, so destroyed buttons stop
		// receiving broadcasts.
		Messenger<string, string>.AddListener ("RANKINGS_SORT_SELECTED", new _MessengerCallbacks.Callback<string, string> (OnRankingsSortSelected));
	}
	
	private void Start ()
	{
	}
	
	private void OnDestroy ()
	{
		Messenger<string, string>.RemoveListener ("RANKINGS_SORT_SELECTED", new _MessengerCallbacks.Callback<string, string> (OnRankingsSortSelected));
	}
	
	private void OnRankingsSortSelected (string boardID, string sortField)
	{
		// Buttons on other boards ignore the message, so several tables can share the same message
		// name.
		if (boardID != BoardID)
		{
			return;
		}
		if (sortField == SortField)
		{
			Select ();
		}
		else
		{
			Deselect ();
		}
	}
	
	public void Select ()
	{
		_selected = true;
		CheckMark.gameObject.SetActive (true);
	}
	
	public void Deselect ()
	{
		_selected = false;
		CheckMark.gameObject.SetActive (false);
	}
	
	public void Tapped ()
	{
		Debug.Log ("sort field tapped: " + _selected);
		// Tapping the active sort does nothing, so it is not re-broadcast.
		if (_selected)
		{
			return;
		}
		Managers.Audio.PlaySound (TappedSound);
		Messenger<string, string>.Broadcast ("RANKINGS_SORT_SELECTED", BoardID, SortField);
	}
}
