/*
 * Popup for paying premium currency to finish a timed task. setInfo records the task type and its
 * start and end times, then opens the popup, whose timer calls onUpdateTime every second to redraw
 * the cost and the progress bar. onRushTapped asks for confirmation when WarBonds cover the cost
 * and otherwise broadcasts the shortfall. onConfirmRush runs the rush call for the stored type and
 * closes the popup.
 */
using UnityEngine;
using DorvaDex;
using DorvaDex.Data;
using Tyrant.Data;

public class SpeedUpPopup : Popup
{
    /// <summary>
    /// Task types passed to setInfo; each one selects a label in onRushTapped and a manager call in
    /// onConfirmRush.
    /// </summary>
    public const int SPEED_UP_REPAIR = 1;
    public const int SPEED_UP_RESEARCH = 2;
    public const int SPEED_UP_FUSION = 3;
    public const int SPEED_UP_UNIT_UPGRADE = 4;
    public const int SPEED_UP_SCANNER = 5;

    public tk2dTextMesh descLabel;

    public tk2dTextMesh objectLabel;
    public tk2dTextMesh costLabel;
    public ProgressBar timeBar;

    public tk2dTextMesh hardCurrencyLabel;

    protected int type;
    protected long startTime;
    protected long endTime;
    protected LocalTimer timer;

    void Start()
    {
        if (timer == null)
        {
            timer = gameObject.AddComponent<LocalTimer>();
            timer.Interval = 1.0f;
            timer.NotifyMethod = "onUpdateTime";
        }
    }

    public override void OpenPopup()
    {
        // OpenPopup can run before Unity calls Start, so the timer is created on demand.
        if (timer == null)
        {
            Start();
        }
        base.OpenPopup();
        timer.StartTimer();
    }

    public override void ClosePopup()
    {
        base.ClosePopup();
        timer.StopTimer();
    }

    public void setInfo(int type, string text, string objectName, long startTime, long endTime)
    {
        this.startTime = startTime;
        this.endTime = endTime;
        this.type = type;

        descLabel.text = string.Empty + text;
        objectLabel.text = string.Empty + objectName;

        hardCurrencyLabel.text = string.Empty + Managers.Player.WarBonds;

        this.OpenPopup();
        // Draws the cost and bar at once instead of after the first one-second tick.
        onUpdateTime();
    }

    private int getCost()
    {
        // The cost is looked up from the seconds remaining, so it is recomputed on every tick and
        // again on every rush tap.
        int timeLeft = (int)(this.endTime - AbstractManagers.GameTime.seconds);
        int cost = Managers.Store.getSpeedUpCost(timeLeft);
        return cost;
    }

    public void onRushTapped()
    {
        int cost = this.getCost();
        if (Managers.Player.WarBonds >= cost)
        {
            string typeString = string.Empty;
            switch (type)
            {
            case SPEED_UP_REPAIR:
                typeString = "Repairs";
                break;
            case SPEED_UP_RESEARCH:
                typeString = "Research";
                break;
            case SPEED_UP_FUSION:
                typeString = "Fusion";
                break;
            case SPEED_UP_UNIT_UPGRADE:
                typeString = "Upgrade";
                break;
            case SPEED_UP_SCANNER:
                typeString = "Scanner";
                break;
            }

            Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(this.onConfirmRush);
            Managers.ScreenMgr.ConfirmPopup.openConfirm("Speed Up", "Speed up " + typeString + " for " + cost + " Volt Coins?", "OK", "Cancel");
        }
        else
        {
            // Sends only the missing amount: a cost of 30 with 12 WarBonds broadcasts 18.
            Messenger<int>.Broadcast("PREMIUM_CURRENCY_REQUESTED", cost - Managers.Player.WarBonds);
        }
    }

    public void onConfirmRush()
    {
        // An unknown type runs no rush and just closes the popup.
        switch (type)
        {
            case SPEED_UP_REPAIR:
                Managers.Deck.rushRepairs(Managers.Deck.CurrentDeckID);
                break;
            case SPEED_UP_RESEARCH:
                Managers.Upgrade.rushUpgrade();
                break;
            case SPEED_UP_FUSION:
                Managers.Store.rushForging();
                break;
            case SPEED_UP_UNIT_UPGRADE:
                Managers.Card.rushUpgrading();
                break;
            case SPEED_UP_SCANNER:
                Managers.Player.rushStamina();
                break;
        }
        this.ClosePopup();
    }

    public void onUpdateTime()
    {
        int cost = getCost();
        costLabel.text = string.Empty + cost;

        // Elapsed time over total time: start 100, end 400 and game time 250 give SetValue(150,
        // 300).
        timeBar.SetValue((int)(AbstractManagers.GameTime.seconds - startTime), (int)(endTime - startTime));
        timeBar.SetText(string.Empty + FormatUtils.TimeConcise((int)(endTime - AbstractManagers.GameTime.seconds)) + " left");
    }
}
