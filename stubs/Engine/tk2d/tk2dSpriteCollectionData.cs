// Stand-in for 2D Toolkit's sprite collection: holds its sprite definitions and asset name, and finds a
// sprite's id by its name.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
    public string assetName = "";

    /// <summary>
    /// The collection in use; the stand-in has one per platform, itself.
    /// </summary>
    public tk2dSpriteCollectionData inst
    {
        get { return this; }
    }

    /// <summary>
    /// Index of the first definition with that name, or -1.
    /// </summary>
    public int GetSpriteIdByName(string name)
    {
        if (spriteDefinitions == null)
        {
            return -1;
        }
        for (int i = 0; i < spriteDefinitions.Length; i++)
        {
            if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name)
            {
                return i;
            }
        }
        return -1;
    }
}
