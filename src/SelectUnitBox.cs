/*
 * One cell of the unit selection grid. UpdateElement shows an empty slot for null data, an owned
 * unit by index (with its squad name when it belongs to a deck), or a bare card otherwise. A tap
 * reports the unit index to the popup.
 */
using UnityEngine;
using DorvaDex.Data;

public class SelectUnitBox : SwipeElement
{
    public UnitInfoThumbnail thumbnail;
    public SelectUnitPopup selectUnitPopup;
    public tk2dTextMesh squadLabel;

    protected ServiceCardData _card;

    public override void UpdateElement(int index, DataObject data)
    {
        _index = index;
        _card = data as ServiceCardData;

        thumbnail.setSlotID(index);
        // Hidden on every update because cells are reused; only an owned unit that belongs to a
        // deck shows it again.
        squadLabel.gameObject.SetActive(false);

        if (data == null)
        {
            thumbnail.Clear();
        }
        else if (_card.UnitIndex > 0)
        {
            thumbnail.Refresh(_card.UnitIndex);

            if (_card.DeckID > 0)
            {
                squadLabel.text = Managers.Deck.GetDeckByID(_card.DeckID).Name;
                squadLabel.gameObject.SetActive(true);
            }
        }
        else
        {
            thumbnail.LoadCard(_card);
        }
    }

    public void onUnitTapped()
    {
        selectUnitPopup.onUnitTapped(_card.UnitIndex);
    }
}
