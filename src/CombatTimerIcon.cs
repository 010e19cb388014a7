/*
 * Drives a turn-timer icon. setTime shows the icon or bounces it out, writes the remaining count,
 * and swaps the frame sprite to match how much of the maximum is left. setDirection mirrors the
 * background and moves the icon for the attacker or defender side.
 */
using UnityEngine;

public class CombatTimerIcon : MonoBehaviour {
    public tk2dTextMesh timeLabel = null;
    public GameObject bg = null;
    public tk2dSprite timerFrame = null;
    public BounceOut bounceOut = null;

    public void setTime(int time, int maxTime) {
        if (time > 0) {
            gameObject.SetActive(true);
        } else {
            bounceOut.bounceOut();
        }
        timeLabel.text = string.Empty + time;

        // This default frame is kept whenever no case below matches, for example time 4 of 4, time
        // 3 of 3, time 2 of 2, or any time with an unlisted maxTime.
        string frame = "combat_timer_section_4";
        switch (maxTime) {
        case 4:
            switch (time) {
            case 1:
                frame = "combat_timer_section_1";
                break;
            case 2:
                frame = "combat_timer_section_2";
                break;
            case 3:
                frame = "combat_timer_section_3";
                break;
            }
            break;
        case 3:
            switch (time) {
            case 1:
                frame = "combat_timer_1_3";
                break;
            case 2:
                frame = "combat_timer_2_3";
                break;
            }
            break;
        case 2:
            switch (time) {
            case 1:
                frame = "combat_timer_section_2";
                break;
            }
            break;
        }
        Managers.Sprite.SwapSprite(timerFrame, TSprite.UI, frame);
    }

    public void setDirection(bool attacker) {
        if (attacker) {
            if (bg != null) {
                bg.transform.localScale = Vector3.one;
                transform.localPosition = new Vector3(-65, 0, 0);
            }
        } else {
            // The icon only moves when bg exists; without it, neither scale nor position changes.
            if (bg != null) {
                bg.transform.localScale = new Vector3(-1, 1, 1);
                transform.localPosition = new Vector3(100, 0, 0);
            }
        }
    }
}
