/*
 * A serializable reference to a component of type T. It is resolved either from the stored field
 * or by finding a path under a given Transform. DelayCall waits until it resolves, then calls
 * back.
 */
using System;
using System.Collections;

using UnityEngine;

[Serializable]
public class AbstractProxyReference
{
}

[Serializable]
public class ProxyReference<T> : AbstractProxyReference where T : MonoBehaviour
{
	[SerializeField]
	private T reference;

	[SerializeField]
	private string path;

	public T Reference(Transform transform)
	{
		// The path lookup runs only while the reference is null. A found component is cached in
		// the field.
		if (reference == null && !string.IsNullOrEmpty(path))
		{
			Transform t = transform.Find(path);

			if (t != null)
			{
				reference = t.GetComponent<T>();
			}
		}

		return reference;
	}

	public void DelayCall(MonoBehaviour mb, Action<T> callback)
	{
		mb.StartCoroutine(Coroutine_DelayCall(mb.transform, callback));
	}

	/// <summary>
	/// Polls once per frame until the reference resolves, then invokes the callback with it.
	/// </summary>
	private IEnumerator Coroutine_DelayCall(Transform t, Action<T> callback)
	{
		while (Reference(t) == null)
		{
			yield return null;
		}

		callback(reference);
	}
}
