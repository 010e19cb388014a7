/*
 * Tags a commander's model object with its equipment ID.
 */
using UnityEngine;

public class CommanderComponent : MonoBehaviour {
    public int equipmentID;
}
