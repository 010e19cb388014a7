/*
 * Links a GameObject to the CombatEntity it represents.
 */
using UnityEngine;

public class CombatComponent : MonoBehaviour
{
	public CombatEntity entity;

}
