// Stand-in for 2D Toolkit's sprite: a tk2dBaseSprite, plus building a one-sprite collection from a texture.
using UnityEngine;

public class tk2dSprite : tk2dBaseSprite
{
    /// <summary>
    /// Makes a new GameObject with a tk2dSprite showing the given region of the texture. The one-sprite
    /// collection lives on a child object; one texture pixel is one unit, as for a tk2dCamera.
    /// </summary>
    public static GameObject CreateFromTexture(Texture2D texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
    {
        GameObject spriteObject = new GameObject("SpriteFromTexture");
        GameObject collectionObject = new GameObject("SpriteFromTexture Collection");
        collectionObject.transform.parent = spriteObject.transform;

        tk2dSpriteDefinition definition = new tk2dSpriteDefinition();
        definition.name = texture.name;
        definition.boundsSize = new Vector3(region.width, region.height, 0f);
        definition.boundsCenter = new Vector3(region.width / 2f - anchor.x, region.height / 2f - anchor.y, 0f);

        tk2dSpriteCollectionData collection = collectionObject.AddComponent<tk2dSpriteCollectionData>();
        collection.assetName = texture.name;
        collection.spriteDefinitions = new tk2dSpriteDefinition[] { definition };

        tk2dSprite sprite = spriteObject.AddComponent<tk2dSprite>();
        sprite.SetSprite(collection, 0);
        return spriteObject;
    }
}
