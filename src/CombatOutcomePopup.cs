/*
 * Shows the end-of-battle result. ShowVictory or ShowDefeat stores the rewards (and for defeat a
 * message), fills the reward display, opens the popup, spawns the matching effect, plays audio and
 * writes the damage label. The stored fields are read afterwards by DisplayDamage, updateMessage,
 * the league coroutine and onTapMessage, so they are set first. For league battles the coroutine
 * fills the league meter after a delay. Closing destroys the spawned effect, and only the OK
 * button broadcasts COMBAT_OUTCOME_CONFIRMED.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Popup shown at the end of battle
/// </summary>
public class CombatOutcomePopup : Popup
{	
	#region Public variables
	public RewardDisplay Rewards;
	
	public GameObject MessagePanel;
	
	public Transform victoryEffect;
	
	public Transform defeatEffect;
	
	public Transform effectLocation;
	
	public tk2dTextMesh messageLabel;
	
	public tk2dTextMesh buttonLabel;

	public tk2dTextMesh damageLabel;
	#endregion
	
	[SerializeField]
	private LeagueStatusMeter leagueStatusMeter;
	
	[SerializeField]
	private UITimer leagueTimer;
	
	private Transform _effect;

    private ServiceBattleMessage message;

    private ServiceRewardData rewards;
	
	private void Start()
	{ 
		Rewards.init();
		
		// League widgets appear only in league battles; the timer is reset from the end time
		// stored in the player's league data.
		leagueTimer.gameObject.SetActive(Managers.Combat.CurrentCombat.IsLeagueBattle);
		leagueStatusMeter.gameObject.SetActive(Managers.Combat.CurrentCombat.IsLeagueBattle);
		leagueTimer.Reset(Managers.Data.GetJSONData("player_league_data\\end_time").LongValue);
	}
	
	protected override void Awake()
	{
		Rewards.init();
		
		base.Awake();
	}

    public void ShowDefeat(ServiceRewardData rewards, ServiceBattleMessage message)
    {
        this.rewards = rewards;
        this.message = message;

        MessagePanel.gameObject.SetActive(true);
        Rewards.gameObject.SetActive(true);
        
        display(defeatEffect, rewards);
		
        ReviewPopup.Victory = false;
        
        // Runs after MessagePanel was activated above, so a null message hides it again; otherwise
        // it fills the label and the button text.
        updateMessage();
        Managers.Audio.PlaySound("defeat");
        Managers.Audio.PlayDefeatMusic();

		// Reads rewards.Damage; leaves the label empty when rewards is null, as display allows.
		DisplayDamage();
		
		StartCoroutine(ShowPVPLeagueMeter(false));
    }

    public void ShowVictory(ServiceRewardData rewards)
    {
		// #app_review
		Managers.App.TriggerReviewCounter();
        this.rewards = rewards;
	
        Rewards.gameObject.SetActive(true);
        MessagePanel.gameObject.SetActive(false);
        display(victoryEffect, rewards);
		
		ReviewPopup.Victory = true;
        
        Managers.Audio.PlaySound("victory");
        Managers.Audio.PlayVictoryMusic();

		DisplayDamage();
		
		StartCoroutine(ShowPVPLeagueMeter(true));
    }

	private void DisplayDamage()
	{
		if (rewards == null)
		{
			damageLabel.text = string.Empty;
			return;
		}
		
		// Only Hunting with zero damage gets the special text; for example, zero damage in another
		// combat type still shows "Damage Taken: 0".
		if (Managers.Combat.CombatType == TCombatType.Hunting &&
		    rewards.Damage == 0)
		{
			damageLabel.text = "Rivals deal no squad damage";
		}
		else
		{
			damageLabel.text = "Damage Taken: " + rewards.Damage;
		}
	}
	
	private IEnumerator ShowPVPLeagueMeter(bool victory)
	{
		if (!Managers.Combat.CurrentCombat.IsLeagueBattle)
		{
			yield break;
		}
		
		leagueStatusMeter.Init(Managers.Data.GetJSONData("player_league_data\\tier").IntValue);
		
		if (victory)
		{
			// Collapses the meter to zero height. After 2 seconds it grows back to its saved scale
			// while the level bar shrinks to zero height, both over 0.3 seconds, and then the bar
			// is hidden.
			var originalScale = leagueStatusMeter.transform.localScale;
			leagueStatusMeter.transform.localScale = new Vector3(leagueStatusMeter.transform.localScale.x, 0f,
			                                                     leagueStatusMeter.transform.localScale.z);
			
			yield return new WaitForSeconds(2f);
			
			var animationTime = 0.3f;
			iTween.ScaleTo(Rewards.LevelBar.gameObject, 
			               new Vector3(Rewards.LevelBar.transform.localScale.x, 
			            					0f, Rewards.LevelBar.transform.localScale.z), animationTime);
			iTween.ScaleTo(leagueStatusMeter.gameObject, originalScale, animationTime);
			
			yield return new WaitForSeconds(animationTime);
		
			Rewards.LevelBar.gameObject.SetActive(false);
		}
		else
		{
			// Defeat skips the swap animation and only waits one second before setting the points.
			yield return new WaitForSeconds(1f);
		}
		
		// Points are set only when rewards exist; otherwise the meter keeps just the tier given to
		// Init.
		if (rewards != null)
			leagueStatusMeter.Set(rewards.LeaguePoints, Managers.Data.GetJSONData("player_league_data\\league_progress").FloatValue, false);
	}
	
	private void updateMessage()
	{
		if (message == null)
		{
			MessagePanel.gameObject.SetActive(false);
			return;
		}

        messageLabel.text = message.message;
        buttonLabel.text = message.buttonLabel;
	}

    private void display(Transform effect, ServiceRewardData rewards)
    {
        if (rewards != null)
        {
            Rewards.Refresh(rewards.Cards, rewards.Gold, rewards.ArenaRating, rewards.TrophyRating, rewards.SP, rewards.XP, rewards.Items);
        }

        OpenPopup();
        // Each call spawns a new copy of the effect at local z -40 under effectLocation, and only
        // the latest copy is kept in _effect for ClosePopup to destroy.
        _effect = (Transform)Instantiate(effect);
        _effect.parent = effectLocation;
        _effect.localPosition = new Vector3(0, 0, -40);
        _effect.localScale = Vector3.one;
    }

    
    public void OKButtonTapped()
    {
        ClosePopup();

        // Let other popups (like deck editor, and team chooser)
        // know they can now appear again
        Messenger.Broadcast("COMBAT_OUTCOME_CONFIRMED");
    }

	public void EditDeckTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		Managers.ScreenMgr.NavigateTo(TScreen.EditDeck, false, string.Empty);
	}
	
	public override void ClosePopup()
	{
	    // Unity's object truth check skips an effect that was never spawned or is already
	    // destroyed.
	    if (_effect)
	        Destroy(_effect.gameObject);
	
		base.ClosePopup();
	}

    public void onTapMessage() // a TouchScreen is attached to the MessagePanel that passes to this
    {
        Managers.ScreenMgr.NavigateTo(TScreen.Base, false, string.Empty);

        // After the base screen is requested, a parameter chosen by message type is added: 1
        // squadbay, 2 heliupgrade with 2000, 3 fuse, 4 store; any other type adds nothing.
        switch (message.type)
        {
	        case 1:
                Managers.ScreenMgr.ScreenParams.Add("squadbay", "1");
	            break;

	        case 2:
                Managers.ScreenMgr.ScreenParams.Add("heliupgrade", 2000.ToString());
	            break;

	        case 3:
                Managers.ScreenMgr.ScreenParams.Add("fuse", "1");
	            break;

	        case 4:
                Managers.ScreenMgr.ScreenParams.Add("store", "1");
	            break;
        }
    }
}
