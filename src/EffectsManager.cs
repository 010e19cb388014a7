/*
 * Creates battle effect instances and strips their particle output when the device's quality tier
 * is below what the caller asks for. The tier comes from the GPU name, and per-key quality flags
 * are kept in PlayerPrefs.
 */
using UnityEngine;


public class EffectsManager : GameManager {
	public const int QUALITY_LOW = 1;
	public const int QUALITY_MED = 2;
	public const int QUALITY_HIGH = 3;
	
	public Transform[] SkillEffects;
	
	public override void Startup() {
		_status = TManagerStatus.Started;
	}
	
	public override void Shutdown() {
		_status = TManagerStatus.Shutdown;
	}
	
	/// <summary>
	/// A null effect is ignored. Below minQuality, every ParticleSystem is stopped and cleared and
	/// every legacy ParticleEmitter disabled, but the object remains. With the default QUALITY_LOW
	/// nothing is stripped, since no tier is below 1.
	/// </summary>
	public void EnsureQuality(Transform effect, int minQuality = QUALITY_LOW) {
		if (effect && GetDeviceQuality() < minQuality) {
			var ps = effect.gameObject.GetComponentsInChildren<ParticleSystem>();
			foreach (var s in ps) {
				s.Stop();
				s.Clear();
			}
			
			var pe = effect.gameObject.GetComponentsInChildren<ParticleEmitter>();
			foreach (var m in pe) {
				m.enabled = false;
			}
		}
	}
	
	public Transform GetInstance(TEffect effectType, string name, int minQuality = QUALITY_LOW) {
		Transform effect;
		switch (effectType) {
		case TEffect.Effect: effect = InstanceByName(SkillEffects, name); break;
		// Types other than Effect yield null, which EnsureQuality skips.
		default: effect = null; break;
		}
		EnsureQuality(effect, minQuality);
		return effect;
	}
	
	public Transform GetRandomInstance(TEffect effectType, int minQuality = QUALITY_LOW) {
		switch (effectType) {
		// The random pick comes from the SkillEffects array and returns before EnsureQuality runs.
		case TEffect.Effect: return (Transform) Instantiate(SkillEffects[Random.Range(0, SkillEffects.Length)]);
		}
		return GetInstance(effectType, string.Empty, minQuality);
	}
	
	/// <summary>
	/// Loads from Resources under "BattleFX/" by name; the source array is not used.
	/// </summary>
	private Transform InstanceByName(Transform[] source, string name) {
		
		return (Transform)Instantiate(Resources.Load("BattleFX/" + name, typeof(Transform)));
	}
	
	public int GetDeviceQuality() {
		// The editor always rates high. On devices, GPU names starting with the listed prefixes
		// rate high, or medium on Amazon builds, and every other GPU rates low.
		if (Application.isEditor) {
			return QUALITY_HIGH;
		} else {
			var renderer = SystemInfo.graphicsDeviceName;
			if (renderer.StartsWith("PowerVR SGX 54")  ||
			    renderer.StartsWith("Adreno (TM) 3")  ||
			    renderer.StartsWith("NVIDIA Tegra 3") ||
			    renderer.StartsWith("Mali-4")         ||
			    renderer.StartsWith("Mali-T6")) {
				if (AppInfo.IsAmazonBuild) {
					return QUALITY_MED;
				} else {
					return QUALITY_HIGH;
				}
				
			} else {
				return QUALITY_LOW;
			}
		}
	}
	
	public void setQualityFlag(string key, int value) {
		PlayerPrefs.SetInt("QualitySettings."+key, value);
	}
	
	public int getQualityFlag(string key, int def = 0) {
		return PlayerPrefs.GetInt("QualitySettings."+key, def);
	}
}
