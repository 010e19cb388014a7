/*
 * Counts a number up from 0 to a target value on a label after an optional delay, playing effect
 * prefabs at the start and at the end. setValue arms the sequence, and Update advances it each
 * frame.
 */
using UnityEngine;

public class RewardLabel : MonoBehaviour
{
    public float duration;
    public float delay;
    public Transform rewardEffect;
    public Transform sparkleEffect;
    public tk2dTextMesh textLabel;
    [SerializeField] private bool prependPlus;

    protected float delayLeft;
    protected float timeLeft;
    protected int targetValue;

    void Start()
    {
    }

    void Update()
    {
        // The reward effect plays only when a positive delay runs out. With a delay of 0 it is
        // skipped, and counting starts at once.
        if(delayLeft > 0f)
        {
            delayLeft -= Time.deltaTime;
            if(delayLeft <= 0f && rewardEffect != null)
            {
                playAnimation(rewardEffect);
            }
        }
        else if(timeLeft > 0f)
        {
            // The label stays hidden for the first half second of counting.
            if(timeLeft < duration - 0.5f)
            {
                textLabel.gameObject.SetActive(true);
            }


            // The count is taken before the time is reduced. With a duration of 2 and a target of
            // 100, after 1 second timeLeft is 1 and the label shows 50.
            int newValue = (int)((duration - timeLeft)/duration * targetValue);
            textLabel.text = newValue.ToString();
            timeLeft -= Time.deltaTime;
            // A target of 0 gives a count of 0 on the first counting frame, so it finishes at once
            // and still plays the sound and sparkle.
            if((timeLeft <= 0f && targetValue > 0)|| newValue == targetValue)
            {
                Managers.Audio.PlaySound("victory_loot");
                if(sparkleEffect != null)
                {
                    playAnimation(sparkleEffect);
                }
                textLabel.text = targetValue.ToString();
                if(prependPlus)
                {
                    textLabel.text = "+" + textLabel.text;
                }
                timeLeft = 0;
            }
        }
    }

    protected Transform playAnimation(Transform anim) {
        // Each call makes a new copy of the prefab, placed at local (0, 0, 1) under the label.
        Transform t = (Transform)Instantiate(anim);
        t.parent = transform;
        t.localPosition = new Vector3(0, 0, 1);
        return t;
    }

    public void setValue(int v) {
        timeLeft = duration;
        delayLeft = delay;
        targetValue = v;
        textLabel.gameObject.SetActive(false);
        
    }
}
