using UnityEngine;

[AddComponentMenu("Tyrant/UI/Background")]
public class Background : MonoBehaviour {
	
	public bool EffectQualityHigh = true;

	// Use this for initialization
	private void Start () {
		// Quality level 3 when high effects are wanted, otherwise 2.
		int quality = this.EffectQualityHigh ? EffectsManager.QUALITY_HIGH : EffectsManager.QUALITY_MED;
		Managers.Effects.EnsureQuality(this.transform, quality);
	}
	
	// Update is called once per frame
	private void Update () {
	
	}

}
