/*
 * A button with a check mark whose visibility mirrors the stored selected flag; setSelected
 * updates both together.
 */
using UnityEngine;

public class CheckBox : tk2dButton {
    public tk2dSprite checkImage;

    protected bool selected;

	public void setSelected(bool selected) {
        this.selected = selected;
        this.checkImage.gameObject.SetActive(selected);  
	}

    public bool isSelected() {
        return selected;
    }
}
