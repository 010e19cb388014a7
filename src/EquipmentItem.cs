/*
 * Shows one equipped item's name and image by ID, or the text "Equip" with no image when the ID
 * finds no item. The image comes from a web address if the item has one, otherwise from a named UI
 * sprite.
 */
using UnityEngine;
using DorvaDex.Data;

public class EquipmentItem : MonoBehaviour
{

    [SerializeField]
    private tk2dSprite image;
    [SerializeField]
    private tk2dTextMesh textMesh;

    public void SetItem(int item_id)
    {
        ServiceEquipmentData equipment = Managers.Equipment.getEquipmentByID(item_id);
        if (equipment == null)
        {
            image.gameObject.SetActive(false);
            textMesh.text = "Equip";
        }
        else
        {
            image.gameObject.SetActive(true);
            textMesh.text = "" + equipment.Name;

            if (!string.IsNullOrEmpty(equipment.WebImage))
            {
                // A WebLoadingSprite is added on first use and reused later.
                WebLoadingSprite webLoadingSprite = image.GetComponent<WebLoadingSprite>();
                if (webLoadingSprite == null)
                {
                    webLoadingSprite = image.gameObject.AddComponent<WebLoadingSprite>();
                }

                webLoadingSprite.SetSprite(TSprite.UI, string.Empty, equipment.WebImage, true);
            }
            else
            {
                Managers.Sprite.SwapSprite(image, TSprite.UI, equipment.Image);
            }
        }
    }
}
