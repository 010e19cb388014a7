using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Associates a <c>tk2dSpriteCollectionData</c> reference with a sprite ID,
/// abstracting it like a MonoBehaviour resource object.
/// </summary>
public class tk2dSpriteReference : MonoBehaviour
{
    #region Initializers

    #region Variables

    [SerializeField] private tk2dSpriteCollectionData collection;
    [SerializeField] private int spriteID;

    #endregion

    #endregion

    #region Accessor Methods

    // ReSharper disable InconsistentNaming

    #region Private Variables

    private tk2dSpriteCollectionData _collectionInstance;

    #endregion

    // ReSharper restore InconsistentNaming

    /// <summary>
    /// Gets the <c>tk2dSpriteCollectionData</c> that contains the sprite.
    /// </summary>
    public tk2dSpriteCollectionData Collection
    {
        get { return collection; }
    }

    /// <summary>
    /// Gets the instance of the sprite collection defintion.
    /// </summary>
    private tk2dSpriteCollectionData collectionInstance
    {
        // The inst lookup is cached after the first use; collection must be set.
        get { return _collectionInstance ?? (_collectionInstance = collection.inst); }
    }

    /// <summary>
    /// Gets the ID of the sprite in the <c>tk2dSpriteCollectionData</c>.
    /// </summary>
    public int SpriteID
    {
        get { return spriteID; }
    }

    /// <summary>
    /// Gets the sprite name from the sprite collection.
    /// </summary>
    public string Name
    {
        // Name reads the definitions from the collection asset, while Definition reads them from
        // its inst.
        get { return Collection.spriteDefinitions[spriteID].name; }
    }

    /// <summary>
    /// Gets the sprite definition associated with the reference.
    /// </summary>
    public tk2dSpriteDefinition Definition
    {
        get { return collectionInstance.spriteDefinitions[spriteID]; }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Assigns this sprite reference to a sprite.
    /// </summary>
    /// <param name="sprite">The sprite.</param>
    public void AssignToSprite(tk2dBaseSprite sprite)
    {
        sprite.SetSprite(Collection, SpriteID);
    }

    #endregion
}
