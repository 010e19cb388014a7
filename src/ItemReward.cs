/*
 * Grid cell that shows one reward item with its quantity, its equipment image and a tooltip.
 * UpdateElement looks the item up in the equipment manager and then calls updateTooltip, which
 * depends on item already being set.
 */
using DorvaDex.Data;
using Tyrant.Data;
using UnityEngine;

public class ItemReward:GridElement
{
    public tk2dSprite sprite;
    public tk2dTextMesh quantity;
    protected TooltipButton tooltip;
    protected ServiceItemData item;

    public override void UpdateElement(int index, DataObject data)
    {
        base.UpdateElement(index, data);

        item = (ServiceItemData)data;

        quantity.text = string.Empty + item.quantity;

        ServiceEquipmentData equipment = Managers.Equipment.getEquipmentByID(item.itemID);

        // Adds the web loader to the sprite object the first time the cell needs it.
        WebLoadingSprite image = sprite.gameObject.GetComponent<WebLoadingSprite>();
        if (image == null)
        {
            image = sprite.gameObject.AddComponent<WebLoadingSprite>();
        }
		// When a web image exists, it is used with no local sprite name; otherwise the local Image
		// name is passed along with the empty web name.
		if (!string.IsNullOrEmpty(equipment.WebImage))
		{
			image.SetSprite(TSprite.UI, string.Empty, equipment.WebImage, true);
			
		}
		else
		{
			image.SetSprite(TSprite.UI, equipment.Image, equipment.WebImage, true);
		}
        updateTooltip();
    }

    protected void updateTooltip()
    {
        if (tooltip == null)
            tooltip = gameObject.AddComponent<TooltipButton>();

        ServiceEquipmentData equipment = Managers.Equipment.getEquipmentByID(item.itemID);
		
        tooltip.iconName = equipment.Image;
        tooltip.name = equipment.Name;
        tooltip.desc = "Component used in Fusions";
        tooltip.scale = 1.0f;
    }
}
