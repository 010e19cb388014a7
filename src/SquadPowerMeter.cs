/*
 * Shows a squad's power level as text and moves a meter by passing the rating to a transform
 * interpolator.
 */
using UnityEngine;

public class SquadPowerMeter : MonoBehaviour
{
	[SerializeField]
	private tk2dTextMesh squadPowerValue;

	[SerializeField]
	private TransformInterpolater squadPowerMeter;

	public void Set(int powerLevel, float powerLevelRating)
	{
		this.squadPowerValue.text = "" + powerLevel;
		this.squadPowerMeter.InterpolatePosition(powerLevelRating);
	}
}
