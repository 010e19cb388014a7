using System;
using System.Collections.Generic;
using DorvaDex;
using DorvaDex.Data;
using UnityEngine;

/// <summary>
/// Research (base upgrades). The definitions come from "upgrades_data", the player's level of each
/// upgrade from "base_upgrades", and the running research and the generator's bank from the user
/// tasks (Managers.Player.taskData). The stats of the current level of every upgrade add up: the
/// number of squads, the bank's cap and the money it makes per hour.
/// </summary>
[AddComponentMenu("Tyrant/Managers/Upgrade Manager")]
public class UpgradeManager : GameManager
{
    private List<ServiceUpgradeDefinition> _definitions = new List<ServiceUpgradeDefinition>();
    private Dictionary<int, int> _levels = new Dictionary<int, int>();

    public override void Startup()
    {
        Messenger.AddListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
        // The init reply reached the managers before they were ready, so its levels are read here.
        OnInitialDataUpdated();

        _status = TManagerStatus.Started;
    }

    public override void Shutdown()
    {
        Messenger.RemoveListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
        _status = TManagerStatus.Shutdown;
    }

    private void OnInitialDataUpdated()
    {
        updateUpgradeData(Managers.Initialization.LastResponse.Upgrades);
    }

    public void setUpgradeData(List<ServiceUpgradeDefinition> definitions)
    {
        _definitions = definitions;
    }

    /// <summary>
    /// The list holds every upgrade the player has; an upgrade missing from it is at level 0.
    /// </summary>
    public void updateUpgradeData(List<ServiceUpgradeData> upgrades)
    {
        _levels.Clear();
        foreach (ServiceUpgradeData upgrade in upgrades)
        {
            _levels[upgrade.UpgradeID] = upgrade.Level;
        }
    }

    public List<DataObject> getUpgradeDefinitions()
    {
        return new List<DataObject>(_definitions);
    }

    /// <summary>
    /// Null when no definition has the ID.
    /// </summary>
    public ServiceUpgradeDefinition getDefinition(int upgradeID)
    {
        return _definitions.Find(def => def.UpgradeID == upgradeID);
    }

    public int getUpgradeLevel(int upgradeID)
    {
        int level;
        return _levels.TryGetValue(upgradeID, out level) ? level : 0;
    }

    public bool isCompleted(int upgradeID)
    {
        ServiceUpgradeDefinition def = getDefinition(upgradeID);
        return def != null && getUpgradeLevel(upgradeID) >= def.getMaxLevel();
    }

    public bool hasFusions(int categoryID)
    {
        return _definitions.Exists(def => def.Category == categoryID);
    }

    /// <summary>
    /// Upgrades of the category that have a next level whose player level and rating
    /// requirements the player meets.
    /// </summary>
    public int getNumAvailableUpgrades(int categoryID)
    {
        int count = 0;
        foreach (ServiceUpgradeDefinition def in _definitions)
        {
            if (def.Category != categoryID)
            {
                continue;
            }
            ServiceUpgradeLevelDefinition next = def.getLevel(getUpgradeLevel(def.UpgradeID) + 1);
            if (next != null && next.PlayerLevelReq <= Managers.Player.Level && next.RatingReq <= Managers.Player.TrophyRating)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// The upgrade that unlocks the skill, or 0 when no upgrade names it.
    /// </summary>
    public int getUpgradeFromSkill(string skill_id)
    {
        ServiceUpgradeDefinition def = _definitions.Find(d => d.Skill == skill_id);
        return def == null ? 0 : def.UpgradeID;
    }

    /// <summary>
    /// A skill that no upgrade names is always unlocked; otherwise its upgrade must have a level.
    /// </summary>
    public bool isSkillUnlocked(string skillID)
    {
        int upgradeID = getUpgradeFromSkill(skillID);
        return upgradeID == 0 || getUpgradeLevel(upgradeID) > 0;
    }

    public int getNumMaxDecks()
    {
        return sumStat(stats => stats.NumSquads);
    }

    //
    // Running research (user tasks)
    //

    /// <summary>
    /// True from the start of a research until the server clears it, also after its end time.
    /// </summary>
    public bool isUpgrading()
    {
        return getUpgradingID() > 0;
    }

    public int getUpgradingID()
    {
        ServiceUserTaskData task = Managers.Player.taskData;
        return task == null ? 0 : task.BaseUpgradeIndex;
    }

    public long getUpgradeStartTime()
    {
        return Managers.Player.taskData.BaseUpgradeStartTime;
    }

    public long getUpgradeEndTime()
    {
        return Managers.Player.taskData.BaseUpgradeEndTime;
    }

    public void startUpgrade(int upgrade_id)
    {
        StartCoroutine(Service.startUpgrade(upgrade_id, OnUpgradeChanged));
    }

    public void rushUpgrade()
    {
        StartCoroutine(Service.rushUpgrade(OnUpgradeChanged));
    }

    /// <summary>
    /// The reply has already updated the user tasks; the research views reload.
    /// </summary>
    private void OnUpgradeChanged(APIResponse response)
    {
        Messenger.Broadcast("UPGRADES_UPDATED");
    }

    //
    // Generator bank
    //

    /// <summary>
    /// The stored amount plus the money made since the last collection, up to the bank's cap.
    /// </summary>
    public int getCurrentBankAmount()
    {
        ServiceUserTaskData task = Managers.Player.taskData;
        if (task == null)
        {
            return 0;
        }
        long elapsed = Math.Max(0L, AbstractManagers.GameTime.seconds - task.LastCollectTime);
        long amount = task.BankAmount + elapsed * sumStat(stats => stats.MoneyPerHour) / 3600L;
        return (int)Math.Min(amount, (long)sumStat(stats => stats.BankCap));
    }

    /// <summary>
    /// The bank's amount, as far as the player's gold stays within its cap.
    /// </summary>
    public int getAmountToCollect()
    {
        return Math.Min(getCurrentBankAmount(), Math.Max(0, Managers.Player.MaxGold - Managers.Player.Gold));
    }

    public float getBankPercentFull()
    {
        int cap = sumStat(stats => stats.BankCap);
        if (cap <= 0)
        {
            return 0f;
        }
        return (float)getCurrentBankAmount() / cap;
    }

    /// <summary>
    /// Empties the bank of what is collected at once (what stays over the gold cap remains), then
    /// tells the server; its reply brings the new gold and tasks.
    /// </summary>
    public void collectMoney()
    {
        ServiceUserTaskData task = Managers.Player.taskData;
        task.BankAmount = getCurrentBankAmount() - getAmountToCollect();
        task.LastCollectTime = AbstractManagers.GameTime.seconds;
        StartCoroutine(Service.collectMoney(null));
    }

    /// <summary>
    /// Adds one stat over the current level of every upgrade the player has.
    /// </summary>
    private int sumStat(Func<ServiceUpgradeLevelDefinition, int> stat)
    {
        int total = 0;
        foreach (ServiceUpgradeDefinition def in _definitions)
        {
            ServiceUpgradeLevelDefinition current = def.getLevel(getUpgradeLevel(def.UpgradeID));
            if (current != null)
            {
                total += stat(current);
            }
        }
        return total;
    }
}
