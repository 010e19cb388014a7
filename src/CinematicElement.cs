/*
 * A marker component with no members; DialogPopup finds the objects that carry it and hides them
 * while a dialog is shown.
 */
using UnityEngine;

public class CinematicElement : MonoBehaviour {
}
