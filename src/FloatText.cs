/*
 * Makes a text label with an icon float up and fade out, then turns itself off. DoFloat sets the
 * text and color and starts two iTween tweens of the same length: one fades the alpha from 1 to 0,
 * the other moves the object by (FloatX, FloatY).
 */
using UnityEngine;
using System.Collections;

public class FloatText : MonoBehaviour
{

    public tk2dTextMesh TextSlot;
    public tk2dSprite icon;
    /// <summary>
    /// Duration in seconds for both the fade and the move.
    /// </summary>
    public float FloatSpeed;

    public float FloatX = 5;
    public float FloatY = 100;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void DoFloat(string text, Color color)
    {
        TextSlot.text = text;
        TextSlot.color = color;
        gameObject.SetActive(true);

        DoAnimation();
    }


    private void DoAnimation()
    {
        // Stops running tweens first so a new float replaces an unfinished one instead of stacking
        // on it.
        iTween.Stop(gameObject);

        Hashtable hash = new Hashtable();
        hash.Add("from", 1);
        hash.Add("to", 0);
        hash.Add("time", FloatSpeed);
        // iTween calls AnimationCallback by name each tick with the current value.
        hash.Add("onupdate", "AnimationCallback");
        iTween.ValueTo(gameObject, hash);

        hash = new Hashtable();
        hash.Add("x", FloatX);
        hash.Add("y", FloatY);
        hash.Add("easetype", "linear");
        hash.Add("time", FloatSpeed);
        // Only the move tween has a completion callback, which deactivates the object when the
        // float ends.
        hash.Add("oncomplete", "AnimationComplete");

        iTween.MoveBy(gameObject, hash);
    }

    private void AnimationCallback(float newValue)
    {
        // Only the alpha changes, so the color from DoFloat is kept; the icon is reset to white.
        TextSlot.color = new Color(TextSlot.color.r, TextSlot.color.g, TextSlot.color.b, newValue);
        icon.color = new Color(1, 1, 1, newValue);
    }

    private void AnimationComplete()
    {
        gameObject.SetActive(false);
    }
}
