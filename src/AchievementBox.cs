/*
 * Renders one achievement entry in a swipe list. UpdateElement fills the icon, frame, name,
 * progress and a pulse highlight from a ServiceAchievementData. A tap passes that same data to the
 * shared AchievementPopup. Each visual state is set in both branches on every call, so nothing
 * from an earlier call carries over.
 */
using UnityEngine;
using DorvaDex.Data;

public class AchievementBox : SwipeElement {
    public tk2dSprite icon;
    public tk2dTextMesh nameLabel;

    public AchievementPopup achievementPopup;
    public AudioClip tapSound;

    public ProgressBar progressBar;
    public tk2dTextMesh completeLabel;

    public PulseSprite pulse;

    private string achievement_id;
    private int progress;
    private int maxProgress;
    ServiceAchievementData achievementData;

    //-----------------------------------------------------------------
    public override void UpdateElement(int index, DataObject data) {
        _index = index;
        // The as cast gives null for any other DataObject type; the lines below assume a
        // ServiceAchievementData.
        achievementData = data as ServiceAchievementData;

        Managers.Sprite.SwapSprite(icon, TSprite.UI, getIcon());

        var sprite = GetComponent<tk2dSlicedSprite>();
        if (sprite != null) {
            // The frame shows as selected only when the popup's selected id equals this entry's
            // achievement_id.
            if (achievementPopup.getSelectedAchievement() == achievementData.achievement_id) {
                Managers.Sprite.SwapSprite(sprite, TSprite.UI, "selected_Frame");
            }
            else {
                Managers.Sprite.SwapSprite(sprite, TSprite.UI, "reg_frame");
            }
            // Build applies the swapped frame to the sliced sprite.
            sprite.Build();
        }

        nameLabel.text = achievementData.name;

        // Progress at or above the maximum counts as complete. For example, 5 of 5 or 6 of 5 hides
        // the bar and shows the complete label, while 3 of 5 shows the bar.
        if (achievementData.progress >= achievementData.max_progress) {
            progressBar.gameObject.SetActive(false);
            completeLabel.gameObject.SetActive(true);
        }
        else {
            progressBar.gameObject.SetActive(true);
            completeLabel.gameObject.SetActive(false);
            progressBar.SetValue(achievementData.progress, achievementData.max_progress);
        }

        // A positive endTime turns the name yellow and enables the pulse. Zero or negative
        // restores white, and disables and clears the pulse.
        if (achievementData.endTime > 0) {
            nameLabel.color = Color.yellow;
            pulse.enabled = true;
        }
        else {
            nameLabel.color = Color.white;
            pulse.enabled = false;
            pulse.clear();
        }
    }

    /// <summary>
    /// A non-empty icon from the data wins. Otherwise the icon is chosen by type, and any unlisted
    /// type falls back to the player-objective icon.
    /// </summary>
    private string getIcon() {
        if (!string.IsNullOrEmpty(achievementData.icon)) {
            return achievementData.icon;
        }

        switch (achievementData.type) {
            case ServiceAchievementData.BATTLE_TYPE:
                return "icon_pvp_objective";
            case ServiceAchievementData.HELI_UPGRADE_TYPE:
                return "icon_upgrade_objective";
            case ServiceAchievementData.LEVEL_TYPE:
                return "icon_level_objective";
            case ServiceAchievementData.UNIT_UPGRADE_TYPE:
                return "icon_unitupgrade_objective";
            case ServiceAchievementData.MISSION_TYPE:
                return "icon_story_objective";
            default:
                return "icon_player_objective";
        }
    }

    //-----------------------------------------------------------------
    public void OnTappedButton() {
        // The tap sound plays before the popup loads this entry's data.
        Managers.Audio.PlaySound(tapSound);

        achievementPopup.LoadAchievement(achievementData);
    }
}
