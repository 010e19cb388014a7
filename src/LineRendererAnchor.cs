/*
 * Pins one position of a LineRenderer to a Transform by copying the anchor's world position into
 * that index every frame.
 */
using UnityEngine;

public class LineRendererAnchor : MonoBehaviour
{
	#region Members
	[SerializeField]
	private Transform anchor;

	[SerializeField]
	private int positionIndex;
	#endregion

	#region Internal
	private LineRenderer lineRenderer;
	/// <summary>
	/// Looks up the LineRenderer on this object on first use and caches it.
	/// </summary>
	private LineRenderer LineRenderer { get { return lineRenderer ?? (lineRenderer = GetComponent<LineRenderer>()); } }
	#endregion

	#region Public

	static public LineRendererAnchor Create(LineRenderer lineRenderer, Transform anchor, int positionIndex)
	{
		// The component goes on the renderer's own object with the renderer pre-cached, so Update
		// needs no lookup.
		LineRendererAnchor result = lineRenderer.gameObject.AddComponent<LineRendererAnchor>();
		result.lineRenderer = lineRenderer;
		result.anchor = anchor;
		result.positionIndex = positionIndex;

		return result;
	}

	#endregion

	#region Messages

	void Update()
	{
		LineRenderer.SetPosition(positionIndex, anchor.position);
	}

	#endregion
}
