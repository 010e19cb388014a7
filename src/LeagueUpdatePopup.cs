/*
 * Popup shown when the league tier changes. Music is ducked while it is enabled. Start shows the
 * server message, compares the previous and current tier read from JSON data, sets one Animator
 * bool (Down, Up or Same) and fills four emblems with league images at offsets from the player's
 * tier, then shows the league token reward.
 */
using DorvaDex;
using DorvaDex.Data;
using UnityEngine;

public class LeagueUpdatePopup : MonoBehaviour
{
    [SerializeField] private tk2dTextMesh messageLabel;
    [SerializeField] private GameObject oldEmblem;
    [SerializeField] private GameObject newEmblem;
    [SerializeField] private GameObject demotionEmblem;
    [SerializeField] private GameObject promotionEmblem;
    [SerializeField] private RewardLabel reward;

    private void OnEnable()
    {
        Managers.Audio.DuckMusic(true, 0.3f);
    }

    private void OnDisable()
    {
        Managers.Audio.DuckMusic(false, 0.3f);
    }

    private void Start()
    {
        messageLabel.text = Managers.League.PlayerLeagueData.serverMessage;

        int previousTier = AbstractManagers.Data.GetJSONData ("player_league_data\\previous_tier").IntValue;
        int currentTier = AbstractManagers.Data.GetJSONData ("player_league_data\\tier").IntValue;

        // A higher tier number than before sets "Down", a lower one sets "Up".
        if(currentTier > previousTier)
        {
            GetComponent<Animator>().SetBool("Down", true);
            // Offsets are added to PlayerLeagueData.tier, e.g. tier 5 with offset -1 shows league
            // 4.
            SetLeagueEmblem(oldEmblem, -1, string.Empty);
            SetLeagueEmblem(newEmblem, 0, string.Empty);
            SetLeagueEmblem(demotionEmblem, 0, "_mini");
            SetLeagueEmblem(promotionEmblem, -2, "_mini");
        }
        else if(currentTier < previousTier)
        {
            GetComponent<Animator>().SetBool("Up", true);
            SetLeagueEmblem(oldEmblem, 1, string.Empty);
            SetLeagueEmblem(newEmblem, 0, string.Empty);
            SetLeagueEmblem(demotionEmblem, 2, "_mini");
            SetLeagueEmblem(promotionEmblem, 0, "_mini");
        }
        else
        {
            GetComponent<Animator>().SetBool("Same", true);
            SetLeagueEmblem(oldEmblem, 0, string.Empty);
            SetLeagueEmblem(newEmblem, 0, string.Empty);
            SetLeagueEmblem(demotionEmblem, 1, "_mini");
            SetLeagueEmblem(promotionEmblem, -1, "_mini");
        }
        reward.setValue(AbstractManagers.Data.GetJSONData("league_data\\<player_league_data\\tier>\\reward\\league_tokens").IntValue);
    }
    
    private void SetLeagueEmblem(GameObject gameObject, int offset, string suffix)
    {
        tk2dSprite sprite = gameObject.GetComponent<tk2dSprite>();
        // An offset that reaches a tier with no data leaves that sprite unchanged.
        ServiceLeagueData data = Managers.League[Managers.League.PlayerLeagueData.tier + offset];
        if (data != null)
        {
            string spriteToSwap = Managers.League[Managers.League.PlayerLeagueData.tier + offset].image;
            // The suffix goes before the extension, e.g. "x.png" with "_mini" becomes
            // "x_mini.png".
            Managers.Sprite.SwapSprite(sprite, TSprite.UI, spriteToSwap.Replace(".png", suffix + ".png"));
        }
    }
}
