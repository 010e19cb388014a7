// Stand-in for the engine: LayerMask. The engine's built-in layers keep their numbers; a layer that the game's
// project settings defined (those settings do not exist here) gets the next free user layer (8..31) the first time
// it is named, and keeps it.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };
        static int nextUserLayer = 8;

        public static int NameToLayer(string layerName)
        {
            int layer;
            if (layerName == null)
            {
                return -1;
            }
            if (!layers.TryGetValue(layerName, out layer))
            {
                if (nextUserLayer > 31)
                {
                    return -1;
                }
                layer = nextUserLayer++;
                layers[layerName] = layer;
            }
            return layer;
        }
    }
}
