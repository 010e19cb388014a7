/*
 * Opens a level-up popup showing the player's level and closes it either on OK or, when timer
 * based, after lifetime seconds. Both paths go through OKButtonTapped, which stops pending
 * coroutines and broadcasts the confirmation.
 */
using UnityEngine;
using System.Collections;

public class LevelUpPopup : Popup {
    public bool isTimerBased;
    public float lifetime = 3.5f;
    public TypeWriterLabel label;

    void OnDisable() {
        StopAllCoroutines();
    }

    public void ShowLevelUp() {
        OpenPopup();
        if (isTimerBased) {
            StartCoroutine(EndAfter(lifetime));
        }
        Managers.Audio.PlaySound("levelup");
        label.SetText("" + Managers.Player.Level);
    }

    IEnumerator EndAfter(float seconds) {
        yield return new WaitForSeconds(seconds);
        OKButtonTapped();
    }

    public void OKButtonTapped() {
        StopAllCoroutines();
        ClosePopup();
        Messenger.Broadcast("COMBAT_LEVEL_UP_CONFIRMED");
    }
}
