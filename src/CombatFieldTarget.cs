/*
 * A battlefield drop slot for dragging unit thumbnails. It keeps itself active only while the
 * player's panel has no unit at its fieldOrder, rechecking on entity added, destroyed and
 * slot-used messages. During a drag it shows the controller's shared selection marker, and on
 * activation it broadcasts the chosen card UID with its slot index.
 */
using UnityEngine;

public class CombatFieldTarget : DragTarget {

	public int fieldOrder=0;

	PlayerInfoPanel PlayerPanel;

	void Awake() { 
		BoxCollider boxCollider=GetComponent<BoxCollider>();
		// A slot without a BoxCollider returns before subscribing, so it never refreshes from
		// messages.
		if(boxCollider==null) return;
		boxCollider.center=Vector3.zero;
		Messenger<CombatEntity>.AddListener("COMBAT_ENTITY_DESTROYED", onUnitUpdated);
        Messenger<CombatEntity>.AddListener("COMBAT_ENTITY_ADDED", onUnitUpdated);
        Messenger<int>.AddListener("FIELD_SLOT_USED", onFieldSlotUsed);

    }
    void Start(){
        // Until the player is found, PlayerPanel stays null and updateFieldSlot does nothing.
        CombatPlayer player = (CombatPlayer)GameObject.FindObjectOfType (typeof(CombatPlayer));
        if (player != null)
        {
            PlayerPanel = player.PlayerPanel;
            updateFieldSlot();
        }
        else
        {
            Debug.LogError("Oh no didnt find the combatPlayer");
        }
    }

	void OnDestroy() {
		Messenger<CombatEntity>.RemoveListener("COMBAT_ENTITY_DESTROYED", onUnitUpdated);
        Messenger<CombatEntity>.RemoveListener("COMBAT_ENTITY_ADDED", onUnitUpdated);
		Messenger<int>.RemoveListener("FIELD_SLOT_USED", onFieldSlotUsed);
    }

    protected void onFieldSlotUsed(int fieldOrder)
    {
        updateFieldSlot();
    }

    protected void onUnitUpdated(CombatEntity entity)
    {
        updateFieldSlot();
    }

	GameObject getSelection()
	{
		// The drag target must carry a CombatController; its single selection marker is shared by
		// every slot.
		CombatController co = target.GetComponent<CombatController>();
		return co.slotSelection;
	}
	
	public override void startDrag(UnitInfoThumbnail thumb) {
		base.startDrag(thumb);
		getSelection().transform.parent = this.transform;
		getSelection().transform.localPosition = Vector3.zero;
		getSelection().SetActive(true);
	}
	
	public override void stopDrag(UnitInfoThumbnail thumb) {
		base.stopDrag(thumb);
		getSelection().SetActive(false);
	
	}
	public override void deactivate(UnitInfoThumbnail thumb) {
		getSelection().SetActive(false);
	}

    protected void updateFieldSlot()
    {
        if (PlayerPanel == null)
            return;

		// The slot hides itself while a unit occupies its index.
		gameObject.SetActive(PlayerPanel.getEntityByIndex(fieldOrder) == null);
    }

	public override void activate(UnitInfoThumbnail thumb) {
		// Broadcasts the selection, then hides the marker via stopDrag.
		Messenger<int, int>.Broadcast("COMBAT_CARD_SELECTED", thumb.getUID(), fieldOrder);
		stopDrag(thumb);
	}
}
