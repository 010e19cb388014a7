/*
 * Loads an event-specific base prefab when the events manager names one, then sets every object
 * under this one to its parent's layer so the loaded content renders on the same layer.
 */
using UnityEngine;

public class BasePrefab : MonoBehaviour
{
    [SerializeField]
    private AssetPrefab basePrefab;

    // Use this for initialization
    void Start()
    {
        string eventBasePrefab = Managers.Events.GetEventBasePrefab();
        int eventBasePrefabBundleid = Managers.Events.GetEventBasePrefabBundle();

        // The callback is set before loading so it is in place when the load completes.
        basePrefab.SetCallback(OnLoadAsset);
        // With no event prefab name nothing is loaded and the callback never fires.
        if(!string.IsNullOrEmpty(eventBasePrefab))
        {
            basePrefab.LoadAsset(eventBasePrefab, eventBasePrefabBundleid);
        }
    }

    public void OnLoadAsset()
    {
        //reset layers
        Transform[] allChildren = GetComponentsInChildren<Transform>();
        // GetComponentsInChildren also returns this object's own Transform, so it is relabelled
        // too; a parent must exist.
        foreach (Transform child in allChildren)
        {
            child.gameObject.layer = transform.parent.gameObject.layer;
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
