/*
 * Grid row that shows one ServiceStatData: name, value, an optional next value, an icon and
 * colours. Tapping a locked skill opens its upgrade popup if one is found; otherwise it shows a
 * tooltip.
 */
using UnityEngine;

//_________________________
// StatValue
//
public class StatValue : GridElement
{
    // PUBLIC VARS
    public tk2dTextMesh ValueLabel;
    public tk2dTextMesh Label;
    public tk2dTextMesh NextValueLabel;
    public tk2dSprite icon;
    public tk2dBaseSprite valueFrame;

    // INTERNAL VARS
    protected ServiceStatData statData; 


    //________________
    // UpdateElement
    //
    public override void UpdateElement( int index, DorvaDex.Data.DataObject data )
    {
        statData = data as ServiceStatData;
        
        // A null data hides the row, and the rest of the fill is skipped.
        if( data == null )
        {
            gameObject.SetActive(false);
            return;
        }
        
        gameObject.SetActive(true);
        Label.text = statData.name;
        ValueLabel.text = statData.val;
		// Values longer than 5 characters are drawn at 0.8 scale; "123456" shrinks, while "12345"
		// stays at full size.
		ValueLabel.scale = Vector3.one * (ValueLabel.text.Length > 5 ? 0.8f : 1f);
        Renderer renderer = ValueLabel.GetComponent<Renderer>();
        
        if( valueFrame != null )
        {
            // The frame is hidden only when both the current and next values are empty.
            if(string.IsNullOrEmpty(statData.val) && string.IsNullOrEmpty(statData.nextVal)) //No value set.  
            {
                valueFrame.gameObject.SetActive(false);
            }
            else
            {
                valueFrame.gameObject.SetActive(true);
            }
        }


        if( NextValueLabel != null )
        {
            // The next value is shown only when it is set and differs from the current value; the
            // current value is then right-anchored so it sits beside it.
            if( statData.nextVal != null && statData.nextVal != statData.val )
            {
                NextValueLabel.gameObject.SetActive(true);
                NextValueLabel.text = "" +  statData.nextVal;
                ValueLabel.anchor = TextAnchor.MiddleRight;
            }
            else
            {
                NextValueLabel.gameObject.SetActive(false);
                ValueLabel.anchor = TextAnchor.MiddleCenter;
            }
        }


        // An alpha of 0 counts as no colour given, so the label falls back to yellow.
        if( statData.color.a > 0)
        {
            Label.color = statData.color;
        }
        else
        {
            Label.color = Color.yellow;
        }
        ValueLabel.color = statData.valueColor;

        setIcon(statData.icon);

    } // UpdateElement

    public void setIcon( string iconName )
    {
        if( icon == null ) return;

        if( !string.IsNullOrEmpty(iconName) )
        {
            Managers.Sprite.SwapSprite(icon, TSprite.UI, iconName);
            icon.gameObject.SetActive(true);
        }
        else
        {
            icon.gameObject.SetActive(false);
        }
    }


    public void onSkillTapped()
    {
        if( statData.isLocked )
        {
            int index = Managers.Upgrade.getUpgradeFromSkill(statData.skill_id);
            // Only an index above 0 opens the popup; 0 or below falls through to the tooltip.
            if( index > 0 )
            {
                Messenger<int>.Broadcast("OPEN_UPGRADE_POPUP", index);
                return;
            }
        }


        // Uses the data from the last UpdateElement call.
        Managers.ScreenMgr.Tooltip.showTooltip( statData.icon, TSprite.UI, statData.name, statData.desc); 
    }

} // StatValue


//_____________
// End of File
