/*
 * Declares a component whose Awake and static Create have empty bodies.
 */
using UnityEngine;

public class PrefabProxyBackreference : MonoBehaviour
{
	private void Awake()
	{
	}

	public static void Create(GameObject obj, PrefabProxy p)
	{
	}
}
