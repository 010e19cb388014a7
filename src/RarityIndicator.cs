/*
 * Draws a row of copies of a template sprite, one per rarity point, either centered on this object
 * or starting at its origin. setLevel reuses the same row as a level bar.
 */
using UnityEngine;

public class RarityIndicator : MonoBehaviour
{
    public tk2dSprite rarityIndicatorTemplate;
    public int size = 40;

    public bool leftAlign;

    private tk2dSprite[] icons;

    void Start()
    {
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void setRarity(int rarity)
    {
        // Icons from the previous call are destroyed first, so repeated calls never stack rows.
        if (icons != null)
        {
            foreach (tk2dSprite icon in icons)
            {
                Destroy(icon.gameObject);
            }
        }

        int dx;
        if (leftAlign)
        {
            dx = 0;
        }
        else
        {
            // Centers the row: for size 40 and rarity 3, dx = 20 - 60 = -40, which places icons at
            // -40, 0 and 40.
            dx = (size / 2) - (rarity * size / 2);
        }

        icons = new tk2dSprite[rarity];

        for (int i = 0; i < rarity; i++)
        {
            if (i < icons.Length)
            {
                tk2dSprite instance = (tk2dSprite)Instantiate(rarityIndicatorTemplate);
                instance.transform.parent = this.transform;
                instance.transform.localPosition = new Vector3(dx + size * i, 0, -0.1f);
                instance.transform.localScale = instance.transform.parent.localScale;
                icons[i] = instance;
                instance.gameObject.SetActive(true);
            }
        }
    }

	/// <summary>
	/// Builds maxLevel icons and swaps the first level of them to the full sprite. A level above
	/// maxLevel is capped by the length check.
	/// </summary>
	public void setLevel(int level, int maxLevel)
	{
        setRarity(maxLevel);

        for (int i = 0; i < level; i++)
        {
            if (i < icons.Length)
            {
                Managers.Sprite.SwapSprite(icons[i], TSprite.UI, "upgrade_level_full");
            }
        }
	}
}
