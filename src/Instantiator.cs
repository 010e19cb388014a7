/*
 * Action that spawns a copy of prefab as a child of this object and calls Identity on the new
 * object's transform.
 */
using Tyrant;
using UnityEngine;

public class Instantiator : MonoBehaviour, IAction
{
    [SerializeField]
    private GameObject prefab;

    public void Execute()
    {
        GameObject go = Instantiate(prefab) as GameObject;
        go.transform.parent = this.transform;
        go.transform.Identity();
    }
}
