using UnityEngine;

/// <summary>
/// Holds a callback and a payload, and calls the callback with that payload when tapped.
/// </summary>
public class RaidBossButtons : MonoBehaviour {
	System.Action<object> callback;
	object data;
    /// <summary>
    /// Unboxes the payload, so it must hold a boxed int.
    /// </summary>
    public int Data { get { return (int)data; } }

	public void SetCallback(System.Action<object> funct, object d)
	{
		callback = funct;
		data = d;
	}
	
	void OnTapped()
	{
		callback.Invoke(data);
	}
}
