using UnityEngine;

namespace DorvaDex
{
    /// <summary>
    /// The popup manager's handle on a popup object: AttachPopup adds it to the object. The object's
    /// TriggerClosePopup message closes the popup.
    /// </summary>
    public class SynapsePopup : MonoBehaviour
    {
        private void TriggerClosePopup()
        {
            AbstractManagers.Popup.Close(this);
        }
    }
}
