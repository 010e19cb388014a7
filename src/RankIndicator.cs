/*
 * Draws a row of rank marks for a given level by reusing a growing pool of sprite copies. Awake
 * puts the template sprite first in the pool. SetRarity clones the template until the pool holds
 * at least level sprites, shows the first level of them, and tints every one with the rarity
 * colour. The pool never shrinks; extra sprites are just deactivated.
 */
using UnityEngine;

using System.Collections.Generic;

public class RankIndicator : MonoBehaviour 
{
    [SerializeField] private tk2dBaseSprite template;
    [SerializeField] private Vector3 offset;

    private List<tk2dBaseSprite> Images = new List<tk2dBaseSprite>();
	
    void Awake()
    {
        Images.Add(template);
    }

	public void SetRarity(int level )
	{
        // From level 8 up, both the sprite size and the spacing shrink to 0.9.
        float scale = (level >= 8) ? 0.9f : 1;

        if (Images.Count < level) 
        {
            while (Images.Count < level)
            {
                tk2dBaseSprite image = (tk2dBaseSprite)Instantiate(template);
                image.transform.parent = transform;
                image.transform.localScale = template.transform.localScale * scale;
                Images.Add(image);
            }
        }
		
        for (int i = 0; i < Images.Count; i++)
        {
            Images[i].gameObject.SetActive(i < level);

			Images[i].color = Managers.Card.getRarityColor(level);
            // For level 3 the marks sit at offset times 0, 1 and 2, each raised by 5 units.
            Images[i].transform.localPosition = offset * i * scale + new Vector3(0, 5, 0);
        }
	}
}
