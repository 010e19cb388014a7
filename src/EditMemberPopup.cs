/*
 * Shows a guild member's details and offers leader actions. Refresh fills the labels at once and
 * requests the member's squad, hiding the grid behind a loading label until onGetMemberDeck swaps
 * in the cards or an error message. Kick and promote go through the shared confirm popup, whose
 * callback performs the guild call and then closes this popup.
 */
using UnityEngine;
using DorvaDex;
using Tyrant;

public class EditMemberPopup : Popup 
{
    public tk2dTextMesh nameLabel;
    public tk2dTextMesh ratingLabel;
    public UnitGrid deckGrid;
    public tk2dTextMesh deckLabel;
    public tk2dTextMesh powerLabel;
    public tk2dTextMesh levelLabel;

    private ServiceGuildMemberData member;

    public void Refresh (ServiceGuildMemberData member)
    {
        this.member = member;
        nameLabel.text = "" + member.name;
        ratingLabel.text = "" + member.rating.ToString ("n0");
        Managers.Guild.getGuildMemberDeck (member.user_id, onGetMemberDeck);
        // The grid stays hidden until the squad arrives, so no earlier member's cards are shown.
        deckGrid.gameObject.SetActive(false);
        deckLabel.text = "Loading Squad...";
        deckLabel.gameObject.SetActive (true);
        powerLabel.text = member.powerLevel.ToString ("n0");
        levelLabel.text = "" + member.level;
    }

    public void onKickTapped ()
    {
        Managers.ScreenMgr.ConfirmPopup.setConfirmCallback (onKickConfirmed);
        // The confirm text reuses the name label already filled by Refresh.
        Managers.ScreenMgr.ConfirmPopup.openConfirm ("Kick member","Remove this player from your guild?\n" + nameLabel.text,"Kick","Cancel");
    }
    
    public void onKickConfirmed()
    {
        Managers.Guild.kickMember(member.user_id);
        ClosePopup();
    }

    public void onPromoteTapped ()
    {
        // An online value of 0 blocks promotion before any confirm dialog opens.
        if (member.online == 0)
        {
            Managers.ScreenMgr.Say ("Promotion denied","You cannot promote inactive members.");
        }
        else
        {
            Managers.ScreenMgr.ConfirmPopup.setConfirmCallback (onPromoteConfirmed);
            Managers.ScreenMgr.ConfirmPopup.openConfirm ("Promote member","Give control of your guild to a\nnew leader?\n" + nameLabel.text,"Promote","Cancel");
        }
    }

    public void onPromoteConfirmed ()
    {
        Managers.Guild.promoteMember (member.user_id);
        ClosePopup();
    }

    public void onGetMemberDeck (APIResponse response)
    {
        // A null memberDeck is treated as a failed load.
        if (response.memberDeck != null)
        {
            deckGrid.LoadUnits (response.memberDeck.cards);
            deckGrid.gameObject.SetActive(true);
            deckLabel.gameObject.SetActive(false);
        }
        else
        {
            deckGrid.gameObject.SetActive(false);
            deckLabel.gameObject.SetActive(true);
            deckLabel.text = "There was a problem loading this squad.";
        }
    }
}
