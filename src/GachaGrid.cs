/*
 * Swipe grid for gacha contents; UpdateElements only defers to the base grid.
 */
using UnityEngine;
using DorvaDex;
using DorvaDex.Data;

public class GachaGrid : SwipeGrid {
    protected override void UpdateElements() 
    {
        base.UpdateElements();
    }
}
