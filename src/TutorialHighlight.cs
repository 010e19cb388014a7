using UnityEngine;

[AddComponentMenu("Tyrant/Tutorial/Tutorial Highlight")]
public class TutorialHighlight : MonoBehaviour
{
	// The ID of the tutorial element a guide step highlights (GuideMapper reads it from the step's highlight node).
	public string ID;

	// Use this for initialization
	void Start ()
	{
		
	}
}
