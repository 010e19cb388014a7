/*
 * Tracks one player's side of the battle: a list of unit entities, the commander, and a health bar
 * that Update refreshes from the commander every frame when one is set. Owned units leave the list
 * when a removal or destruction message names them. Field positions are numbered by fieldOrder
 * across 4 lanes and 2 rows, so positions 0 to 3 form the first row and 4 to 7 the second. The
 * lane and open-position lookups search that grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerInfoPanel : MonoBehaviour {
    private const int NUM_LANES = 4;
    private const int NUM_ROWS = 2;

    public tk2dTextMesh nameLabel;
    public tk2dTextMesh cardsLeftLabel;
    public ProgressBar healthBar;
    private int health;
    private int maxHealth;
    private List<CombatEntity> units;
    private CommanderEntity commander;

    public int NumUnitsPlayed {
        get;
        set;
    }

    // Use this for initialization
    void Start() {
        units = new List<CombatEntity>();
        NumUnitsPlayed = 0;
        Messenger<CombatEntity>.AddListener("COMBAT_ENTITY_REMOVED", onCombatEntityRemoved);
        Messenger<CombatEntity>.AddListener("COMBAT_ENTITY_DESTROYED", onCombatEntityRemoved);
    }

    private void Destroy() {
        Messenger<CombatEntity>.RemoveListener("COMBAT_ENTITY_REMOVED", onCombatEntityRemoved);
        Messenger<CombatEntity>.RemoveListener("COMBAT_ENTITY_DESTROYED", onCombatEntityRemoved);
    }

    // Update is called once per frame
    void Update() {
        if (commander != null) {
            setHealth(commander.getHealth(), commander.getMaxHealth());
        }
    }

    public void onCombatEntityRemoved(CombatEntity entity) {
        if (ownsEntity(entity)) {
            units.Remove(entity);
        }
    }

    public bool ownsEntity(CombatEntity entity) {
        return units.Contains(entity);
    }

    public void addUnit(CombatEntity entity) {
        units.Add(entity);
    }

    public void onPlayCard() {
    }

    /// <summary>
    /// Returns the unit's fieldOrder, not its list index; -999 means the entity is not in this
    /// panel.
    /// </summary>
    public int getEntityIndex(CombatEntity entity) {
        foreach (CombatEntity ent in units) {
            if (ent == entity) {
                return ent.fieldOrder;
            }
        }
        return -999;
    }

    public CombatEntity getEntityByIndex(int fieldOrder) {
        if (units == null) {
            return null;
        }
        foreach (CombatEntity ent in units) {
            if (ent.fieldOrder == fieldOrder) {
                return ent;
            }
        }
        return null;
    }

    public void setCommander(CommanderEntity entity) {
        commander = entity;
    }

    public CommanderEntity getCommander() {
        return commander;
    }

    /// <summary>
    /// Indexes the list in the order units were added, unlike the fieldOrder lookups; an
    /// out-of-range index gives null.
    /// </summary>
    public CombatEntity getEntity(int index) {
        if (units.Count > index && index >= 0) {
            return units[index];
        }
        return null;
    }

    /// <summary>
    /// Searches the lane's first row, then its second, so index 6 gives lane 2 and checks positions
    /// 2 then 6. With both positions empty, or an index below -1, the commander is returned.
    /// </summary>
    public CombatEntity getEntityByLane(int index) {
        if (index < -1) {
            return commander;
        }
        int lane = index % NUM_LANES;
        for (int i = 0; i < NUM_ROWS; i++) {
            CombatEntity e = getEntityByIndex(lane + i * NUM_LANES);
            if (e != null) {
                return e;
            }
        }
        return commander;
    }

    public int getRandomOpenPosition() {
        int total = NUM_LANES * NUM_ROWS;
        // Starts at a random position and wraps around, so every position is tried once; for
        // example, a start of 6 tests 6, 7, 0, 1 and so on.
        int startIndex = Random.Range(0, total);
        for (int i = 0; i < total; i++) {
            int testIndex = (startIndex + i) % total;
            if (getEntityByIndex(testIndex) == null) {
                return testIndex;
            }
        }

        // No free position: fall back to the first one
        Debug.LogError("WHY IS THE GETRANDOMOPENPOSITION() RETURNING HERE?!");
        return 0;
    }

    public void setDeckCount(int cardsLeft) {
    }

    public void setPlayerName(string name) {
        nameLabel.text = name;
        nameLabel.Commit();
        // Fades the panel in only when a FadeChildren component is present.
        FadeChildren fade = gameObject.GetComponent<FadeChildren>();
        if (fade != null) {
            gameObject.SetActive(true);
            fade.fade(0f, 1f, 1);
        }
    }

    public void setHealth(int health, int maxHealth) {
        // Clamps at zero, so takeDamage beyond the remaining health shows an empty bar.
        if (health < 0) {
            health = 0;
        }
        this.health = health;
        this.maxHealth = maxHealth;
        healthBar.SetValue(health, maxHealth);
    }

    public void takeDamage(int damage) {
        setHealth(health - damage, maxHealth);
    }
}
