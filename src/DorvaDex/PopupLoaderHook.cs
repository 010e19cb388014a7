using UnityEngine;

namespace DorvaDex
{
    /// <summary>
    /// A popup that is loaded only when it is first opened: the prefab at PopupPath in Resources.
    /// The loaded popup is reused until a screen load flushes it.
    /// </summary>
    public class PopupLoaderHook : MonoBehaviour
    {
        public string PopupPath;

        private GameObject _popup;

        /// <summary>
        /// Opens the popup, loading it first when needed, and returns its T component.
        /// </summary>
        public T OpenPopup<T>() where T : Component
        {
            if (_popup == null)
            {
                _popup = AbstractManagers.Popup.LoadPopup(Resources.Load<GameObject>(PopupPath));
            }
            else
            {
                AbstractManagers.Popup.AttachPopup(_popup.name, _popup);
            }
            return _popup == null ? null : _popup.GetComponent<T>();
        }
    }
}
