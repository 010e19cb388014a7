using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps released mesh objects for reuse. Meshes are prefabs under Resources; when a path has no
/// prefab, its fallback path is used.
/// </summary>
public class MeshPool : MonoBehaviour
{
    private Dictionary<string, Object> resources = new Dictionary<string, Object>();
    private Dictionary<string, Stack<GameObject>> released = new Dictionary<string, Stack<GameObject>>();
    private Dictionary<GameObject, string> pathOf = new Dictionary<GameObject, string>();

    /// <summary>
    /// The prefab at path, or at fallbackPath when path has none; null when neither has one.
    /// </summary>
    public Object getMeshResource(string path, string fallbackPath)
    {
        Object resource;
        if (!resources.TryGetValue(path, out resource))
        {
            resource = Resources.Load(path);
            if (resource == null)
            {
                resource = Resources.Load(fallbackPath);
            }
            resources[path] = resource;
        }
        return resource;
    }

    /// <summary>
    /// An active instance of the mesh, reused from the released ones when there is one.
    /// </summary>
    public GameObject getMesh(string path, string fallbackPath)
    {
        Stack<GameObject> stack;
        while (released.TryGetValue(path, out stack) && stack.Count > 0)
        {
            GameObject pooled = stack.Pop();
            // Released meshes destroyed since are skipped.
            if (pooled != null)
            {
                pooled.SetActive(true);
                return pooled;
            }
        }

        GameObject mesh = (GameObject)Instantiate(getMeshResource(path, fallbackPath));
        pathOf[mesh] = path;
        mesh.SetActive(true);
        return mesh;
    }

    /// <summary>
    /// Hides the mesh under the pool until getMesh hands it out again.
    /// </summary>
    public void releaseMesh(GameObject mesh)
    {
        string path;
        if (mesh == null || !pathOf.TryGetValue(mesh, out path))
        {
            return;
        }
        mesh.SetActive(false);
        mesh.transform.parent = this.transform;

        Stack<GameObject> stack;
        if (!released.TryGetValue(path, out stack))
        {
            stack = new Stack<GameObject>();
            released[path] = stack;
        }
        stack.Push(mesh);
    }
}
