using System;
using UnityEngine;

namespace DorvaDex
{
    /// <summary>
    /// Asset bundles by id. This build has no bundles: none loads, and a request for one or for an
    /// asset in one finds nothing and says so in the log.
    /// </summary>
    public class AssetBundleLoader
    {
        public void loadBundle(int bundleID)
        {
            Debug.Log("AssetBundles: no asset bundle " + bundleID + " exists; nothing is loaded");
        }

        public bool isBundleLoaded(int bundleID)
        {
            return false;
        }

        /// <summary>
        /// The callback would get the asset once its bundle has loaded, so it is never called.
        /// </summary>
        public void loadAsset(string assetName, int bundleID, Action<string, Transform> callback)
        {
            Debug.Log("AssetBundles: no asset bundle " + bundleID + " exists; asset " + assetName + " is not loaded");
        }
    }
}
