using UnityEngine;

/// <summary>
/// One place in a flyout that an offer box fills. A locked slot shows its lock and hides its box
/// until an offer is put in it.
/// </summary>
public class Slot : MonoBehaviour
{
    public GameObject lockedObject;
    public GameObject contentObject;

    public void setLocked()
    {
        if (lockedObject != null)
        {
            lockedObject.SetActive(true);
        }
        if (contentObject != null)
        {
            contentObject.SetActive(false);
        }
    }

    public void setUnlocked()
    {
        if (lockedObject != null)
        {
            lockedObject.SetActive(false);
        }
        if (contentObject != null)
        {
            contentObject.SetActive(true);
        }
    }
}
