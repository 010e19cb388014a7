/*
 * Popup that reloads its unit grid on open, on enable, and on every DECK_UPDATED message while it
 * is active.
 */
using UnityEngine;

public class ReserveUnitPopup : Popup
{
	public UnitGrid unitGrid;

    public void OnEnable()
    {
        Messenger.AddListener("DECK_UPDATED", onInventoryUpdated);
        onInventoryUpdated();
    }

    public void OnDisable()
    {
        Messenger.RemoveListener("DECK_UPDATED", onInventoryUpdated);
    }

	/// <summary>
	/// Declared with new, so a call through a Popup-typed reference runs only the base method and
	/// skips this reload.
	/// </summary>
	public new void OpenPopup()
	{
		base.OpenPopup();

        unitGrid.LoadInventory();
	}

	public void onInventoryUpdated()
	{
        unitGrid.LoadInventory();
	}
}
