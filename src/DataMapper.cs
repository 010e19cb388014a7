/*
 * Holds a list of objects and a reward label, with two private helpers. One swaps a listed
 * object's sprite to a league emblem, and the other sets the reward label from a JSON value read
 * by path.
 */
using System;
using System.Collections.Generic;
using DorvaDex;
using UnityEngine;

public class DataMapper : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> gameObject;
    
    [SerializeField]
    private RewardLabel reward;


    private void SetLeagueEmblem(int index, int offset, string suffix)
    {
        var component = gameObject[index].GetComponent<tk2dSprite>();
        // The league is looked up at the player's tier plus the offset; for example, tier 4 with
        // offset -1 reads tier 3's entry. If that entry is null, the sprite is left unchanged.
        var data = Managers.League[(Managers.League.PlayerLeagueData.tier + offset)];
        if (data != null)
        {
            var image = Managers.League[(Managers.League.PlayerLeagueData.tier + offset)].image;
            // The suffix is inserted before the .png extension, so with the suffix "_small" an
            // image "gold.png" becomes "gold_small.png".
            Managers.Sprite.SwapSprite(component, TSprite.UI, image.Replace(".png", suffix + ".png"));    
        }        
    }

    private void SetReward(string jsonPath)
    {
        reward.setValue(AbstractManagers.Data.GetJSONData(jsonPath).IntValue);
    }
}
