/*
 * Drop target for dragged unit thumbnails. It hides the thumbnail's frame slot during a drag if
 * hideOnDrag is set, and on drop sends its message to its target.
 */
using UnityEngine;

public class DragTarget : MonoBehaviour
{
    public GameObject target;
    public string message;

    public bool hideOnDrag;

    public DragTarget()
    {
    }

    public virtual void startDrag(UnitInfoThumbnail thumb)
    {
        thumb.FrameSlot.SetActive(!hideOnDrag);
    }

    public virtual void stopDrag(UnitInfoThumbnail thumb)
    {
        thumb.FrameSlot.SetActive(true);
    }

    public virtual void deactivate(UnitInfoThumbnail thumb)
    {

    }

    public virtual void activate(UnitInfoThumbnail thumb)
    {
        if (target != null)
        {
            // The message name is given by the message field, and the thumbnail is the argument.
            target.SendMessage(message, thumb);
        }

        // Dropping always ends the drag, so the frame slot is shown again.
        stopDrag(thumb);
    }
}
