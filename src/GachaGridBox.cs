/*
 * One cell in the gacha contents grid, showing either a unit (GachaUnit) or an item (GachaItem).
 * UpdateElement picks the thumbnail, reads the label type and the num and max counts, shows the
 * completed picture once the count is reached, and shows the progress bar when max is positive.
 * Unit cells build a ServiceCardData lazily; it is reset on each update so a reused cell drops the
 * old card. A tap opens the detailed unit popup for units with a trait or above level 1, otherwise
 * the infopedia entry.
 */
using UnityEngine;
using DorvaDex;
using DorvaDex.Data;
using Tyrant.Data;

public class GachaGridBox : SwipeElement {
    
    public GeneralThumbnail thumbnail;
    public tk2dSprite completedPicture;
    public tk2dTextMesh nameLabel;
    public ProgressBar progressBar;

    public HomeBaseController baseController;

    public Transform specialLabelParent;
    public GameObject newSkillTemplate;

    protected GameObject specialLabel;

    private ServiceCardData _cardData;
    /// <summary>
    /// Built on first use from the unit id, level and trait, so it needs gachaUnit to be set.
    /// </summary>
    private ServiceCardData cardData {
        get 
        {
            if (_cardData == null)
            {
                var card = Managers.Card.GetCardByID(gachaUnit.unitID);
                _cardData = new ServiceCardData(card, gachaUnit.level, gachaUnit.traitID);
            }
            return _cardData;
        }
    }

    protected GachaUnit gachaUnit;
    protected GachaItem gachaItem;

    public override void UpdateElement(int index, DataObject data) 
    {
        _cardData = null;

        _index = index;
            
        gachaUnit = data as GachaUnit;
        // Both are "as" casts; for any other data type both stay null and the counts stay 0, which
        // hides the picture and the bar.
        gachaItem = data as GachaItem;

        int labelType = 0;
        int max = 0;
        int num = 0;

        if (gachaUnit != null)
        {
            thumbnail.setUnit(cardData.CardID, cardData);

            labelType = gachaUnit.labelType;
            max = gachaUnit.max;
            num = gachaUnit.num;
        }
        else if (gachaItem != null)
        {
            thumbnail.setItem(gachaItem.itemID);

            labelType = gachaItem.labelType;
            max = gachaItem.max;
            num = gachaItem.num;
        }

        setLabel(labelType);
        
        // e.g. num 3 and max 3 show the completed picture; max 0 never does.
        completedPicture.gameObject.SetActive(num >= max && max > 0);

        if (progressBar)
        {
            if (max > 0)
            {
                progressBar.SetValue(num, max);
                progressBar.Refresh();
                progressBar.gameObject.SetActive(true);
            } else {
                progressBar.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Each call destroys the previous label; only label type 1 makes a new one, from the new skill
    /// template.
    /// </summary>
    private void setLabel(int label)
    {
        if (specialLabel != null) {
            Destroy(specialLabel);
        }
        GameObject labelTemplate = null;
        switch(label)
        {
            case 1:
                labelTemplate = newSkillTemplate;
                break;
        }
        
        if (labelTemplate == null)
        {
            return;
        }

        this.specialLabel = (GameObject)Instantiate(labelTemplate);
				// Assigning the parent keeps world position, so the local position is reset to
				// zero right after.
				this.specialLabel.transform.parent = specialLabelParent;
        this.specialLabel.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Reads cardData, so it expects a unit cell.
    /// </summary>
    public void onUnitTapped()
    {
        if (cardData.HasTrait || cardData.Level > 1)
        {
            baseController.openUnitPopup(cardData);
        }
        else
        {
            Managers.ScreenMgr.InfopediaPopup.OpenUnit(gachaUnit.unitID);
        }
    }
}
