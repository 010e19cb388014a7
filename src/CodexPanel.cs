/*
 * Base panel component whose show and hide hooks do nothing unless a subclass overrides them.
 */
using UnityEngine;

public class CodexPanel : MonoBehaviour {

    public virtual void showPanel()
    {

    }

    public virtual void hidePanel()
    {

    }
}
