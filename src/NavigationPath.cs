/*
 * Waypoint navigation over a graph of NavigationPoint objects, each holding its own connection
 * list. PathTo snaps the start and target positions to their nearest listed points. It then walks
 * greedily, each step moving to the connection nearest the target point. Because it never
 * backtracks, the route can stop at a dead end. The Vector3 NextStep overload does the same
 * snapping using world positions and returns only the next waypoint's position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class NavigationPath : MonoBehaviour
{
	[SerializeField]
	private List<NavigationPoint> Points;

	public List<NavigationPoint> PathTo(Vector3 current, Vector3 target)
	{
		List<NavigationPoint> path = new List<NavigationPoint>();

		if (Points.Count <= 0)
		{
			return path;
		}

		NavigationPoint currentPoint = null;
		NavigationPoint targetPoint = null;

		float currentDist = float.MaxValue;
		float targetDist = float.MaxValue;

		foreach (NavigationPoint point in Points)
		{
			// Squared distances are enough because only their order matters. Points are measured
			// by localPosition here, so current and target are in the points' parent space.
			float dist = (point.transform.localPosition - current).sqrMagnitude;
			if (dist < currentDist)
			{
				currentDist = dist;
				currentPoint = point;
			}

			dist = (point.transform.localPosition - target).sqrMagnitude;
			if (dist < targetDist)
			{
				targetDist = dist;
				targetPoint = point;
			}
		}

		if (currentPoint == null || targetPoint == null)
		{
			return path;
		}
		
		do
		{
			path.Add(currentPoint);
			currentPoint = NextStep(currentPoint, targetPoint);
		} while (currentPoint != null && currentPoint != targetPoint);

		if(currentPoint == targetPoint) {
			path.Add(targetPoint);
		}

		return path;
	}

	public NavigationPoint NextStep(NavigationPoint current, NavigationPoint target)
	{
		if (Points.Count <= 0)
		{
			return null;
		}

		if (current == null || target == null)
		{
			return null;
		}

		NavigationPoint next = null;
		// Only a connection strictly nearer the target than the current point is taken. Distance
		// therefore shrinks on every step, and the result is null when nothing improves.
		float dist = (current.Location - target.Location).sqrMagnitude;
		foreach (NavigationPoint point in current.Connections)
		{
			float testDist = (point.Location - target.Location).sqrMagnitude;
			if (testDist < dist)
			{
				dist = testDist;
				next = point;
			}
		}

		return next;
	}

	public Vector3 NextStep(Vector3 current, Vector3 target)
	{
		// Crazy closest point stuff
		if (Points.Count <= 0)
		{
			// Vector3.zero is returned when there is no answer: no points, or a nearest point with
			// no connections.
			return Vector3.zero;
		}
		
		NavigationPoint currentPoint = null;
		NavigationPoint targetPoint = null;
		
		float currentDist = float.MaxValue;
		float targetDist = float.MaxValue;

		foreach (NavigationPoint point in Points)
		{
			float dist = (point.transform.position - current).sqrMagnitude;
			if (dist < currentDist)
			{
				currentDist = dist;
				currentPoint = point;
			}

			dist = (point.transform.position - target).sqrMagnitude;
			if (dist < targetDist)
			{
				targetDist = dist;
				targetPoint = point;
			}
		}

		if (currentPoint == null || targetPoint == null)
		{
			return Vector3.zero;
		}

		NavigationPoint nextPoint = null;
		float testDist = float.MaxValue;

		// Unlike the point overload, this picks the nearest connection even if it lies farther
		// from the target than the current point does.
		foreach(NavigationPoint testPoint in currentPoint.Connections)
		{
			float dist = (testPoint.transform.position - targetPoint.transform.position).sqrMagnitude;
			if (dist < testDist)
			{
				testDist = dist;
				nextPoint = testPoint;
			}
		}

		if (nextPoint == null)
		{
			return Vector3.zero;
		}
		
		return nextPoint.transform.position;
	}
}

public class NavigationPoint : MonoBehaviour
{
	[SerializeField]
	public List<NavigationPoint> Connections;

	public Vector3 Location
	{
		get
		{
			return transform.position;
		}
	}
}
