/*
 * A thumbnail that accepts several data kinds and opens the matching infopedia detail page when
 * tapped. UpdateElement picks the display by runtime type: card data goes to setUnit, equipment to
 * setItem, and fusion data to setFusion. The stored _data then decides what each tap handler
 * opens.
 */
using UnityEngine;
using Tyrant.Data;

public class InfopediaElement : GeneralThumbnail {
    //Data to display
    DorvaDex.Data.DataObject _data;
	public override void UpdateElement(int index, DorvaDex.Data.DataObject data)
	{
		base.UpdateElement(index, data);
        _data = data;
        // Card uses ID, while ServiceCardData uses CardID; both end in the same setUnit display.
        if (_data is Card)
		    setUnit((_data as Card).ID);
        else if (_data is ServiceCardData)
            setUnit((_data as ServiceCardData).CardID);
        else if (_data is ServiceEquipmentData)
            setItem((_data as ServiceEquipmentData).EquipmentID);
        else if (_data is ServiceFusionData)
            setFusion(_data as ServiceFusionData);
        else
            Debug.Log("Didnt find type");
	}

    public void OnTappedUnit(tk2dButton source)
    {
        //Check if it's in the list on screen
        base.OnTapped();
        // A button whose grandparent object is named "FromPanel" makes the detail page open with
        // isReversed set.
        bool isFromPanel = source.transform.parent.parent.name == "FromPanel";
        if (_data is Tyrant.Data.Card)
        {
            Card card = _data as Tyrant.Data.Card;
            Managers.ScreenMgr.InfopediaPopup.OpenCard(card, isFromPanel);
        }
        else if (_data is ServiceCardData)
        {
            // Service card data is first resolved to the full Card through the card manager.
            Card card = Managers.Card.GetCardByID((_data as ServiceCardData).CardID);
            Managers.ScreenMgr.InfopediaPopup.OpenCard(card, isFromPanel);
        }
    }

    public void OnTappedEquip(tk2dButton source)
    {
        //Check if it's in the list on screen
        base.OnTapped();
        bool isFromPanel = source.transform.parent.parent.name == "FromPanel";
        if (_data is ServiceEquipmentData)
        {
            ServiceEquipmentData equip = _data as ServiceEquipmentData;
            Managers.ScreenMgr.InfopediaPopup.OpenEquipment(equip, isFromPanel);
        }
    }
}
