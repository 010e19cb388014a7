/*
 * Shows newly acquired units. OpenPopupWithCard clears the old display, stores the first card's
 * unit index and opens the popup. It then starts a crate drop that is given DisplayCard and a
 * callback that enables the buy button. While enabled, the popup listens for
 * CARD_INVENTORY_UPDATED and redraws that unit from the deck by the stored index. On disable it
 * stops listening and clears the display. Only the first card is displayed, but every card in the
 * list is recorded for achievements by its rarity.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Data;

public class NewUnitPopup : Popup
{
    [SerializeField]
    private CrateDrop crateDrop;
    [SerializeField]
    private Proxy_ReceiveUnitsButtons proxyReceiveUnitsButtons;
    public GenericInfoPanel statPanel;
    public Transform portraitTransform;
    public GameObject cratePrefab;
    public UnitPortrait unitMesh;

    protected GameObject crate;
    
    private int unitIndex;

    private ReceiveUnitsButtons receiveUnitsButtons { 
        get
        {
            return proxyReceiveUnitsButtons.Reference(transform);
        }
    }

    public void OpenPopupWithCard(List<ServiceCardData> cards, string crateMeshName = null)
    {
        ClearCard();
        // cards needs at least one entry; an empty list throws here, before the popup opens.
        unitIndex = cards[0].UnitIndex;
        OpenPopup();
        receiveUnitsButtons.Refresh();
        crateDrop.BeginDrop(cards[0], DisplayCard, () => {
            receiveUnitsButtons.EnableBuyButton(true);
        }, false);
        Managers.Audio.PlaySound("new_unit");
        Managers.Tutorial.SendEvent("popup", "newUnit", "1");
        Managers.Tutorial.SendEvent("receivedNewUnit", "1");
        for (int cardNum = 0; cardNum < cards.Count; cardNum++)
        {
            Card card = Managers.Card.GetCardByID(cards[cardNum].CardID);
            Managers.Achievement.recordUnitAcquired(card.Rarity);
        }
    }

    #region UNITY_CALLBACKS

    void OnEnable()
    {
        Messenger.AddListener("CARD_INVENTORY_UPDATED", Refresh);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("CARD_INVENTORY_UPDATED", Refresh);
        ClearCard();
        Managers.Tutorial.SendEvent("popup", "newUnit", "0");
    }
    #endregion
#region PRIVATE_METHODS

    private void Refresh()
    {
        DisplayCard(Managers.Deck.getCard(unitIndex));
    }

    /// <summary>
    /// Puts the header back to its bare name and destroys any crate object, so a new display starts
    /// empty.
    /// </summary>
    protected virtual void ClearCard()
    {
        statPanel.Clear();
        setTitle(HeaderName);
        if (crate != null)
        {
            Destroy(crate);
        }
        crate = null;
        unitMesh.Clear();        
    }

    protected virtual void DisplayCard(ServiceCardData card)
    {
        statPanel.LoadCard(card);
        
        // The title becomes the header plus the card name, e.g. a header "New Unit" and a card
        // "Scout" give "New Unit - Scout".
        setTitle(HeaderName + " - " + Managers.Card.getCardName(card.CardID));

        unitMesh.Clear();
        unitMesh.LoadCard(card.CardID, card);
    }
    #endregion
}
