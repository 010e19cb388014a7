/*
 * Calls Resize once in Start; Resize and Update have empty bodies.
 */
using UnityEngine;

[AddComponentMenu ("Tyrant/UI/UI Container")]
public class UIContainer : MonoBehaviour
{
	private void Start ()
	{
		Resize ();
	}
	
	private void Update ()
	{
	}
	
	public void Resize ()
	{
	}
}
