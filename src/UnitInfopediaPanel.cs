/*
 * Info panel that pages between unit and equipment details using two CardInfoPanel slots. Each
 * LoadUnit or LoadItem call fills the off-screen slot, slides it in while sliding the visible slot
 * out, and then swaps the two references, so activeCard always names the panel in view. top
 * records the last loaded entry so Pop knows which list to return to. Deactivate hides the back
 * button and empties stack.
 */
using DorvaDex.Data;
using System.Collections.Generic;
using Tyrant;
using Tyrant.Data;
using UnityEngine;
using Tyrant.Utils;

public class UnitInfopediaPanel : InfopediaPanel
{
    [SerializeField]
    protected CardInfoPanel activeCard;  // The card panel currently in view
    [SerializeField]
    protected CardInfoPanel prevCard;    // The card panel set to the right of view

    [SerializeField]
    protected Transform backButton;

    // using the struct as it is a value type and it gets far easier to manage allocation space and performance
    private InfoStackItem top;
    private Stack<InfoStackItem> stack = new Stack<InfoStackItem>();

    /// <summary>
    /// Identifies one entry by a positive card ID or a positive equipment ID; an entry with both
    /// IDs at zero is neither kind.
    /// </summary>
    public struct InfoStackItem
    {
        public int equipment_id;
        public int card_id;

        public bool isCard { get { return card_id > 0; } }
        public bool isEquipment { get { return equipment_id > 0; } }

        public void Reset(int cardID, int equipID)
        {
            this.card_id = cardID;
            this.equipment_id = equipID;
        }
    }

    public override void Activate()
    {
        UnityEngine.Debug.Log("Activate ()");
        base.Activate();
        SetupBackButton();
    }

    /// <summary>
    /// fromPosition is not passed on, so this runs the same steps as the parameterless Activate.
    /// </summary>
    public override void Activate(int fromPosition)
    {
        UnityEngine.Debug.Log("Activate (int fromPosition)");
        base.Activate();
        SetupBackButton();
    }

    public override void Deactivate()
    {
        UnityEngine.Debug.Log("Deactivate ()");
        base.Deactivate();

        backButton.gameObject.SetActive(false);
        stack.Clear();
    }

    /// <summary>
    /// toPosition is forwarded to the base class, and then the same cleanup as in Deactivate()
    /// runs.
    /// </summary>
    public override void Deactivate(int toPosition)
    {
        UnityEngine.Debug.Log("Deactivate (int toPosition)");
        base.Deactivate(toPosition);

        backButton.gameObject.SetActive(false);
        stack.Clear();
    }

    /// <summary>
    /// Bulk loading is not supported here; the call only logs a warning.
    /// </summary>
    public override void LoadData(System.Collections.Generic.List<DorvaDex.Data.DataObject> data)
    {
        UnityEngine.Debug.LogWarning("This method is unsupported");
    }

    /// <summary>
    /// Places the back button near the top-left corner and keeps its current z. Example: extents of
    /// 20 by 10 and a 2 by 2 button give x = 18 / -2 - 1 = -10 and y = 8 / 2 + 2 = 6.
    /// </summary>
    public void SetupBackButton()
    {
        backButton.gameObject.SetActive(true);

        Vector2 size = ScreenUtil.getSize(backButton.gameObject);
        Rect extents = Managers.ScreenMgr.ActiveCamera.ScreenExtents;

        backButton.localPosition = new Vector3((extents.width - size.x) / -2 - 1, (extents.height - size.y) / 2 + 2, backButton.localPosition.z);
    }

    /// <summary>
    /// A null item is logged and returns without moving either panel.
    /// </summary>
    public void LoadItem(ServiceEquipmentData item, bool isReversed = false)
    {
        if (item == null)
        {
            UnityEngine.Debug.Log("Invalid Item");
            return;
        }

        prevCard.LoadItem(item);
        Push(new InfoStackItem() { equipment_id = item.EquipmentID }, isReversed);
    }

    public void LoadUnit(Card unit, bool isReversed = false)
    {
        if (unit == null)
        {
            UnityEngine.Debug.Log("Invalid Unit");
            return;
        }

        // Hides the visible panel before loading the unit into the other one; LoadItem leaves the
        // visible panel shown until the slide.
        activeCard.gameObject.SetActive(false);
        prevCard.LoadUnit(unit);
        Push(new InfoStackItem() { card_id = unit.ID }, isReversed);
    }

    /// <summary>
    /// isReversed flips the slide direction. With magnitude m, the incoming panel activates from m
    /// and the outgoing panel leaves to -m; when reversed, the signs swap. An entry with neither ID
    /// set deactivates the visible panel without a slide.
    /// </summary>
    private void Push(InfoStackItem card, bool isReversed = false)
    {
        int _scalar = isReversed ? -1 : 1;

        top = card;

        // Move incoming card into view
        prevCard.Activate(prevCard.SlideMagnitude * _scalar);

        // Slide out active card, must be last so that new card is loaded prior to deactivation
        if (top.isCard || top.isEquipment)
        {
            activeCard.Deactivate(-activeCard.SlideMagnitude * _scalar);
        }
        else
        {
            activeCard.Deactivate();
        }

        SwapActivePrev();
    }

    /// <summary>
    /// Swaps the references only; panel positions are handled by Activate and Deactivate.
    /// </summary>
    public void SwapActivePrev()
    {
        CardInfoPanel temp = activeCard; activeCard = prevCard; prevCard = temp;
    }

    /// <summary>
    /// Returns to the unit list after a card, to the equipment list after an item, and otherwise
    /// closes the popup. It then clears top, so a second Pop closes the popup.
    /// </summary>
    public void Pop()
    {
        if (top.isCard)
        {
            Popup.ReturnToUnits();
        }
        else if (top.isEquipment)
        {
            Popup.ReturnToEquipment();
        }
        else
        {
            Popup.ClosePopup();
        }

        top.card_id = 0;
        top.equipment_id = 0;
    }
}
