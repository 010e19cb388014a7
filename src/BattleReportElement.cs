/*
 * Grid row for a battle report that also lets the player attack that opponent. UpdateElement
 * copies the opponent id and report time into fields, sets the win or loss icon and the elapsed
 * time, and hides the gold and scrap counters when they are zero. OnBattleButton checks stamina
 * and protection; confirmBattle then hands the id and timestamp to the combat manager and opens
 * the battle screen. confirmBattle reads the fields that UpdateElement set, so it needs a prior
 * update.
 */
using DorvaDex;
using DorvaDex.Data;
using UnityEngine;

using Tyrant.Utils;

public class BattleReportElement : GridElement
{
    public tk2dSprite Victory;
    public string VictoryIcon = "icon_victory";
    public string LossIcon = "icon_loss";
    public tk2dTextMesh PlayerName;
    public tk2dTextMesh ElapsedTime;
    public tk2dSprite GoldIcon;
    public tk2dTextMesh Gold;
    public tk2dSprite ScrapsIcon;
    public tk2dTextMesh Scraps;
    public tk2dSprite Item;
    public tk2dButton Revenge;
    /// <summary>
    /// user_id and timestamp are kept so the battle button can target this opponent after the row
    /// is drawn.
    /// </summary>
    public string user_id;
    public string timestamp;
    public AudioClip buttonTappedSound;

    public override void UpdateElement(int index, DataObject data)
    {
        base.UpdateElement (index, data);
        
        ServiceReportData report = data as ServiceReportData;
        user_id = report.user_id;
        timestamp = report.time;

        if (report.victory)
        {
            Managers.Sprite.SwapSprite(Victory, TSprite.UI, "icon_victory.png");
        }
        else
        {
            Managers.Sprite.SwapSprite(Victory, TSprite.UI, "icon_loss.png");
        }

        PlayerName.text = report.name;
        // The timestamp is parsed with ToInt, e.g. game time 5000 and timestamp "4400" give 600
        // seconds, followed by " ago".
        ElapsedTime.text = FormatUtils.TimeConcise(AbstractManagers.GameTime.seconds - timestamp.ToInt(), 2) + " ago";

        if (report.gold != 0)
        {
            GoldIcon.gameObject.SetActive(true);
            Gold.gameObject.SetActive(true);
            // Gains get an explicit plus sign, and losses keep their own minus, e.g. 25 shows
            // "+25" and -10 shows "-10".
            Gold.text = (report.gold > 0 ? "+" : string.Empty) + report.gold.ToString();
        }
        else
        {
            GoldIcon.gameObject.SetActive(false);
            Gold.gameObject.SetActive(false);
        }

        if (report.sp != 0)
        {
            ScrapsIcon.gameObject.SetActive(true);
            Scraps.gameObject.SetActive(true);
            Scraps.text = report.sp.ToString();
        }
        else
        {
            ScrapsIcon.gameObject.SetActive(false);
            Scraps.gameObject.SetActive(false);
        }

        // The revenge button is visible only when the report's revenge flag is set.
        Revenge.gameObject.SetActive(report.revenge);
    }

    public void OnBattleButton()
    {
        // The sound plays on every tap, even when the checks below refuse the attack.
        Managers.Audio.PlaySound(buttonTappedSound);

        // At least one stamina is needed; refused taps return without any message.
        if (Managers.Player.Stamina < 1)
        {
            return;
        }

        if(Managers.Player.isProtected())
        {
            return;
        }

        confirmBattle();
    }

    public void confirmBattle()
    {
        // All three combat values are set before NavigateTo, so they are in place when the battle
        // screen opens.
        Managers.Combat.CombatType = TCombatType.Hunting;
        Managers.Combat.targetID = user_id;
        Managers.Combat.timestamp = timestamp;
        Managers.ScreenMgr.NavigateTo(TScreen.Battle);
    }

	private void OnDestroy () {
        Debug.Log("One Sec");
    }
}
