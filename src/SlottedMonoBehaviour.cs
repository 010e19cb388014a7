using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the store flyouts that lay offers out in slots: the Slot components below this object,
/// in hierarchy order.
/// </summary>
public class SlottedMonoBehaviour : MonoBehaviour
{
    private List<Slot> _slots;

    public List<Slot> slots
    {
        get
        {
            if (_slots == null)
            {
                _slots = new List<Slot>(gameObject.GetComponentsInChildren<Slot>(true));
            }
            return _slots;
        }
    }

    /// <summary>
    /// The slot at index, or null when there is none.
    /// </summary>
    public Slot getSlot(int index)
    {
        if (index < 0 || index >= slots.Count)
        {
            return null;
        }
        return slots[index];
    }

    /// <summary>
    /// Fills the slots from the store's promotions, keyed by id.
    /// </summary>
    public virtual void updateButtons(Dictionary<string, ServiceStoreItemData> promotions)
    {
    }

    public virtual void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public virtual void openFlyOut(bool open)
    {
        gameObject.SetActive(open);
    }
}
