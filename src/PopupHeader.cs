/*
 * Holds the text mesh that Popup.createHeader fills with the title and commits.
 */
using UnityEngine;

public class PopupHeader : MonoBehaviour
{
	public tk2dTextMesh TitleTextSlot;
}
