// Stand-in for 2D Toolkit's system asset: loads a resource (a sprite collection) by its name through
// Resources.Load; null when there is none.
using UnityEngine;

public class tk2dSystem : ScriptableObject
{
    public static TM LoadResourceByName<TM>(string collectionName) where TM : Object
    {
        return Resources.Load(collectionName, typeof(TM)) as TM;
    }
}
