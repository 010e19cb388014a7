/*
 * Keeps one live instance of a chosen prefab, in edit mode too, and rebuilds it whenever the
 * prefab field changes. Any previous instance is destroyed first.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PrefabProxy : MonoBehaviour
{
	[SerializeField]
	private GameObject prefab;

	[HideInInspector][SerializeField]
	private GameObject instantiatedPrefab;
	public GameObject InstantiatedPrefab { get { return instantiatedPrefab; } }

	private GameObject prevPrefab = null;

	private void Awake()
	{
		Instantiate();
		prevPrefab = prefab;
	}

	private void Instantiate()
	{
		if (instantiatedPrefab != null)
		{
			DestroyImmediate(instantiatedPrefab);
		}

		if (prefab == null)
		{
			return;
		}

		instantiatedPrefab = Instantiate(prefab) as GameObject;
		// Strips the "(Clone)" suffix Unity appends to instantiated names, so "Tree(Clone)"
		// becomes "Tree".
		instantiatedPrefab.name = instantiatedPrefab.name.Substring(0, instantiatedPrefab.name.Length - "(Clone)".Length);

		// In edit mode the instance gets a back-reference component and stays unparented. In play
		// mode it is parented here and its transform is reset with Identity.
		if (!Application.isPlaying)
		{
			PrefabProxyBackreference.Create(instantiatedPrefab, this);
		}
		else
		{
			instantiatedPrefab.transform.parent = transform;
			instantiatedPrefab.transform.Identity();
		}
	}

	private void Update()
	{
		// Comparing with prevPrefab catches inspector changes; each change rebuilds the instance.
		if (prefab != prevPrefab)
		{
			Instantiate();
			prevPrefab = prefab;
		}

		if (instantiatedPrefab == null)
		{
			return;
		}
	}
}
