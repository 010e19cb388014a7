/*
 * Holds one turn of the combat log, read from a JSON object whose key is the turn number. Map
 * fills the begin, draw, play, upkeep, action and end lists, plus the cards removed from each
 * side. The Has properties report which lists are non-empty. Equals compares only the action list,
 * through ListEquals, and logs the mismatch when turns differ.
 */
using System;
using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;
using Tyrant.Utils;

public class ServiceCombatTurnData : ServiceData
{
    /// <summary>
    /// Every list starts empty, so the Has properties and the removal lists are usable even when
    /// Map assigns nothing to them.
    /// </summary>
    public ServiceCombatTurnData() 
    {
        BeginData = new List<ServiceCombatStatusData>();
        Draws = new List<ServiceCombatDrawData>();
        Plays = new List<ServiceCombatPlayData>();
        Actions = new List<ServiceCombatActionData>();
        Upkeep = new List<ServiceCombatUpkeepData>();
        EndData = new List<ServiceCombatStatusData>();
        AttackRemovals = new List<int>();
        DefendRemovals = new List<int>();
    }
    /// <summary>
    /// Chains to the parameterless constructor first, so AttackRemovals and DefendRemovals stay
    /// empty when the JSON has no removal object.
    /// </summary>
    public ServiceCombatTurnData(JSONObject json) : this() { this.Map(json); }

    public int Turn { get; set; }
    public List<ServiceCombatStatusData> BeginData { get; set; }
    public List<ServiceCombatDrawData> Draws { get; set; }
    public List<ServiceCombatPlayData> Plays { get; set; }
    public List<ServiceCombatActionData> Actions { get; set; }
    public List<ServiceCombatUpkeepData> Upkeep { get; set; }
    public List<ServiceCombatStatusData> EndData { get; set; }
    public List<int> AttackRemovals { get; set; }
    public List<int> DefendRemovals { get; set; }

    public bool HasBeginData { get { return BeginData.Count > 0; } }
    public bool HasDraws{get { return Draws.Count > 0; }}
    public bool HasPlays{get { return Plays.Count > 0; }}
    public bool HasActions{get { return Actions.Count > 0; }}
    public bool HasUpkeep { get { return Upkeep.Count > 0; } }
    public bool HasEndData { get { return EndData.Count > 0; } }

    public override void Map(JSONObject json)
    {
        base.Map(json);

        Turn = json.Key.ToInt();
        BeginData = json.ToJSONList<ServiceCombatStatusData>("begin");
        Draws = json.ToJSONList<ServiceCombatDrawData>("draws");
        Plays = json.ToJSONList<ServiceCombatPlayData>("plays");
        Upkeep = json.ToJSONList<ServiceCombatUpkeepData>("upkeep");
        Actions = json.ToJSONList<ServiceCombatActionData>("actions");
        EndData = json.ToJSONList<ServiceCombatStatusData>("end");

        if (json.HasField("removal"))
        {
            // Both kill lists come from the same removal object, under attack_kill and
            // defend_kill.
            AttackRemovals = JSONUtils.ToJSONIntList(json.GetField("removal"), "attack_kill");
            DefendRemovals = JSONUtils.ToJSONIntList(json.GetField("removal"), "defend_kill");
        }
    }

    public override string ToString()
    {
        return string.Format("[ServiceCombatTurnData: Turn={0}, BeginData={1}, Draws={2}, Plays={3}, Actions={4}, Upkeep={5}, EndData={6}, AttackRemovals={7}, DefendRemovals={8}]", Turn, BeginData, Draws, Plays, Actions, Upkeep, EndData, AttackRemovals, DefendRemovals);
    }

    /// <summary>
    /// Begin, draw, play, upkeep and end data are not compared, so two turns with equal actions
    /// count as equal.
    /// </summary>
    public bool Equals(ServiceCombatTurnData other)
    {
        if (other == null) return false;

        if (!ListEquals(Actions, other.Actions)) return false;
        return true;
    }

    /// <summary>
    /// Not symmetric, because a drives the check. With a empty and b holding three items the result
    /// is true, while a holding three and b empty gives false. A null list on either side is
    /// unequal.
    /// </summary>
    private bool ListEquals<T>(List<T> a, List<T> b)
    {
        if (a == null || b == null) return false;

        //an empty list is treated as equal
        if (a.Count == 0) return true;

        //if it is the wrong size, it is not equal
        if (a.Count != b.Count)
        {
            // Dumps both lists so the divergent entries can be seen.
            Debug.LogWarning("Desync on Turn " + Turn + ": ");
            foreach (T item in a)
            {
                Debug.LogWarning("A: " + item.ToString());
            }
            foreach (T item in b)
            {
                Debug.LogWarning("B: " + item.ToString());
            }
            return false;
        }

        //compare the items pairwise by position
        for (int i = 0; i < a.Count; i++)
        {
            T a1 = a[i];
            T b1 = b[i];
            // Uses each element's own Equals, so the action types decide what a match means.
            if (!a1.Equals(b1))
            {
                Debug.LogWarning("Desync Turn=" + Turn + ": " + a1.ToString() + " != " + b1.ToString());
                return false;
            }
        }

        return true;
    }
}
