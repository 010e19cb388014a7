/*
 * Applies a random positional jitter on all three local axes that shrinks linearly to zero over
 * the given duration. When the amount runs out, the position is recentred at the local origin.
 * Calling Shake again replaces any shake in progress.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
	private float shakeAmount;
	private float shakeTotal;
	private float duration;

	public void Shake(float amount, float duration)
	{
		shakeAmount = amount;
		this.duration = duration;
		shakeTotal = shakeAmount / duration;
	}

	void Update()
	{
		if (shakeAmount > 0)
		{
			transform.localPosition = new Vector3(UnityEngine.Random.Range(-shakeAmount, shakeAmount), UnityEngine.Random.Range(-shakeAmount, shakeAmount), UnityEngine.Random.Range(-shakeAmount, shakeAmount));
			shakeAmount -= shakeTotal * UnityEngine.Time.deltaTime;

			if (shakeAmount <= 0)
				transform.localPosition = Vector3.zero;
		}
	}
}
