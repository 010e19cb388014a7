/*
 * Moves this object along the straight line between two anchors.
 */
using UnityEngine;

public class TransformInterpolater : MonoBehaviour
{
	[SerializeField]
	private Transform anchorA;
	[SerializeField]
	private Transform anchorB;

	public void InterpolatePosition (float t)
	{
		// Vector3.Lerp clamps t to 0–1. A t of 0 gives anchor A, 1 gives anchor B, and 0.5 gives
		// the midpoint.
		transform.position = Vector3.Lerp (anchorA.position, anchorB.position, t);
	}
}
