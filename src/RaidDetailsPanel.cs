/*
 * Shows one raid in a panel with Overview, Strategy and Loot tabs, a row of boss icons and the
 * details of the selected battle. LoadRaid fills the raid fields, sorts the battle nodes and loads
 * the battle at the remembered index. LoadBattle then fills text, rewards and skill icons for that
 * battle, and CreateBosses lays out one icon per node that has an enemy icon. _battleIndex,
 * _battleNodes, _battle and currentPair are shared by all of these, so LoadRaid must run before
 * any tab or boss handler. Tab taps switch tabs through ActivatePair, and boss icon taps reach
 * OnBossSelected with a node index.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using Tyrant;
using Tyrant.Data;
using UnityEngine;
using Tyrant.Utils;

public class RaidDetailsPanel : MonoBehaviour
{
    /// <summary>
    /// Pairs a tab's content object with its button sprite. The operators compare both members,
    /// which lets currentPair be matched against Overview, Strategy or Loot.
    /// </summary>
    [System.Serializable]
    private struct RaidDetailPair
    {
        public GameObject Tab;
        public tk2dBaseSprite ButtonSprite;

        public static bool operator ==(RaidDetailPair x, RaidDetailPair y)
        {
            return x.Tab == y.Tab && x.ButtonSprite == y.ButtonSprite;
        }

        public static bool operator !=(RaidDetailPair x, RaidDetailPair y)
        {
            return x.Tab != y.Tab || x.ButtonSprite != y.ButtonSprite;
        }
    }
    #region Serialized Fields
    
    /// <summary>
    /// Awake uses both members of each of these pairs, so all three must be assigned in the
    /// inspector.
    /// </summary>
    [SerializeField] private RaidDetailPair Overview = new RaidDetailPair();
    [SerializeField] private RaidDetailPair Strategy = new RaidDetailPair();
    [SerializeField] private RaidDetailPair Loot = new RaidDetailPair();

    [SerializeField] private tk2dTextMesh Descr;
    [SerializeField] private tk2dBaseSprite BaseImage;
    [SerializeField] private tk2dTextMesh ItemReqLabel;
    [SerializeField] private tk2dBaseSprite ItemReqImage;

    [SerializeField] private tk2dTextMesh BossnameStrategy;
    [SerializeField] private tk2dTextMesh BossnameLoot;
    [SerializeField] private tk2dTextMesh Health;
    [SerializeField] private tk2dTextMesh RaidHealth;
    [SerializeField] private tk2dTextMesh HealthPerHour;
    [SerializeField] private tk2dTextMesh Strat;
    [SerializeField] private tk2dBaseSprite[] skills;
    [SerializeField] private tk2dBaseSprite[] trashSkills;
    [SerializeField] private tk2dBaseSprite bossIconTemplate;
    [SerializeField] private tk2dBaseSprite bossIconSelection;
    [SerializeField] private Vector3 bossIconOffset;
    [SerializeField] private SwipeGrid RewardGrid;

    #endregion
    /// <summary>
    /// Icons are indexed by battle node position, not by display slot, so the list can hold hidden
    /// clones for nodes that show no icon.
    /// </summary>
    private List<tk2dBaseSprite> bossIcons = new List<tk2dBaseSprite>();

    /// <summary>
    /// Sprite names swapped onto the tab buttons to mark the selected and unselected tabs.
    /// </summary>
    private string activeSprite = "codex_tab_on";
    private string inactiveSprite = "codex_tab_off";

    /// <summary>
    /// Copy of whichever serialized pair is shown; it is compared with == and != against Overview,
    /// Strategy and Loot.
    /// </summary>
    private RaidDetailPair currentPair;

    private ServiceRaidData _raid;
    private ServiceRaidBattleData _battle;
    /// <summary>
    /// Position in the sorted _battleNodes of the battle being shown. It is kept between LoadRaid
    /// calls and reset only when it falls out of range.
    /// </summary>
    private int _battleIndex;
    private List<int> _battleNodes;

    public int GetRaidID()
    {
        // Returns 0 when no raid has been loaded yet.
        return _raid == null ? 0 : _raid.RaidID;
    }

    public void Awake()
    {
        // The panel starts on the Overview tab, with the other two tabs hidden and their buttons
        // marked inactive.
        Strategy.Tab.SetActive(false);
        Loot.Tab.SetActive(false);

        Strategy.ButtonSprite.SetSprite(inactiveSprite);
        Loot.ButtonSprite.SetSprite(inactiveSprite);

        Overview.Tab.SetActive(true);
        Overview.ButtonSprite.SetSprite(activeSprite);

        currentPair = Overview;

        _battleIndex = 0;
    }

    public void LoadRaid(ServiceRaidData raid)
    {
        _raid = raid;

        Descr.text = _raid.Description;

        // With no BaseImage assigned, the image handling below is skipped entirely.
        if (BaseImage != null)
        {
            BaseImage.gameObject.SetActive(true);

            // Primarily load the PNG image from the bundle
            if (!string.IsNullOrEmpty(_raid.ImageName))
            {
                Managers.Sprite.SwapSprite(BaseImage, TSprite.Global, _raid.ImageName);
            }

            // Next try to load the image from the web
            else if (!string.IsNullOrEmpty(_raid.Thumbnail))
            {
                // Reuses the web loader on the image if one exists; otherwise it adds one.
                var image = BaseImage.GetComponent<WebLoadingSprite>() ?? BaseImage.gameObject.AddComponent<WebLoadingSprite>();
                image.ResetSprite(TSprite.Global, string.Empty, _raid.Thumbnail, true);
            }

            // Disable it entirely if neither of the above methods is valid
            else
            {
                BaseImage.gameObject.SetActive(false);
            }
        }
        
        string ItemImage = null;
        // ItemImage is assigned inside the condition, so the requirement row shows only when an
        // item is required and its image name is not empty. When the row is hidden, the label text
        // is left as it was.
        if (raid.ItemRequirement > 0 && !string.IsNullOrEmpty(ItemImage = Managers.Equipment.getEquipmentImage(raid.ItemRequirement)))
        {
            Managers.Sprite.SwapSprite(ItemReqImage, TSprite.UI, ItemImage);
            ItemReqLabel.text = Managers.Equipment.getEquipmentName(raid.ItemRequirement) + " required";
            ItemReqImage.gameObject.SetActive(true);
        }
        else
        {
            ItemReqImage.gameObject.SetActive(false);
        }
        
        Debug.Log(_raid.RawData);

        // After sorting, raid mobs come first, then other battles, then raid bosses; see
        // SortNodes.
        _battleNodes = _raid.BattleNodes;
        _battleNodes.Sort(SortNodes);
        // A remembered index past the end of a shorter node list falls back to the first node.
        // With no nodes, no battle is loaded and the icons are not redrawn.
        if (_battleIndex >= _battleNodes.Count)
        {
            _battleIndex = 0;
        }

        if (_battleIndex < _battleNodes.Count)
        {
            Debug.Log(Managers.Raid.GetBattleData(_battleNodes[_battleIndex]).RawData);

            LoadBattle(Managers.Raid.GetBattleData(_battleNodes[_battleIndex]));

            // Trash icons, that is raid mobs, are left out while the Loot tab is open.
            CreateBosses(currentPair != Loot);
        }
    }

    /// <summary>
    /// Comparison for List.Sort, where a negative result puts x first. The score gains 1 when x is
    /// a boss or y is a mob, and loses 1 when x is a mob or y is a boss. Example: x boss and y mob
    /// give 2, so y sorts first; x plain and y boss give -1, so x sorts first. Equal scores fall
    /// back to ascending node value.
    /// </summary>
    private int SortNodes(int x, int y)
    {
        var xScore = 0;
        var xBattleData = Managers.Raid.GetBattleData(x);
        var yBattleData = Managers.Raid.GetBattleData(y);
        if (xBattleData.IsRaidBoss)
        {
            xScore++;
        }
        if (xBattleData.IsRaidMob)
        {
            xScore--;
        }
        if (yBattleData.IsRaidBoss)
        {
            xScore--;
        }
        if (yBattleData.IsRaidMob)
        {
            xScore++;
        }
        if (xScore == 0)
        {
            xScore = x.CompareTo(y);
        }
        return xScore;
    }

    /// <summary>
    /// Hides every existing icon, then walks the sorted nodes and shows an icon for each node with
    /// an enemy icon, skipping mobs when allowTrash is false. offset counts only the icons shown,
    /// so they sit side by side in bossIconOffset steps while the list index stays equal to the
    /// node index. Example: nodes [mob, mob, boss] with allowTrash false put the boss icon at
    /// offset 0, in slot 2.
    /// </summary>
    public void CreateBosses(bool allowTrash = true)
    {
        foreach (var boss in bossIcons)
        {
            boss.gameObject.SetActive(false);
        }

        var offset = 0;

        for (int i = 0; i < _battleNodes.Count; i++)
        {
            ServiceRaidBattleData battleData = Managers.Raid.GetBattleData(_battleNodes[i]);

            if (!allowTrash && battleData.IsRaidMob)
            {
                continue;
            }

            string icon = battleData.EnemyIcon;

            if (!string.IsNullOrEmpty(battleData.EnemyIcon))
            {
                // The selection marker sits one unit toward -z from the current battle's icon; if
                // that battle is skipped here, the marker keeps its old position.
                if (battleData.BattleID == _battle.BattleID)
                {
                    bossIconSelection.transform.localPosition = bossIconOffset * offset + Vector3.back;
                }

                // Grows the list up to index i by cloning the template under the template's own
                // parent.
                while (i >= bossIcons.Count)
                {
                    var clone = (Transform)Instantiate(bossIconTemplate.transform);
                    clone.parent = bossIconTemplate.transform.parent;
                    // A clone in a skipped node's place stays hidden and matches no node.
                    clone.gameObject.SetActive(false);
                    if (clone.GetComponent<RaidBossButtons>() != null)
                        clone.GetComponent<RaidBossButtons>().SetCallback(OnBossSelected, -1);
                    bossIcons.Add(clone.GetComponent<tk2dBaseSprite>());
                }

                var raidBossButtons = bossIcons[i].GetComponent<RaidBossButtons>();

                if (raidBossButtons != null)
                {
                    // Binds the icon to node index i, so a tap reports which node was chosen.
                    raidBossButtons.SetCallback(OnBossSelected, i);
                }

                bossIcons[i].gameObject.SetActive(true);
                bossIcons[i].transform.localPosition = bossIconOffset * offset;
                Managers.Sprite.SwapSprite(bossIcons[i], TSprite.UI, icon);

                offset++;
            }
        }
    }

    /// <summary>
    /// Clears the battle-specific fields, empties the reward grid and hides every skill slot. It
    /// also clamps _battleIndex to the last node, which gives -1 when the node list is empty.
    /// </summary>
    public void ClearBattleData()
    {
        _battle = null;

        Strat.text = string.Empty;
        BossnameStrategy.text = string.Empty;
        BossnameLoot.text = string.Empty;
        Health.text = string.Empty;

        RewardGrid.RefreshData(new List<DataObject>());

        for (int i = 0; i < skills.Length; ++i)
        {
            skills[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < trashSkills.Length; ++i)
        {
            trashSkills[i].gameObject.SetActive(false);
        }

        if (_battleIndex >= _battleNodes.Count)
        {
            _battleIndex = _battleNodes.Count - 1;
        }
    }

    /// <summary>
    /// Clears the previous battle first, then fills the name, description, health, rewards, skill
    /// icons and ground-effect icons. It leaves _battleIndex unchanged, so callers set it before
    /// calling.
    /// </summary>
    public void LoadBattle(ServiceRaidBattleData battle)
    {
        ClearBattleData();

        _battle = battle;

        Strat.text = _battle.Description;
        BossnameStrategy.text = _battle.Name;
        BossnameLoot.text = _battle.Name;
        Health.text = _battle.TotalHealth.ToString();

        // The battle link at _battleIndex is read here only to be logged.
        if (_battleIndex < _raid.BattleLinks.Count)
        {
            var link = _raid.BattleLinks[_battleIndex];

            Debug.Log("Link: " + link.RawData);
        }

        // The reward list holds cards first, each with its level, then equipment repeated once per
        // unit, so an item pair with num 3 adds three grid entries.
        List<DataObject> ListItems = new List<DataObject>();

        foreach (var pair in _battle.Rewards)
        {
            ListItems.Add(new ServiceCardData(Managers.Card.GetCardByID(pair.id), pair.level));
        }

        foreach (ServiceRaidBattleData.ItemCountPair pair in _battle.ItemRewards)
        {
            for (int i = 0; i < pair.num; ++i)
            {
                ListItems.Add(Managers.Equipment.getEquipmentByID(pair.id));
            }
        }

        RewardGrid.RefreshData(ListItems);

        // Shows one skill icon per battle skill, up to skills.Length, and surplus slots stay
        // hidden. The tooltip icon name is the skill icon name with " 1" appended.
        for (int i = 0; i < skills.Length; ++i)
        {
            skills[i].gameObject.SetActive(i < _battle.Skills.Count);

            if (i < _battle.Skills.Count)
            {
                SkillType skillTypeData = _battle.Skills[i];

                SetupTooltip(skills[i].gameObject, skillTypeData.Name, skillTypeData.Desc,
                    Managers.Card.getSkillIcon(_battle.Skills[i].SkillTypeID) + " 1");

                Managers.Sprite.SwapSprite(skills[i], TSprite.UI, Managers.Card.getSkillIcon(_battle.Skills[i].SkillTypeID));
            }
        }

        // Ground effects come from each raid link whose destination is this battle. Only effects
        // that have an icon take a slot, and filling stops when trashSkills runs out.
        int trashSkillsCount = 0;

        foreach (ServiceRaidData.BattleLink bl in _raid.BattleLinks)
        {
            if (bl.Dest == _battle.BattleID && trashSkillsCount < trashSkills.Length)
            {
                var effect = Managers.Raid.GetBattleGroundEffect(bl.Effect);
                if (effect != null)
                {
                    var spriteName = effect.Icon;

                    if (!string.IsNullOrEmpty(spriteName))
                    {
                        trashSkills[trashSkillsCount].gameObject.SetActive(true);
                        SetupTooltip(trashSkills[trashSkillsCount].gameObject, effect.Name, effect.Desc, effect.Icon);
                        Managers.Sprite.SwapSprite(trashSkills[trashSkillsCount], TSprite.UI, spriteName);
                        ++trashSkillsCount;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only objects that already carry a TooltipButton get the text; other objects are left
    /// unchanged.
    /// </summary>
    private void SetupTooltip(GameObject go, string name, string message, string icon)
    {
        TooltipButton tt = go.GetComponent<TooltipButton>();

        if (tt != null)
        {
            tt.name = name;
            tt.desc = message;
            tt.iconName = icon;
        }
    }

    /// <summary>
    /// Hides the current tab and moves its button to z -1 with the inactive sprite, then shows the
    /// new tab with its button at z -10. Selecting the pair that is already current does nothing.
    /// </summary>
    private void ActivatePair(RaidDetailPair pair)
    {
        if (currentPair == pair) return;

        currentPair.ButtonSprite.SetSprite(inactiveSprite);
        currentPair.Tab.SetActive(false);
        Vector3 pos = currentPair.ButtonSprite.transform.localPosition;
        pos.z = -1;
        currentPair.ButtonSprite.transform.localPosition = pos;

        pair.ButtonSprite.SetSprite(activeSprite);
        pair.Tab.SetActive(true);
        pos = pair.ButtonSprite.transform.localPosition;
        pos.z = -10;
        pair.ButtonSprite.transform.localPosition = pos;

        currentPair = pair;
    }

    /// <summary>
    /// Handles boss icon taps and the Loot tab. An index equal to the current one, a negative index
    /// or one past the end is ignored. Otherwise the method loads that battle, moves the selection
    /// marker onto the icon bound to the index, and switches from Overview to Strategy if Overview
    /// is open.
    /// </summary>
    private void OnBossSelected(object index)
    {
        var ndx = (int)index;

        if (ndx == _battleIndex || ndx < 0 || ndx >= _battleNodes.Count)
        {
            return;
        }

        _battleIndex = ndx;

        LoadBattle(Managers.Raid.GetBattleData(_battleNodes[ndx]));

        var spriteIndex = bossIcons.FindIndex(bossIcon =>
        {
            var button = bossIcon.GetComponent<RaidBossButtons>();
            return button != null && button.Data == ndx;
        });

        // When no icon is bound to this index, the marker stays where it was.
        if (spriteIndex >= 0)
        {
            bossIconSelection.transform.localPosition = bossIcons[spriteIndex].transform.localPosition + Vector3.back;
        }
        
        if (currentPair == Overview)
        {
            ActivatePair(Strategy);
        }
    }

    public void onOverviewTapped()
    {
        ActivatePair(Overview);
        // The Overview and Strategy tabs both redraw the icon row with mobs included.
        CreateBosses(true);
    }

    public void onStrategyTapped()
    {
        ActivatePair(Strategy);
        CreateBosses(true);
    }

    /// <summary>
    /// The Loot tab shows only non-mob battles. When a mob is selected, the first non-mob node in
    /// sorted order is chosen, and mobs are then dropped from the icon row. If no such node exists,
    /// FindIndex gives -1 and the current battle stays.
    /// </summary>
    public void onLootTapped()
    {
        ActivatePair(Loot);

        var ndx = _battleIndex;
        
        if (_battle.IsRaidMob)
        {
            ndx = _battleNodes.FindIndex(i =>
            {
                var battle = Managers.Raid.GetBattleData(i);
                return battle != null && !battle.IsRaidMob;
            });
        }

        OnBossSelected(ndx);
        CreateBosses(false);
    }

    /// <summary>
    /// Does nothing when the raid needs no item or the equipment lookup returns null.
    /// </summary>
    public void onItemReqTapped()
    {
        if (_raid.ItemRequirement <= 0)
        {
            return;
        }

        var equip = Managers.Equipment.getEquipmentByID(_raid.ItemRequirement);
        
        if (equip != null)
        {
            Managers.ScreenMgr.InfopediaPopup.OpenEquipment(equip, false);
        }
    }

    /// <summary>
    /// Closes the popup, navigates to the map, and then adds the raid ID as the "raid" screen
    /// parameter.
    /// </summary>
    public void onViewTapped() {
        Managers.ScreenMgr.InfopediaPopup.ClosePopup();
        Managers.ScreenMgr.NavigateTo(TScreen.Map, false, string.Empty);
        Managers.ScreenMgr.ScreenParams.Add("raid", _raid.RaidID.ToString());
    }
}
