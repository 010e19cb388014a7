using UnityEngine;

/// <summary>
/// This object will persist when a new level is loaded.
/// <br />
/// It can be used to prevent race conditions when unloading
/// scenes and keep manager objects alive.
/// </summary>
[AddComponentMenu("Tyrant/Behavior/Immortal")]
public class Immortal : MonoBehaviour
{
	void Awake()
    {
        // Passing the component keeps its whole GameObject alive across scene loads; this applies
        // only to root objects.
        DontDestroyOnLoad(this);
    }

	// Update is called once per frame
	void Update()
    {
    }
}
