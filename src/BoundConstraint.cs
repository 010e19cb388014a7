/*
 * Clamps the object's world x and y into the configured bounds every frame, leaving z alone;
 * refresh applies the clamp immediately.
 */
using UnityEngine;

public class BoundConstraint : MonoBehaviour
{

	public float minX;
	public float maxX;
	public float minY;
	public float maxY;

	public void refresh()
	{
		Update ();
	}

	void Update ()
	{
		// Clamp x,y
		float x = Mathf.Clamp (transform.position.x, minX, maxX);
		float y = Mathf.Clamp (transform.position.y, minY, maxY);

		transform.position = new Vector3 (x, y, transform.position.z);
	}
}
