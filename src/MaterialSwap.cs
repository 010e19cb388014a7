/*
 * Temporarily replaces the material of every renderer under this object with a named material from
 * Resources, remembering the old materials so restoreMaterials can put them back. Shadow renderers
 * are hidden instead of recoloured. The first skinned mesh is cloned, so the clone shows while the
 * original is disabled. A positive duration makes Update restore automatically when it runs out,
 * while zero keeps the swap until restoreMaterials is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaterialSwap : MonoBehaviour {
    private Dictionary<Renderer, Material> oldMaterialMap;
    private float timeLeft;
    private bool isSwapped;
    private SkinnedMeshRenderer original;
    private SkinnedMeshRenderer duplicate;

    public MaterialSwap() {
        oldMaterialMap = new Dictionary<Renderer, Material>();
        isSwapped = false;
    }
	
    public void swapMaterial(string newMaterial, float duration) {
        // Refuses a second swap while one is active, whether timed or not.
        if (timeLeft > 0) {
            return;
        }
        if (isSwapped) {
            return;
        }
        isSwapped = true;
        Material mat = (Material)Resources.Load("Materials/" + newMaterial);
        if (mat != null) {
            timeLeft = duration;
            Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
            foreach (Renderer render in renderers) {
                // Every renderer is recorded, including the hidden shadow ones, so restoring
                // reactivates them too.
                oldMaterialMap.Add(render, render.material);
                if (render.material.name.IndexOf("shadow") >= 0) {
                    render.gameObject.SetActive(false);
                } else {
                    render.material = mat;

                    if (render is SkinnedMeshRenderer) {
                        // The clone is made once and reused by later swaps; its animators are set
                        // to always animate so animation is not culled.
                        if (duplicate == null) {
                            original = render as SkinnedMeshRenderer;
                            duplicate = (Instantiate(render.gameObject) as GameObject).GetComponent<SkinnedMeshRenderer>();
                            duplicate.transform.parent = render.transform.parent;

                            Animator animator = original.GetComponentInParent<Animator>();
                            if (animator != null) {
                                animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
                            }
                            Animation anime = original.GetComponentInParent<Animation>();
                            if (anime != null) {
                                anime.cullingType = AnimationCullingType.AlwaysAnimate;
                            }
                        }
                        original.enabled = false;
                        duplicate.enabled = true;
                    }
                }
            }
        }
    }

    public void restoreMaterials() {
        foreach (var entry in oldMaterialMap) {
            entry.Key.material = oldMaterialMap[entry.Key];
            entry.Key.gameObject.SetActive(true);
        }
        oldMaterialMap.Clear();
        timeLeft = 0;
        isSwapped = false;

        // Switches display back from the clone to the original.
        if (original != null && duplicate != null) {
            original.enabled = true;
            duplicate.enabled = false;
        }
    }

    void Update() {
        if (timeLeft > 0) {
            timeLeft -= Time.deltaTime;
            // Restores once the timer crosses zero.
            if (timeLeft <= 0) {
                restoreMaterials();
            }
        }
    }
}
