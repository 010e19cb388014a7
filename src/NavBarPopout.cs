/*
 * Slides a popout panel between default, expanded and retracted layouts by changing the height of
 * a sliced background sprite and the local y of its contents. Start records the layout as placed
 * in the scene as the default; the expanded and retracted layouts come from the inspector. Expand,
 * Default and Retract each stop any running transition and start a new one only when the panel is
 * not already in the target state. Each transition sets state immediately and begins from the
 * current height and position, so an interrupted animation continues smoothly from where it
 * stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NavBarPopout : MonoBehaviour
{
    #region Fields

    [SerializeField] private tk2dSlicedSprite rushBackground;
    [SerializeField] private Transform contents;
    [SerializeField] private GameObject manualTrigger;

    /// <summary>
    /// Starts as Default, the enum's first value, so Default() does nothing until another state has
    /// been entered.
    /// </summary>
    private State state;

    /// <summary>
    /// Filled in Start from the scene layout rather than serialized.
    /// </summary>
    private StateData defaultState;
    [SerializeField] private StateData retractedState;
    [SerializeField] private StateData expandedState;

    /// <summary>
    /// Easing used by the default and retract transitions; the expand transition uses its own
    /// curve.
    /// </summary>
    [SerializeField] private iTween.EaseType needRepairEase = iTween.EaseType.easeInOutQuad;

    enum State
    {
        Default, Expanded, Retracted,
    }

    [Serializable]
    private struct StateData
    {
        /// <summary>
        /// Target y dimension of rushBackground; position is the target local y of contents.
        /// </summary>
        public float backgroundHeight;
        public float position;
    }

    #endregion

    #region Properties
    public GameObject ManualTrigger { get { return manualTrigger; } }
    public bool IsExpanded { get { return state == State.Expanded; } }
    #endregion

    #region MonoBehaviour events & helpers
    void Start()
    {
        defaultState = new StateData() {
            backgroundHeight = rushBackground.dimensions.y,
            position = contents.localPosition.y
        };
    }

    /// <summary>
    /// This method expands the popout.
    /// </summary>
    public void Expand()
    {
        if (state != State.Expanded) {
            // Halts any transition in progress; the new one starts from wherever that one left the
            // panel.
            StopAllCoroutines();
            StartCoroutine(TransitionToExpanded());
        }
    }

    /// <summary>
    /// This method contracts the popout.
    /// </summary>
    public void Default()
    {
        // no default -> no-op
        if (state != State.Default) {
            StopAllCoroutines();
            StartCoroutine(TransitionToDefault());
        }
    }

    public void Retract(float duration = 0.5f)
    {
        if (state != State.Retracted) {
            StopAllCoroutines();
            StartCoroutine(TransitionToRetracted(duration));
        }
    }

    /// <summary>
    /// This method swaps between expanded and contracted.
    /// </summary>
    void Toggle()
    {
        // In the Retracted state a toggle does nothing.
        switch (state) {
        case State.Default:
            Expand();
            break;
        
        case State.Expanded:
            Default();
            break;
        }
    }

    IEnumerator TransitionToExpanded()
    {
        state = State.Expanded;

        float startingHeight = rushBackground.dimensions.y;
        float startingPosition = contents.localPosition.y;

        float targetHeight = expandedState.backgroundHeight;
        float targetPosition = expandedState.position;
        
        float time = 0f;
        float duration = 0.5f;

        // annoying iteration on an animation that looks more pleasing
        float apex = duration * 0.9f;

        while (time < duration) {
            // holy fuck the quickest possible, very clunky, but just sufficient way to force an animation to go to a certain time
            float t = time < apex ? time / apex : (2f * apex - time) / apex;

            rushBackground.dimensions = new Vector2(rushBackground.dimensions.x,
                Mathf.Lerp(startingHeight, targetHeight, t));

            contents.localPosition = new Vector3(0, Mathf.Lerp(startingPosition, targetPosition, t), 0);

            time += Time.deltaTime;
            yield return null;
        }

        // Snaps to the exact target, because the loop exits on the first frame past the duration
        // without drawing it.
        rushBackground.dimensions = new Vector2(rushBackground.dimensions.x, targetHeight);
        contents.localPosition = new Vector3(0, targetPosition, 0);

        yield break;
    }

    IEnumerator TransitionToDefault()
    {
        state = State.Default;

        float startingHeight = rushBackground.dimensions.y;
        float startingPosition = contents.localPosition.y;

        float targetHeight = defaultState.backgroundHeight;
        float targetPosition = defaultState.position;
        
        float time = 0f;
        float duration = 0.5f;

        var ease = iTween.GetEasingFunction(needRepairEase);
        while (time < duration) {
            // Clamp01 keeps the easing input within 0–1 even when a long frame pushes time past
            // duration.
            float h = ease(startingHeight, targetHeight, Mathf.Clamp01(time / duration));
            rushBackground.dimensions = new Vector2(rushBackground.dimensions.x, h);

            float yPos = ease(startingPosition, targetPosition, Mathf.Clamp01(time / duration));
            contents.localPosition = new Vector3(0, yPos, 0);

            time += Time.deltaTime;
            yield return null;
        }

        rushBackground.dimensions = new Vector2(rushBackground.dimensions.x, targetHeight);
        contents.localPosition = new Vector3(0, targetPosition, 0);

        yield break;
    }

    /// <summary>
    /// A duration of zero or less skips the loop and snaps straight to the retracted layout.
    /// </summary>
    IEnumerator TransitionToRetracted(float duration)
    {
        state = State.Retracted;

        float startingHeight = rushBackground.dimensions.y;
        float startingPosition = contents.localPosition.y;

        float targetHeight = retractedState.backgroundHeight;
        float targetPosition = retractedState.position;
        
        float time = 0f;

        var ease = iTween.GetEasingFunction(needRepairEase);
        while (time < duration) {
            float h = ease(startingHeight, targetHeight, Mathf.Clamp01(time / duration));
            rushBackground.dimensions = new Vector2(rushBackground.dimensions.x, h);

            float yPos = ease(startingPosition, targetPosition, Mathf.Clamp01(time / duration));
            contents.localPosition = new Vector3(0, yPos, 0);

            time += Time.deltaTime;
            yield return null;
        }

        rushBackground.dimensions = new Vector2(rushBackground.dimensions.x, targetHeight);
        contents.localPosition = new Vector3(0, targetPosition, 0);

        yield break;
    }
    #endregion
}
