/*
 * Toggle buttons for a rarity filter: each SetRarityN button passes its number, and tapping the
 * active rarity again clears the filter to 0. The result lights the highlight and is passed on to
 * the filter target by message and to the indicator.
 */
using UnityEngine;

public class RarityFilter : MonoBehaviour
{
    [SerializeField]
    private GameObject filterTarget;
    public RarityIndicator rarityIndicator; //does not inherit from RarityFilter

    protected int rarity;

    [SerializeField]
    private GameObject highlight;

    public void SetRarity(int rarity)
    {
        // Calling SetRarity(3) twice gives 3 and then 0.
        if (this.rarity == rarity)
        {
            this.rarity = 0;
        }
        else
        {
            this.rarity = rarity;
        }
        if (highlight != null)
        {
            highlight.SetActive(this.rarity > 0);
        }
        // The target is sent the argument as passed, while the indicator receives the stored
        // value, which is 0 after a repeat tap.
        filterTarget.SendMessage("SetRarity", rarity);
        rarityIndicator.setRarity(this.rarity);
    }

    public void SetRarity1()
    {
        this.SetRarity(1);
    }

    public void SetRarity2()
    {
        this.SetRarity(2);
    }
    public void SetRarity3()
    {
        this.SetRarity(3);
    }

    public void SetRarity4()
    {
        this.SetRarity(4);
    }

    public void SetRarity5()
    {
        this.SetRarity(5);
    }

    public void SetRarity6()
    {
        this.SetRarity(6);
    }

    public void SetRarity7()
    {
        this.SetRarity(7);
    }

    public void SetRarity8()
    {
        this.SetRarity(8);
    }
}
