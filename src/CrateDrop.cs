/*
 * Animates a reward crate for one card. BeginDrop stores two callbacks and starts Drop, which
 * fetches a crate mesh for the card's rarity, parents it here, slides this object down from
 * dropHeight, shows the dust cloud, waits, plays the crate animation, optionally shrinks the
 * crate, and then calls the open-complete callback. The display-unit callback is handed to the
 * crate's OpenCrateController. The callbacks are fields, so a second BeginDrop replaces them for a
 * drop still running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrateDrop : MonoBehaviour 
{
    /// <summary>
    /// Start height above the resting position in local units; dropSpeed is in units per second.
    /// </summary>
    [SerializeField] private float dropHeight = 600.0f;
    [SerializeField] protected float dropSpeed = 1.0f;
    [SerializeField] protected float boxOpenDelay = 0.5f;
    [SerializeField] protected GameObject dustCloud;
    GameObject crate;

    System.Action<ServiceCardData> onDisplayUnit;
    System.Action onCrateOpenComplete;

    public void BeginDrop(ServiceCardData card, System.Action<ServiceCardData> displayUnit, System.Action crateOpenComplete, bool scaleToZero = false)
    {
        onDisplayUnit = displayUnit;
        onCrateOpenComplete = crateOpenComplete;
        StartCoroutine( Drop(card, scaleToZero) );
    }

    IEnumerator Drop(ServiceCardData card, bool scaleToZero)
    {
        float currentHeight = dropHeight;

        if (crate != null)
        {
            GameObject.Destroy(crate);
        }

        // The mesh name comes from rarity, e.g. rarity 3 requests "crate/T3_crate", with
        // "crate/T1_crate" as the second argument.
        crate = Managers.meshPool.getMesh("crate/T" + Managers.Card.GetCardByID(card.CardID).Rarity + "_crate", "crate/T1_crate");
        // Reuses a controller already on the pooled mesh, or adds one.
        OpenCrateController crateController = crate.GetComponent<OpenCrateController>() ?? crate.AddComponent<OpenCrateController>();
        crateController.Callback_DisplayUnit = () =>
        {
            onDisplayUnit(card);
        };
        // Cards with a trait use the heroic effect whatever their rarity.
        crateController.VFXName = card.HasTrait ? "crate/crate_fx_heroic" : "crate/crate_fx_T" + Managers.Card.GetCardByID(card.CardID).Rarity;

        // The scale is saved and put back because Unity keeps world scale when the parent changes,
        // which alters localScale.
        Vector3 scale = crate.transform.localScale;
        crate.transform.parent = transform;
        crate.transform.localScale = scale;
        crate.transform.localPosition = Vector3.zero;
        crate.transform.localRotation = Quaternion.identity;
        UnitFrame frame = crate.GetComponentInChildren<UnitFrame>();
        if (frame != null)
        {
            frame.setCard(card);
        }

        Vector3 startingPosition = transform.localPosition;
        while (currentHeight > 0)
        {
            // Height falls by dropSpeed times the frame time, e.g. dropSpeed 1200 clears a height
            // of 600 in half a second.
            currentHeight -= dropSpeed * Time.deltaTime;
            transform.localPosition = startingPosition + Vector3.up * currentHeight;
			
			yield return null;
        }
        // Snaps exactly to the start position, since the last step can overshoot below zero.
        transform.localPosition = startingPosition;

        // Play dust cloud animation
        dustCloud.SetActive(true);

        // Wait for box to land
        yield return new WaitForSeconds(boxOpenDelay);

        // Play knockin animation
        crate.animation.Play();
        // Waits one frame at a time until the animation stops; the loop also ends if the crate is
        // destroyed.
        while (crate != null && crate.animation != null && crate.animation.isPlaying)
        {
            yield return null;
        }
        
        if (scaleToZero)
        {
            // Requires a child named top_door, which is hidden before the shrink.
            crate.transform.Find("top_door").gameObject.SetActive(false);

            float duration = 0.3f;
            float time = 0;
            Vector3 startScale = crate.transform.localScale;
            while (time < duration)
            {
                // Shrinks over 0.3 seconds, e.g. at 0.15 seconds the crate is at half its scale;
                // the assignment after the loop makes it exactly zero.
                crate.transform.localScale = Vector3.Lerp(startScale, Vector3.zero, time / duration);
                time += Time.deltaTime;
                yield return null;
            }
            crate.transform.localScale = Vector3.zero;
        }

        // Animation complete, call our end callback
        if (onCrateOpenComplete != null)
        {
            onCrateOpenComplete();
        }
    }

    /// <summary>
    /// Destroys every child, the crate included; Unity finishes Destroy at the end of the frame.
    /// </summary>
    public void Clear()
    {
        foreach (Transform child in transform)
        {
            GameObject.Destroy(child.gameObject);
        }
    }
}
