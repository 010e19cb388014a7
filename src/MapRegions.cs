/*
 * Manages the highlighted regions of the map: each renderer in fadeOutMapRegions gets a
 * RegionButton, and its material shows that region's state. InitializeRegions must run first,
 * because it builds the button list that the indexer and SetRegionState search. Update rewrites
 * the _TintColor alpha of each region's shared material every frame from AlphaScalar. FadeRegions
 * animates that scalar in a coroutine, so fading works only through Update.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class MapRegions : MonoBehaviour
{
    [SerializeField] private Material darkMaterial;
    [SerializeField] private Material dangerMaterial;
    [SerializeField] private Material safeMaterial;
    [SerializeField] private Material reconMaterial;

    /// <summary>
    /// Each renderer's object name must be one leading character followed by an integer, which
    /// becomes the region ID.
    /// </summary>
    [SerializeField] private Renderer[] fadeOutMapRegions;

    private List<RegionButton> regionButtons;
    /// <summary>
    /// Update rewrites the tint only while this is true.
    /// </summary>
    private bool shouldUpdateRegionColor = true;
    private float alphaScalar = 1f;

    public RegionButton this[int regionID] { 
        get {
            // Linear search; if two regions share an ID, the first wins, and an unknown ID returns
            // null.
            for (int i = 0; i < regionButtons.Count; i++) {
                if (regionButtons[i].regionID == regionID) {
                    return regionButtons[i];
                }
            }

            return null;
        } 
    }

    public float AlphaScalar {
        get { return alphaScalar; }
        set { alphaScalar = value; }
    }

    public void InitializeRegions()
    {
        regionButtons = new List<RegionButton>();
        for (int i = 0; i < fadeOutMapRegions.Length; i++) {
            RegionButton rb = fadeOutMapRegions[i].gameObject.AddComponent<RegionButton>();
            // Drops the first character and parses the rest, e.g. "R12" gives 12. A non-numeric
            // remainder makes int.Parse throw.
            rb.regionID = int.Parse(rb.name.Remove(0, 1));
            rb.regionName = rb.name;
            regionButtons.Add(rb);
        }

        // in case this is a fresh account that hasn't received tutorial data yet:
        if (Managers.Mission.getCampaignLevel(1) <= 0) {
            for (int i = 0; i < regionButtons.Count; i++) {
                SetRegionState(regionButtons[i], RegionButton.State.Safe);
            }
        }
    }

    private void Update()
    {
        if (shouldUpdateRegionColor) {
            UpdateRegionColor();
        }
    }

    private void UpdateRegionColor()
    {
        for (int i = 0; i < fadeOutMapRegions.Length; i++) {
            // sharedMaterial is the state material assigned by SetRegionState, so the alpha change
            // reaches every region that uses that material.
            Material targetMat = fadeOutMapRegions[i].sharedMaterial;
            Color tintColor = targetMat.GetColor("_TintColor");
            // Alpha is half the scalar, e.g. AlphaScalar 1 gives 0.5 and 0 gives fully
            // transparent.
            tintColor.a = 0.5f * AlphaScalar;
            targetMat.SetColor("_TintColor", tintColor);
        }
    }

    public void FadeRegions(float target, float duration)
    {
        StartCoroutine(_FadeRegions(target, duration));
    }

    IEnumerator _FadeRegions(float target, float duration)
    {
        UpdateRegionColor();

        float time = 0;
        while (time <= duration) {
            // Moves from 1 − target to target, e.g. target 0 fades 1 → 0, target 1 fades 0 → 1,
            // and target 0.5 holds at 0.5.
            AlphaScalar = Mathf.Lerp(1 - target, target, time / duration);
            time += Time.deltaTime;

            yield return null;
        }
    }

    public void SetRegionState(int regionID, RegionButton.State state)
    {
        SetRegionState(this[regionID], state);
    }

    public void SetRegionState(RegionButton region, RegionButton.State state)
    {
        Material matToAssign = null;

        // A state without a case here leaves matToAssign null.
        switch (state) {
        case RegionButton.State.Dark:
            matToAssign = darkMaterial;
            break;
        
        case RegionButton.State.Danger:
            matToAssign = dangerMaterial;
            break;
        
        case RegionButton.State.Safe:
            matToAssign = safeMaterial;
            break;
        
        case RegionButton.State.Recon:
            matToAssign = reconMaterial;
            break;
        }

        region.state = state;
        region.setMaterial(matToAssign);
    }

    public void SetAllRegions(RegionButton.State state)
    {
        for (int i = 0; i < regionButtons.Count; i++) {
            SetRegionState(regionButtons[i], state);
        }
    }

    public void SetNonDarkRegions(RegionButton.State state)
    {
        for (int i = 0; i < regionButtons.Count; i++) {
            // Dark regions keep their state; all others take the new one.
            if (regionButtons[i].state != RegionButton.State.Dark) {
                SetRegionState(regionButtons[i], state);
            }
        }
    }
}
