/*
 * Health gauge that holds a value clamped to 0..Capacity. It shows that value by scaling only the
 * sliced sprite's height relative to the scale captured in Awake. SetHealth and AdjustHealth
 * update the display at once.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Tyrant/Combat/Health Bar")]
public class CombatHealthBar : MonoBehaviour
{
	public tk2dSlicedSprite Gauge;

	public float Capacity = 100.0f;
	public bool Animate = true;
	public float AnimationSpeed = 1.0f;

	protected float _value = 100.0f;

	protected Vector3 _initialScale;

	void Awake()
	{
		// This is the full-health scale. DisplayValue multiplies its y by value / Capacity, so 25
		// of 100 gives a quarter of the height.
		_initialScale = this.Gauge.scale;
	}

	void Start()
	{
	}

	void Update()
	{
	}

	public void AdjustHealth(float value)
	{
		SetHealth(_value + value);
	}

	public void SetHealth(float value)
	{
		float current = _value;
		current = Mathf.Clamp(current, 0, Capacity);
		// Out-of-range values are clamped: at 20 health, AdjustHealth(-30) stores 0, and
		// AdjustHealth(+500) stores Capacity.
		_value = Mathf.Clamp(value, 0, Capacity);
		DisplayValue(_value);
	}

	private void DoAnimation(float fromValue, float toValue)
	{
		iTween.Stop(this.gameObject);
		Hashtable args = new Hashtable();
		args.Add("from", fromValue);
		args.Add("to", toValue);
		args.Add("time", AnimationSpeed);
		args.Add("onupdate", "AnimationCallback");
		iTween.ValueTo(gameObject, args);
	}

	private void AnimationCallback(float newValue)
	{
		DisplayValue(newValue);
	}

	private void DisplayValue(float value)
	{
		this.Gauge.scale = new Vector3(_initialScale.x, _initialScale.y * (value / Capacity), _initialScale.z);
	}
}
