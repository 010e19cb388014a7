/*
 * Base class for map input handlers. Concrete classes supply the selection reticle and the input
 * callbacks, and the base class tracks the selected battle button. It moves the reticle onto that
 * button, stores the button's selection ID in PlayerPrefs under a key for the concrete type, and
 * sets the navigation bar's main button and popout according to the battle's type. Assigning a
 * non-null button triggers UpdateMainButton; assigning null only clears the field.
 */
using System.Collections;
using Tyrant.Data;
using UnityEngine;

public abstract class MapInputInterface : MonoBehaviour
{
    [SerializeField]
    protected NavigationBar navigationBar;

    protected BattleButton _selectedButton;
    /// <summary>
    /// When set, the next UpdateMainButton call with a selection applies only the guild-war icon
    /// and clears this flag.
    /// </summary>
    protected bool HACK_IgnoreNextUpdateMainButton;

    public abstract ParticleSystemController SelectionReticle { get; }
    protected abstract float SelectionReticleScale { get; }
    public abstract void OnConfirm();
    public abstract void OnExit();
    public abstract void OnDoAction();
    public abstract void OnTapLeft();
    public abstract void OnTapRight();
    public abstract void OnSelectBattle(BattleButton selected);
    public abstract void OnRequestMoreInfo();

    public BattleButton selectedButton
    {
        get {
            return _selectedButton;
        }

        // A non-null value needs a non-null SelectionReticle. The reticle is activated and its
        // particles played only when it is inactive, so reselecting does not restart the effect.
        protected set {
            _selectedButton = value;
            if (_selectedButton != null) {
                PreviouslySelectedBattleID = _selectedButton.battleData.ServiceData.SelectionID;

                if (!SelectionReticle.gameObject.activeInHierarchy) {
                    SelectionReticle.gameObject.SetActive(true);
                    SelectionReticle.PlayAll();
                }
                SelectionReticle.transform.position = _selectedButton.transform.position;
                SelectionReticle.transform.localScale = Vector3.one * SelectionReticleScale;

                UpdateMainButton();
            }
        }
    }

    /// <summary>
    /// Starts the screen transition and the sweep sound; the coroutine ends after a half-second
    /// wait.
    /// </summary>
    protected void BeginBattle() {
        StartCoroutine(Coroutine_PrepareBattle());
    }


    private IEnumerator Coroutine_PrepareBattle() {
        Managers.ScreenMgr.startTransition();
        Managers.Audio.PlaySound("logo_sweep");
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Writes the same key that PreviouslySelectedBattleID uses for a concrete class whose type
    /// name is MapController.
    /// </summary>
    public static void OverridePreviouslySelectedBattleID(string value) {
        PlayerPrefs.SetString("PreviouslySelectedBattleID.MapController", value);
    }

    public string PreviouslySelectedBattleID
    {
        get
        {
            // The key is built from the runtime type name, so each subclass remembers its own
            // selection.
            return PlayerPrefs.GetString("PreviouslySelectedBattleID." + GetType().Name);
        }

        set
        {
            PlayerPrefs.SetString("PreviouslySelectedBattleID." + GetType().Name, value);
        }
    }

    /// <summary>
    /// The guild-war icon is applied first, so it holds even with no selection. Later calls
    /// overwrite it and the last one wins. For example, an unlocked Campaign battle that needs
    /// repairs gets icon 0, an expanded popout and the text "Launch", and then the final check
    /// changes the icon to 1.
    /// </summary>
    protected void UpdateMainButton() {
        string mainButtonText = "Launch";
        if (Managers.GuildWar.IsWarActive && Managers.GuildWar.CurrentMatch.IsInProgress) {
            navigationBar.SetMainButtonIcon(2);
        } else {
            navigationBar.SetMainButtonIcon(0);
        }

        if(selectedButton == null) {
            return;
        }

        if (HACK_IgnoreNextUpdateMainButton) {
            HACK_IgnoreNextUpdateMainButton = false;
            return;
        }

        if (selectedButton.battleData.IsLocked) {
            navigationBar.SetMainButtonIcon(2);
        }
        else {
            navigationBar.SetMainButtonIcon(0);
        }

        // For Campaign and raid battles, the popout expands when the deck needs repairs.
        if(selectedButton.battleData.battleType == TCombatType.Campaign || selectedButton.battleData.IsRaidBattle) {
            navigationBar.DungeonAttacks.Hide();

            if (Managers.Deck.needsRepairs()) {
                navigationBar.NavBarPopout.Expand();
            }
            else {
                navigationBar.NavBarPopout.Default();
            }
        }
        else if (selectedButton.battleData.battleType == TCombatType.Hunting || selectedButton.battleData.IsRaidParent) {
            navigationBar.DungeonAttacks.Hide();
            navigationBar.NavBarPopout.Retract();
        }
        else if(selectedButton.battleData.battleType == TCombatType.EventBattle) {
            // Event battles require ServiceData to be a ServiceEventBattleData. Finished tracking
            // switches the text to "View"; otherwise the attack count is refreshed and the popout
            // expands once no attempts are left.
            ServiceEventBattleData eventData = (ServiceEventBattleData)selectedButton.battleData.ServiceData;
            if(eventData.IsTrackingComplete()) {
                mainButtonText = "View";
                navigationBar.NavBarPopout.Retract();
            }
            else {
                navigationBar.DungeonAttacks.Refresh();

                if(navigationBar.DungeonAttacks.getNumAttempts() > 0) {
                    navigationBar.NavBarPopout.Default();
                }
                else {
                    navigationBar.NavBarPopout.Expand();
                }
            }
        }
        else if (selectedButton.battleData.battleType == TCombatType.GuildWar) {
            navigationBar.DungeonAttacks.Hide();

            // A battle that is dead and has also reached the defeat limit ends with icon 1,
            // because the later assignment wins.
            if (selectedButton.battleData.IsDead) {
                navigationBar.SetMainButtonIcon(2);
            }

            if (Managers.GuildWar.CurrentMatch.MyDefeats < Managers.GuildWar.CurrentEvent.MaxDefeats) {
                navigationBar.NavBarPopout.Default();
            }
            else {
                navigationBar.SetMainButtonIcon(1);
                navigationBar.NavBarPopout.Expand();
            }
        }

        if (selectedButton.battleData.IsRaidParent) {
            mainButtonText = "Scout";
        }

        navigationBar.SetMainButtonText(mainButtonText);

        // Runs last, so a Raid or Campaign battle that needs repairs always ends with icon 1.
        if (Managers.Deck.needsRepairs()) {
            if(selectedButton.battleData.battleType == TCombatType.Raid || selectedButton.battleData.battleType == TCombatType.Campaign) {
                navigationBar.SetMainButtonIcon(1);
            }
        }
    }

    /// <summary>
    /// Subclasses may extend this; the input controller overrides it to forward the call to its
    /// active receiver.
    /// </summary>
    public virtual void OnSquadRepairComplete() {
        UpdateMainButton();
    }
}
