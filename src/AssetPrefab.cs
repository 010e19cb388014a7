using System;
using UnityEngine;

/// <summary>
/// Places a prefab loaded from an asset bundle under this object, replacing the one it placed
/// before, and then calls back.
/// </summary>
public class AssetPrefab : MonoBehaviour
{
    private Action onLoadAsset;
    private string assetName;
    private GameObject instance;

    public void SetCallback(Action onLoadAsset)
    {
        this.onLoadAsset = onLoadAsset;
    }

    public void LoadAsset(string assetName, int bundleID)
    {
        this.assetName = assetName;
        if (!DorvaDex.AbstractManagers.AssetBundles.isBundleLoaded(bundleID))
        {
            DorvaDex.AbstractManagers.AssetBundles.loadBundle(bundleID);
        }
        DorvaDex.AbstractManagers.AssetBundles.loadAsset(assetName, bundleID, OnAssetLoaded);
    }

    private void OnAssetLoaded(string loadedName, Transform asset)
    {
        // Assets that arrive for a name asked for earlier are ignored.
        if (loadedName != assetName)
        {
            return;
        }

        if (instance != null)
        {
            Destroy(instance);
        }
        instance = asset.gameObject;
        asset.parent = this.transform;
        asset.localPosition = Vector3.zero;
        asset.localRotation = Quaternion.identity;
        asset.localScale = Vector3.one;

        if (onLoadAsset != null)
        {
            onLoadAsset();
        }
    }
}
