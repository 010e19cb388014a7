using UnityEngine;

[AddComponentMenu("Tyrant/Tutorial/Tutorial Exception")]
public class TutorialException : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
}
