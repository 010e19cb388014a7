using UnityEngine;

[AddComponentMenu("Tyrant/Tutorial/Tutorial Highlight")]
public class TutorialHighlight : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
}
