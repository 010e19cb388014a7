// Stand-in for 2D Toolkit's sprite base: holds the collection, sprite id, colour, scale and flips set on it.
// It builds no mesh and draws nothing; as the toolkit's, it requires a MeshRenderer, which carries a material (the
// collection's in the toolkit; a blank one here, as there is no art).
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor
    {
        UpperCenter,
        MiddleCenter
    }

    private tk2dSpriteCollectionData collection;
    private int _spriteId;

    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public bool FlipX;
    public bool FlipY;

    public tk2dSpriteCollectionData Collection
    {
        get { return collection; }
        set { collection = value; }
    }

    public int spriteId
    {
        get { return _spriteId; }
        set { SetSprite(value); }
    }

    /// <summary>
    /// The definition of the current sprite in the collection, or null when there is none.
    /// </summary>
    public tk2dSpriteDefinition CurrentSprite
    {
        get
        {
            if (collection == null)
            {
                return null;
            }
            tk2dSpriteDefinition[] definitions = collection.inst.spriteDefinitions;
            if (definitions == null || _spriteId < 0 || _spriteId >= definitions.Length)
            {
                return null;
            }
            return definitions[_spriteId];
        }
    }

    private void Awake()
    {
        if (renderer.sharedMaterial == null)
        {
            renderer.sharedMaterial = new Material((Shader)null);
        }
    }

    public int GetSpriteIdByName(string name)
    {
        if (collection == null)
        {
            return -1;
        }
        return collection.GetSpriteIdByName(name);
    }

    public bool SetSprite(string spriteName)
    {
        int id = GetSpriteIdByName(spriteName);
        if (id < 0)
        {
            return false;
        }
        SetSprite(id);
        return true;
    }

    public void SetSprite(int newSpriteId)
    {
        _spriteId = newSpriteId;
        Build();
    }

    public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
    {
        collection = newCollection;
        SetSprite(newSpriteId);
    }

    /// <summary>
    /// Rebuilds the sprite's mesh; the stand-in has no mesh, so there is nothing to do.
    /// </summary>
    public virtual void Build()
    {
    }

    public void ForceBuild()
    {
        Build();
    }

    /// <summary>
    /// Local bounds of the current sprite, its size times the sprite's scale.
    /// </summary>
    public virtual Bounds GetBounds()
    {
        tk2dSpriteDefinition definition = CurrentSprite;
        if (definition == null)
        {
            return new Bounds(Vector3.zero, Vector3.zero);
        }
        return new Bounds(Vector3.Scale(definition.boundsCenter, scale), Vector3.Scale(definition.boundsSize, scale));
    }
}
