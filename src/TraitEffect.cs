/*
 * Adds or removes a foil look on a model, and the static Enable attaches this component when
 * needed. Applying the effect gives each mesh renderer under the target, inactive ones included, a
 * scrolling illumination texture, a color changer and the Custom/Foil shader. Removing it strips
 * those components and restores the shared material saved per renderer in originalMaterials.
 * Objects named shadow_plane, in any letter case, are skipped both ways.
 */
using UnityEngine;
using System.Collections.Generic;

public class TraitEffect : MonoBehaviour
{
	private bool effectsEnabled = false;

	private Dictionary<MeshRenderer, Material> originalMaterials = new Dictionary<MeshRenderer, Material>();

	public static void Enable(GameObject target, bool enable)
	{
		if(target == null)
		{
			return;
		}

		TraitEffect trait = target.GetComponent<TraitEffect>();
		if(enable)
		{
			if(trait == null)
			{
				trait = target.AddComponent<TraitEffect>();
			}

			// Determine if this prefab already has the effects on it. if it does, do not recreate them.
			ScrollingUVs[] scrollers = target.GetComponentsInChildren<ScrollingUVs>();
			// Any ScrollingUVs already under the target counts as the effect being present, so a
			// repeated Enable(true) does not stack components.
			if(scrollers.Length == 0)
			{
				trait.ApplyTraitEffects();
			}

			trait.effectsEnabled = true;
		}
		else if(trait != null)
		{
			trait.RemoveTraitEffects();
			trait.effectsEnabled = false;
		}
	}
	
	private void ApplyTraitEffects()
	{
		MeshRenderer[] rendereres = this.gameObject.GetComponentsInChildren<MeshRenderer>(true);
		foreach(MeshRenderer r in rendereres)
		{
			// HACK
			if(r.gameObject.name.Equals("shadow_plane", System.StringComparison.OrdinalIgnoreCase))
			{
				continue;
			}

			if(originalMaterials.ContainsKey(r))
			{
				originalMaterials[r] = r.sharedMaterial;
			}
			else
			{
				originalMaterials.Add(r, r.sharedMaterial);
			}

			ScrollingUVs scroller = r.gameObject.AddComponent<ScrollingUVs>();
			ColorChange colorChanger = r.gameObject.AddComponent<ColorChange>();
			
			// Reading material gives the renderer its own copy, so the shared material saved above
			// stays untouched until it is restored; _Illum is also the default texture that
			// ScrollingUVs scrolls.
			r.material.shader = Shader.Find("Custom/Foil");
			r.material.SetTexture("_Illum", Resources.Load<Texture2D>("unitFX/foilTexture"));
		}
	}

	private void RemoveTraitEffects()
	{
		MeshRenderer[] rendereres = this.gameObject.GetComponentsInChildren<MeshRenderer>(true);
		foreach(MeshRenderer r in rendereres)
		{
			// HACK
			if(r.gameObject.name.Equals("shadow_plane", System.StringComparison.OrdinalIgnoreCase))
			{
				continue;
			}

			Component.Destroy(r.gameObject.GetComponent<ScrollingUVs>());
			Component.Destroy(r.gameObject.GetComponent<ColorChange>());

			Material mat = null;
			if(originalMaterials.TryGetValue(r, out mat))
			{
				r.sharedMaterial = mat;
			}
		}
	}

}
