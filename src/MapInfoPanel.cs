/*
 * Shows a floating info box for one map battle. PopulateWith fills the labels, icons, skill
 * sprites and raid icons from a BattleButton's battle data, and can also place the box at an
 * offset from that button. Update then rescales the panel with the map zoom, re-aims the
 * projection lines and refreshes the timer or health text every frame. Start has to run before
 * PopulateWith is called with an offset, because it caches the depth and the line renderers used
 * there. Show and Hide animate the first child with iTween scale and move tweens, and isHiding
 * stops a second Hide from overlapping a running one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DorvaDex;
using Tyrant.Data;
using UnityEngine;

public class MapInfoPanel : MonoBehaviour
{
    [SerializeField]
    private Transform infoboxRoot;

    [SerializeField]
    private tk2dSlicedSprite background;
    [SerializeField]
    private tk2dSprite      titleIcon;
    [SerializeField]
    private tk2dTextMesh    titleLabel;
    [SerializeField]
    private tk2dTextMesh    subtitleLabel;
    [SerializeField]
    private tk2dTextMesh    timerValue;
    [SerializeField]
    private Color alternateSubtitleColor;
    [SerializeField]
    private Color originalSubtitleColor;

    [SerializeField]
    private SquadPowerMeter squadPowerMeter;
    [SerializeField]
    private GameObject      moreInfoButton;

    [SerializeField]
    private tk2dSprite[]    skillIcons;

    [SerializeField]
    private GameObject      raidIcons;
    [SerializeField]
    private GameObject      raidLocked;
    [SerializeField]
    private GameObject      dominance;
    [SerializeField] 
    private tk2dTextMesh    dominanceLabel;

    [SerializeField]
    private GameObject[]    hiddenIfLocked;
    [SerializeField]
    private GameObject[]    hiddenIfBossDead;
    [SerializeField] 
    private Animator        flashAnimator;

    [SerializeField]
    private GameObject      accessDeniedEffect;
    [SerializeField]
    private GameObject      destroyedEffect;

    /// <summary>
    /// Set from IsTimed in PopulateWith, and gates the countdown branch in Update.
    /// </summary>
    private bool shouldUpdateTimer;
    /// <summary>
    /// Timer colour captured in Start, so the countdown branch can restore it after the reset-time
    /// branch has turned the text red.
    /// </summary>
    private Color defaultTimerColor;
    private BattleData battleData;
    private long endTime;

    /// <summary>
    /// All LineRenderers under the panel, collected once in Start; each one is drawn from a box
    /// corner to the panel origin.
    /// </summary>
    private LineRenderer[] projectionLines;
    /// <summary>
    /// Inset, in background units, that pulls each line anchor in from the box edge.
    /// </summary>
    private float bgLineOffset = 10.0f;

    /// <summary>
    /// When true, Update rescales the panel every frame to follow the camera zoom.
    /// </summary>
    [SerializeField]
    private bool  autoScale = true;
    [SerializeField]
    private float scaleAdjusment = 1.0f;

    /// <summary>
    /// Local z of infoboxRoot captured in Start; repositioning keeps it, so an offset only moves x
    /// and y.
    /// </summary>
    private float defaultDepth;
    /// <summary>
    /// Last computed box position; the completion callback of Hide's move tween writes it back to
    /// tweenRoot.
    /// </summary>
    private Vector3 targetPosition;

    /// <summary>
    /// Multiplier for offsetDir, e.g. offsetDir (1, -0.5) places the box at local (125, -62.5,
    /// defaultDepth).
    /// </summary>
    private float backgroundOffset = 125f;
    /// <summary>
    /// Raid icon layout used by SpawnRaidIcons: mobs sit in a row at y 0, spaced 40 apart at scale
    /// 0.5; bosses sit in a row at y 50, spaced 50 apart at scale 0.4.
    /// </summary>
    private float mobIconSpacing = 40f;
    private float bossIconSpacing = 50f;
    private float mobIconScale = 0.5f;
    private float bossIconScale = 0.4f;

    [SerializeField]
    private ParticleSystemController selectionReticle;
    private bool isHiding;

    public iTween.EaseType showEaseType = iTween.EaseType.easeInExpo;
    public iTween.EaseType hideEaseType = iTween.EaseType.easeInExpo;
    private void Start() {
        defaultTimerColor = timerValue.color;
        projectionLines = GetComponentsInChildren<LineRenderer>();
        defaultDepth = infoboxRoot.localPosition.z;
    }
    
    /// <summary>
    /// Turns off each optional element that is assigned and skips null references. The skillIcons
    /// array itself must not be null, though its entries may be. PopulateWith turns the elements
    /// back on as needed.
    /// </summary>
    public void MakeBlank() {
        if (titleIcon != null)
        {
            titleIcon.gameObject.SetActive(false);
        }

        if (titleLabel != null)
        {
            titleLabel.gameObject.SetActive(false);
        }

        if (subtitleLabel != null)
        {
            subtitleLabel.gameObject.SetActive(false);
        }

        if (squadPowerMeter != null)
        {
            squadPowerMeter.gameObject.SetActive(false);
        }

        if (dominance != null)
        {
            dominance.gameObject.SetActive(false);
        }

        if (timerValue != null)
        {
            timerValue.gameObject.SetActive(false);
        }

        if (moreInfoButton != null)
        {
            moreInfoButton.gameObject.SetActive(false);
        }

        if (accessDeniedEffect != null)
        {
            accessDeniedEffect.gameObject.SetActive(false);
        }

        if (destroyedEffect != null)
        {
            destroyedEffect.gameObject.SetActive(false);
        }

        for (int i = 0; i < skillIcons.Length; ++i)
        {
            if (skillIcons[i] != null) {
                skillIcons[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// A null button returns at once and leaves the panel as it was. When offsetDir is null, the
    /// panel keeps its current position.
    /// </summary>
    public void PopulateWith(BattleButton button, Vector2? offsetDir = null) {
        if (button == null) {
            return;
        }

        battleData = button.battleData;
        if (offsetDir != null)
        {
            // Moves the panel onto the button, pushes the box out along offsetDir, and then
            // re-anchors the lines to the box's new corners.
            transform.position = button.transform.position;
            infoboxRoot.localPosition = targetPosition = new Vector3(offsetDir.Value.x * backgroundOffset, offsetDir.Value.y * backgroundOffset, defaultDepth);
            SetLinePositions();
        }

        // store scale
        Vector3 currentScale = infoboxRoot.localScale;
        // Holds infoboxRoot at unit scale while children are toggled and created. Raid icons are
        // parented through the transform.parent setter, which keeps world scale, so this stops
        // infoboxRoot's own scale from being compensated into them.
        infoboxRoot.localScale = Vector3.one;

        // show optional children
        for (int i = 0; i < hiddenIfLocked.Length; ++i) {
            hiddenIfLocked[i].SetActive(true);
        }

        for (int i = 0; i < hiddenIfBossDead.Length; ++i) {
            hiddenIfBossDead[i].SetActive(true);
        }

        Location location = Managers.Mission.LocationByID(button.battleData.location_id);
        titleLabel.text = button.battleData.Name;
        titleLabel.gameObject.SetActive(true);
        // Hunting battles show the faction name, and non-raid battles and raid parents show the
        // location name. Raid child battles leave the previous subtitle text in place.
        if (button.battleData.battleType == TCombatType.Hunting) {
            subtitleLabel.text = button.battleData.FactionName;
        } else if (button.battleData.battleType != TCombatType.Raid || button.battleData.IsRaidParent) {
            subtitleLabel.text = location.Name;
        }

        if (titleIcon != null)
        {
            titleIcon.gameObject.SetActive(true);
            titleIcon.scale = button.IconScale;
            Managers.Sprite.SwapSprite(titleIcon, TSprite.UI, button.IconName);
        }

        if (squadPowerMeter != null) {
            // Raid parents hide the meter, but its value is still set.
            squadPowerMeter.gameObject.SetActive(!battleData.IsRaidParent);
            squadPowerMeter.Set(button.battleData.PowerLevel, button.battleData.PowerLevelRating);
        }

        if (dominance != null) {
            // A negative dominance hides the block; the label text is written either way.
            dominance.SetActive(battleData.ServiceData.Dominance >= 0);
            if (dominanceLabel != null) {
                dominanceLabel.text = battleData.ServiceData.Dominance.ToString();
            }
        }

        shouldUpdateTimer = button.battleData.IsTimed;
        timerValue.gameObject.SetActive(shouldUpdateTimer);
        endTime = button.battleData.EndTime;

        if (moreInfoButton != null) {
            // The more-info button shows only when the battle has a description.
            moreInfoButton.SetActive(!string.IsNullOrEmpty(button.battleData.desc));
        }

        if (raidIcons != null) {
            raidIcons.SetActive(battleData.IsRaidParent);
        }

        if (raidLocked != null) {
            // The lock banner shows only for a locked battle while the player is in a guild. In
            // that case raidIcons must be assigned, ServiceData must be a ServiceRaidData, and the
            // banner needs children named "Icon" and "Text".
            raidLocked.SetActive(battleData.IsLocked && Managers.Guild.IsInGuild);

            if (raidLocked.gameObject.activeSelf) {
                raidIcons.SetActive(false);

                ServiceEquipmentData requiredItem = Managers.Equipment.getEquipmentByID((battleData.ServiceData as ServiceRaidData).ItemRequirement);
                if (requiredItem != null) {
                    Managers.Sprite.SwapSprite(raidLocked.transform.Find("Icon").GetComponent<tk2dSprite>(), TSprite.UI, requiredItem.Image);
                    raidLocked.transform.Find("Text").GetComponent<tk2dTextMesh>().text = requiredItem.Name + " required";
                }
            }
        }

        ReadOnlyCollection<SkillType> skills = button.battleData.ServiceData.Skills;

        // Fills exactly three slots, so skillIcons needs at least three entries. With two skills,
        // slots 0 and 1 show and slot 2 is hidden. A sprite missing from the UI collection falls
        // back to the Card collection.
        for (int i = 0; i < 3; ++i) {
            skillIcons[i].gameObject.SetActive(i < skills.Count);
            if (skillIcons[i].gameObject.activeSelf) {
                if (Managers.Sprite.Lookup(TSprite.UI, skills[i].IconLarge) != null) {
                    Managers.Sprite.SwapSprite(skillIcons[i], TSprite.UI, skills[i].IconLarge);
                }
                else {
                    Managers.Sprite.SwapSprite(skillIcons[i], TSprite.Card, skills[i].IconLarge);
                }
            }
        }

        // selectively hide based on state
        for (int i = 0; i < hiddenIfLocked.Length; ++i) {
            // IsLocked does not change inside the loop, so either every entry is hidden or none
            // is.
            if (button.battleData.IsLocked) {
                hiddenIfLocked[i].SetActive(false);
            }
        }

        if (accessDeniedEffect != null) {
            accessDeniedEffect.SetActive(button.battleData.IsLocked);
        }

        // A dead raid mob does not count as a dead boss, so its elements stay visible and Update
        // shows its repair time.
        bool isBossDead = button.battleData.IsDead && !button.battleData.IsRaidMob;
        for (int i = 0; i < hiddenIfBossDead.Length; ++i) {
            if (isBossDead) {
                hiddenIfBossDead[i].SetActive(false);
            }
        }

        if (destroyedEffect != null) {
            // The destroyed effect shows only when unlocked; a locked battle shows the
            // access-denied effect instead.
            destroyedEffect.SetActive(isBossDead && !button.battleData.IsLocked);
        }

        if (flashAnimator != null) {
            flashAnimator.Play("Flash");
        }

        if (battleData.IsRaidParent) {
            SpawnRaidIcons();
        }

        // restore scale
        infoboxRoot.localScale = currentScale;
    }

    /// <summary>
    /// Rebuilds the raid icon rows: it destroys the existing sprites (nested dead overlays
    /// included), then adds one icon per battle in the raid. The nth mob goes to x = 40·n at y 0
    /// (the third mob sits at x 80), and the nth boss goes to x = 50·n at y 50. A dead battle gets
    /// an overlay parented to its icon. A battle that is neither mob nor boss keeps its default
    /// local position and scale.
    /// </summary>
    private void SpawnRaidIcons() {
        foreach (tk2dSprite sprite in raidIcons.GetComponentsInChildren<tk2dSprite>()) {
            Destroy(sprite.gameObject);
        }

        IEnumerator<ServiceRaidBattleData> allBattles = Managers.Raid.BattlesInRaid(battleData.raid_id);
        int mobCount = 0;
        int bossCount = 0;
        while (allBattles.MoveNext()) {
            ServiceRaidBattleData raidBattle = allBattles.Current;
            tk2dSprite icon = CreateSpriteObject("Icon_" + raidBattle.EnemyIcon, raidBattle.EffectiveIconName, raidIcons.layer, raidIcons.transform);

            if (raidBattle.IsRaidMob) {
                if (raidBattle.IsDead) {
                    tk2dSprite deadIcon = CreateSpriteObject("Dead_" + raidBattle.EnemyIcon, "dead_bge_overlay", raidIcons.layer, icon.transform);
                    deadIcon.scale = Vector3.one * mobIconScale;
                }

                icon.transform.localPosition = new Vector3(mobIconSpacing * mobCount, 0, 0);
                icon.scale                   = Vector3.one * mobIconScale;

                ++mobCount;
            }

            if (raidBattle.IsRaidBoss) {
                if (raidBattle.IsDead) {
                    tk2dSprite deadIcon = CreateSpriteObject("Dead_" + raidBattle.EnemyIcon, "dead_boss_overlay", raidIcons.layer, icon.transform);
                    deadIcon.scale = Vector3.one * bossIconScale;
                }

                icon.transform.localPosition = new Vector3(bossIconSpacing * bossCount, 50, 0);
                icon.scale                   = Vector3.one * bossIconScale;

                ++bossCount;
            }
        }
    }

    /// <summary>
    /// Creates a named GameObject holding a tk2dSprite from the UI collection, on the given layer.
    /// Parenting goes through transform.parent, which keeps the world transform, so callers set
    /// local position and scale afterwards.
    /// </summary>
    private tk2dSprite CreateSpriteObject(string name, string iconName, int layer, Transform parent) {
        var gameObject = new GameObject(name);
        tk2dSprite sprite = gameObject.AddComponent<tk2dSprite>();
        Managers.Sprite.SwapSprite(sprite, TSprite.UI, iconName);
        gameObject.layer = layer;
        gameObject.transform.parent = parent;

        return sprite;
    }

    /// <summary>
    /// Moves each line's transform to the background corner in the quadrant it already sits in,
    /// then draws the line from there to the panel origin. With dimensions (300, 200) and a line at
    /// (-5, 3), it moves to (-140, 90, 0). Mathf.Sign(0) is 1, so a line on an axis goes to the
    /// positive side.
    /// </summary>
    private void SetLinePositions()
    {
        foreach (LineRenderer line in projectionLines)
        {
            Vector3 pos = line.transform.localPosition;
            line.transform.localPosition = new Vector3(Mathf.Sign(pos.x) * (background.dimensions.x * 0.5f - bgLineOffset),
                                        Mathf.Sign(pos.y) * (background.dimensions.y * 0.5f - bgLineOffset),
                                        0);
            
            line.SetPosition(0, line.transform.position);
            line.SetPosition(1, this.transform.position);
            // Fades the lines out as the raid map transition advances, e.g. a progress of 0.25
            // gives an alpha of 0.75.
            Color c = new Color(1,1,1, 1 - RaidMapTransition.transitionProgress);
            line.SetColors(c,c);
            // Lines are drawn only while the animated child is not fully collapsed.
            line.enabled = tweenRoot.transform.localScale != Vector3.zero;
        }
    }

    private void Update() {
        if (autoScale) {
            // The panel follows the zoom, e.g. a zoom ratio of 2 with an adjustment of 0.5 gives a
            // scale of 1.
            transform.localScale = Vector3.one * MapCameraController.ZoomRatio * scaleAdjusment;

            SetLinePositions();
        }

        if (shouldUpdateTimer) {
            // Counts down to EndTime in the default colour, then down to ResetTime in red. Once
            // both have passed, the text stops updating and keeps its last value.
            long battleOverTime = battleData.EndTime - AbstractManagers.GameTime.seconds;
            long battleResetTime = battleData.ResetTime - AbstractManagers.GameTime.seconds;
            if (battleOverTime >= 0)
            {
                timerValue.text = FormatUtils.TimeDigital(battleOverTime);
                timerValue.color = defaultTimerColor;
            }
            else if (battleResetTime >= 0)
            {
                timerValue.text = FormatUtils.TimeDigital(battleResetTime);
                timerValue.color = UnityEngine.Color.red;
            }
        }

        // Runs after the timer block, so for unlocked battles it overrides that text. A dead raid
        // mob shows its repair countdown, and a live battle with health shows "current / total".
        // Both branches recolour the subtitle, and PopulateWith never resets that colour.
        if (battleData != null && !battleData.IsLocked) {
            if (battleData.IsDead) {
                if (battleData.IsRaidMob) {
                    timerValue.gameObject.SetActive(true);
                    subtitleLabel.text = "Repair Time";
                    timerValue.text = FormatUtils.TimeDigital(battleData.RespawnTime - AbstractManagers.GameTime.seconds);
                    timerValue.color = alternateSubtitleColor;
                    subtitleLabel.color = alternateSubtitleColor;
                }
            }
            else if (battleData.HasHealth) {
                timerValue.gameObject.SetActive(true);
                subtitleLabel.text = "Health";
                timerValue.text = battleData.CurrentHealth + " / " + battleData.TotalHealth;
                timerValue.color = originalSubtitleColor;
                subtitleLabel.color = originalSubtitleColor;
            }
        }
    }

    /// <summary>
    /// First child of the panel, which must exist. Show and Hide animate it, and SetLinePositions
    /// checks its scale.
    /// </summary>
    private Transform tweenRoot
    {
        get
        {
            return transform.GetChild(0);
        }
    }

    public void Show(float duration)
    {
        // The object has to be active before StartCoroutine can run on it.
        gameObject.SetActive(true);
        StartCoroutine(Coroutine_Show(duration));
    }
    
    IEnumerator Coroutine_Show(float duration)
    {
        // Waits until no iTween is left on the child (such as a Hide still in progress), because
        // iTween removes its component when it finishes.
        while (tweenRoot.GetComponent<iTween>() != null)
            yield return null;

        // Sets full scale so that ScaleFrom grows the box from zero up to one. MoveFrom slides it
        // from the panel origin out to its current local position, with the same ease and
        // duration.
        tweenRoot.localScale = Vector3.one;

        Hashtable scaleHash = new Hashtable();
        scaleHash.Add("easetype", showEaseType);
        scaleHash.Add("scale", Vector3.zero);
        scaleHash.Add("time", duration);
        iTween.ScaleFrom(tweenRoot.gameObject, scaleHash);

        scaleHash.Clear();
        scaleHash.Add("easetype", showEaseType);
        scaleHash.Add("position", Vector3.zero);
        scaleHash.Add("isLocal", true);
        scaleHash.Add("time", duration);
        iTween.MoveFrom(tweenRoot.gameObject, scaleHash);
    }

    /// <summary>
    /// Ignored while a previous Hide is still running. onComplete is attached only to the scale
    /// tween. The move tween's callback returns the collapsed child to targetPosition and clears
    /// isHiding, so the next Show slides out from the right place.
    /// </summary>
    public void Hide(float duration, Action onComplete = null)
    {
        if(isHiding)
            return;

        isHiding = true;
        Hashtable scaleHash = new Hashtable();
        scaleHash.Add("easetype", hideEaseType);
        scaleHash.Add("scale", Vector3.zero);
        scaleHash.Add("time", duration);
        if(onComplete != null)
            scaleHash.Add("oncomplete", onComplete);

        iTween.ScaleTo(tweenRoot.gameObject, scaleHash);

        scaleHash = new Hashtable();
        scaleHash.Add("easetype", hideEaseType);
        scaleHash.Add("position", Vector3.zero);
        scaleHash.Add("isLocal", true);
        scaleHash.Add("time", duration);
        scaleHash.Add("oncomplete",(Action)delegate(){ tweenRoot.localPosition = targetPosition; isHiding = false;});

        iTween.MoveTo(tweenRoot.gameObject, scaleHash);
    }
}
