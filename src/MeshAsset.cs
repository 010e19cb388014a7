/*
 * Holds one mesh instance under a parent transform and swaps it when a different mesh name is
 * requested. loadMesh either instantiates the mesh at once through the card manager or, for a
 * positive bundle ID, asks the asset bundle manager for it. In that case the result arrives later
 * in loadMeshFromBundle, with a loading placeholder shown while the bundle itself is still
 * missing. resetTransform places each new instance at the parent's origin and can recenter it on
 * its hull, and clearMesh destroys the current instance.
 */
using UnityEngine;
using System;
using static DorvaDex.AbstractManagers;

public class MeshAsset
{
    private GameObject mesh;
    private string meshName;
    private Transform parent;
    private Action<bool> loadedCallback;
    /// <summary>
    /// Read each time an instance is placed, so setCenterHull must run before loadMesh to affect
    /// that load.
    /// </summary>
    private bool centerHullEnabled = false;

	void Start () 
    {
	}

    public void loadMesh(string meshName, int bundleID, Transform parent, Action<bool> callback = null)
    {
        // Asking again for the current name answers false at once and starts nothing, even while a
        // bundle load for that name is still pending.
        if(this.meshName == meshName)
        {
            if(callback != null)
            {
                callback(false);
            }
            return;
        }

        this.clearMesh();
        this.meshName = meshName;
        this.parent = parent;

        // The placeholder is created only when the bundle is not loaded yet, and
        // loadMeshFromBundle replaces it when the asset arrives.
        if(bundleID > 0)
        {
            //Load mesh from a bundle
            if(!AssetBundles.isBundleLoaded(bundleID))
            {
                this.mesh = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("UI/loading"));
                this.resetTransform();
                AssetBundles.loadBundle(bundleID);
            }

            if(callback != null)
            {
                // Callbacks build up until an asset with the current name arrives, and then each
                // fires once with true.
                this.loadedCallback += callback;
            }
            AssetBundles.loadAsset(meshName, bundleID, loadMeshFromBundle);
        }
        else
        {
            this.mesh = Managers.Card.instantiateMesh(meshName);
            this.resetTransform();
            if(callback != null)
            {
                callback(true);
            }
        }
    }

    private void resetTransform()
    {
        this.mesh.transform.parent = this.parent;
        this.mesh.transform.localScale = Vector3.one;
        this.mesh.transform.localPosition = Vector3.zero;
        this.mesh.transform.localRotation = Quaternion.identity;

        if(this.centerHullEnabled)
        {
            this.centerHull();
        }
    }


    public void setCenterHull(bool enabled)
    {
        this.centerHullEnabled = enabled;
    }

    private void centerHull()
    {
        Transform hull = findChild("hull");

        if(hull != null)
        {
            // Only a hull more than 2 units up is corrected. Example: a hull at y 3.5 moves the
            // whole mesh by -3.5 along its own up axis, while a hull at y 1.5 is left where it is.
            if(hull.localPosition.y > 2f)
            {
                this.mesh.transform.Translate(0, -hull.localPosition.y, 0);
            }
        }
    }


    private Transform findChild(string name)
    {
        if(this.mesh == null)
        {
            return null;
        }

        // The search covers the root and its active descendants, and it returns the first object
        // whose name matches.
        Transform[] childList = this.mesh.transform.GetComponentsInChildren<Transform>();

        foreach(Transform child in childList)
        {
            if(child.gameObject.name == name)
            {
                return child;
            }
        }
        return null;
    }

    public void loadMeshFromBundle(string assetName, Transform asset)
    {
        // Assets for any other name are ignored, so a result for a mesh that was replaced in the
        // meantime is dropped.
        if(assetName == this.meshName)
        {
            if(this.mesh != null)
            {
                // DestroyImmediate removes the placeholder at once, before the loaded asset takes
                // its place under the parent.
                GameObject.DestroyImmediate(this.mesh);
            }

            this.mesh = asset.gameObject;
            this.resetTransform();

            if(this.loadedCallback != null)
            {
                this.loadedCallback(true);
                this.loadedCallback = null;
            }
        }
    }


    public GameObject getGameObject()
    {
        if(this.mesh != null)
        {
            return this.mesh.gameObject;
        }
        return null;
    }

    //Destroy the current mesh
    public void clearMesh()
    {
        // meshName is cleared only together with an existing instance.
        if(this.mesh != null)
        {
            GameObject.Destroy(this.mesh.gameObject);
            this.mesh = null;
            this.meshName = null;
        }
    }
}
