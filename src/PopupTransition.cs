/*
 * Empty hooks that Popup calls to show, hide, stack or unstack. Subclasses override them.
 */
using UnityEngine;

public class PopupTransition : MonoBehaviour 
{
	public virtual void hide() {}
	public virtual void show() {}
	public virtual void stack() {}
	public virtual void unstack() {}
}
