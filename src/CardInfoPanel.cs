/*
 * Shows a card's or equipment item's details: a sprite image or unit portrait, stats, flavor text,
 * and the lists of what it fuses from and into. LoadItem and LoadUnit record the shown ID in
 * currItem and return early when that same ID is asked for again. Each load hides the fusion
 * thumbnails, shows the loading markers and asks the fusion manager for data. FusionDataCallback
 * then fills the thumbnail slots through the matching LoadFusions overload and hides the markers.
 */
using System;
using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

public class CardInfoPanel : InfopediaPanel
{	
	[SerializeField] private GameObject FuseFromLabel;
	[SerializeField] private GameObject FuseToLabel;
	
	[SerializeField] private InfopediaElement[] FuseFrom;
	[SerializeField] private InfopediaElement[] FuseInto;
    [SerializeField] private GameObject[] FuseLoading;
		
	[SerializeField] private WebLoadingSprite Image;
	[SerializeField] private UnitPortrait Portrait;
	[SerializeField] private GenericInfoPanel StatPanel;
	
	[SerializeField] private tk2dTextMesh FlavorTextLabel;
	
	/// <summary>
	/// Holds the ID of the shown card or item; LoadItem and LoadUnit pass 0 for the kind not being
	/// shown.
	/// </summary>
	private UnitInfopediaPanel.InfoStackItem currItem = new UnitInfopediaPanel.InfoStackItem();

	/// <summary>
	/// Only logs a warning; the panel is filled through LoadItem or LoadUnit instead.
	/// </summary>
	public override void LoadData(List<DataObject> data)
    {
        Debug.LogWarning("This method is unsupported");
    }

    public void LoadItem(ServiceEquipmentData equip)
    {
		if(equip == null)
		{
			Debug.Log("Invalid Item");
			return;
		}
		
		// The labels are turned on before the same-ID return; LoadFusions later hides a label
		// whose list is empty.
		FuseFromLabel.SetActive(true);
		FuseToLabel.SetActive(true);
		
        // A repeated request for the shown item leaves the panel as it is and sends no new fusion
        // request.
        if(equip != null && equip.EquipmentID == currItem.equipment_id)
		    return;
		
        currItem.Reset(0, equip.EquipmentID);
        
        Portrait.gameObject.SetActive(false);
        Image.gameObject.SetActive(true);
        
        // A null or empty web image is passed on as an empty string.
        if(!string.IsNullOrEmpty(equip.WebImage)) {
            Image.SetSprite(TSprite.UI, equip.Image, equip.WebImage, true);
        } else {
            Image.SetSprite(TSprite.UI, equip.Image, string.Empty, true);
        }
        
        SwitchToLoadingIcons();
        
		// Stats come from the equipment manager, looked up by ID, not from the passed equip
		// object.
		StatPanel.LoadEquipment(Managers.Equipment.getEquipmentByID(currItem.equipment_id));
        
        // The reply arrives later through FusionDataCallback; until then the loading markers stay
        // visible.
        Managers.Fusion.getFusionDataForItem(equip.EquipmentID, FusionDataCallback);
		
		FlavorTextLabel.text = Managers.Equipment.getEquipmentDesc(currItem.equipment_id);
		// The label is hidden when the description is null or empty.
		FlavorTextLabel.gameObject.SetActive(!string.IsNullOrEmpty(FlavorTextLabel.text));
    }

    public void LoadUnit(Tyrant.Data.Card unit)
    {
		if(unit == null)
		{
			Debug.Log("Invalid Unit");
			return;
		}
		
		FuseFromLabel.SetActive(true);
		FuseToLabel.SetActive(true);
		
        if(unit != null && unit.ID == currItem.card_id)
		    return;
		
        currItem.Reset(unit.ID, 0);
       
        Portrait.gameObject.SetActive(true);
        Portrait.LoadCard(unit.ID);
        Image.gameObject.SetActive(false);
        	
        SwitchToLoadingIcons();
		
		StatPanel.LoadCard(new ServiceCardData(Managers.Card.GetCardByID(currItem.card_id), 1));
		
        Managers.Fusion.getFusionDataForUnit(unit.ID, FusionDataCallback);
		
		// Units show no flavor text, so the label is always hidden here.
		FlavorTextLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unit fusion data is checked first. If both are null, no list is filled, but the markers are
    /// still hidden, so the thumbnails hidden by SwitchToLoadingIcons stay hidden.
    /// </summary>
    public void FusionDataCallback(APIResponse response)
    {
        if (response.unitFusionInfo != null)
            LoadFusions(response.unitFusionInfo);
        else if (response.itemFusionInfo != null)
            LoadFusions(response.itemFusionInfo);

        foreach(GameObject go in FuseLoading) {
            go.SetActive(false);
        }
    }
    
    public void SwitchToLoadingIcons() {
        foreach(GeneralThumbnail fuse in FuseFrom) {
            fuse.gameObject.SetActive(false);
        }
        foreach(GeneralThumbnail fuse in FuseInto) {
            fuse.gameObject.SetActive(false);
        }
        foreach(GameObject go in FuseLoading) {
            go.SetActive(true);
        }
    }

	/// <summary>
	/// Slot i shows the card for From[i] or Into[i]; spare slots are hidden and IDs past the slot
	/// count are not shown. Example: 2 From IDs and 4 slots give slots 0 and 1 filled and slots 2
	/// and 3 hidden. Each label shows only if its list has entries.
	/// </summary>
	public void LoadFusions(ServiceUnitFusionData fusionData)
	{ 
		FuseFromLabel.SetActive(fusionData.From.Count > 0);
		FuseToLabel.SetActive(fusionData.Into.Count > 0);
		
		for(int i = 0; i < FuseFrom.Length; i++)
		{
			if(i < fusionData.From.Count)
			{
				FuseFrom[i].gameObject.SetActive(true);
				FuseFrom[i].UpdateElement(i, Managers.Card.GetCardByID(fusionData.From[i]));
			}
			else
			{
				FuseFrom[i].gameObject.SetActive(false);
			}
		}
		for(int i = 0; i < FuseInto.Length; i++)
		{
			if(i < fusionData.Into.Count)
			{
				FuseInto[i].gameObject.SetActive(true);
                FuseInto[i].UpdateElement(i, Managers.Card.GetCardByID(fusionData.Into[i]));
			}
			else
			{
				FuseInto[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Same slot filling as the unit overload, but the IDs are resolved through the equipment
	/// manager.
	/// </summary>
	public void LoadFusions(ServiceItemFusionData fusionData)
    { 
		FuseFromLabel.SetActive(fusionData.From.Count > 0);
		FuseToLabel.SetActive(fusionData.Into.Count > 0);
		
		for(int i = 0; i < FuseFrom.Length; i++)
		{
			if(i < fusionData.From.Count)
			{
				FuseFrom[i].gameObject.SetActive(true);
				FuseFrom[i].UpdateElement(i, Managers.Equipment.getEquipmentByID(fusionData.From[i]));
			}
			else
			{
				FuseFrom[i].gameObject.SetActive(false);
			}
		}
		for(int i = 0; i < FuseInto.Length; i++)
		{
			if(i < fusionData.Into.Count)
			{
				FuseInto[i].gameObject.SetActive(true);
                FuseInto[i].UpdateElement(i, Managers.Equipment.getEquipmentByID(fusionData.Into[i]));
			}
			else
			{
				FuseInto[i].gameObject.SetActive(false);
			}
		}
    }
}
