using System.Collections.Generic;
using UnityEngine;

namespace DorvaDex
{
    /// <summary>
    /// The open popups, as a stack: opening a popup stacks the one on top and shows the new one in front
    /// of it, at the centre of the camera bounds; closing the top one unstacks the one below. The
    /// shadow object is shown just behind the top popup while any popup is open. The popup's Popup
    /// component (show, hide, stack, unstack) does the showing when it has one.
    /// </summary>
    public class PopupManager : MonoBehaviour
    {
        /// <summary>
        /// The distance in z between two stacked popups, and between the top popup and the shadow.
        /// </summary>
        private const float DepthStep = 10f;

        private readonly List<SynapsePopup> _stack = new List<SynapsePopup>();
        private readonly List<GameObject> _loaded = new List<GameObject>();
        private GameObject _shadow;
        private Rect _cameraBounds;

        /// <summary>
        /// The z of the first popup; each stacked popup is nearer the camera (smaller z).
        /// </summary>
        public int BasePopupDepth { get; set; }

        public void SetCameraBounds(Rect bounds)
        {
            _cameraBounds = bounds;
        }

        public void SetPopupShadow(GameObject shadow)
        {
            _shadow = shadow;
            UpdateShadow();
        }

        /// <summary>
        /// Makes a copy of the popup prefab, opens it and returns it. Without a prefab it logs an
        /// error and returns null.
        /// </summary>
        public GameObject LoadPopup(GameObject prefab)
        {
            if (prefab == null)
            {
                Debug.LogError("Popup: no popup prefab to load");
                return null;
            }
            GameObject popup = (GameObject)Instantiate(prefab);
            _loaded.Add(popup);
            AttachPopup(prefab.name, popup);
            return popup;
        }

        /// <summary>
        /// Opens the popup object on top of the stack (moving it there if it is open already).
        /// </summary>
        public void AttachPopup(string name, GameObject popup)
        {
            SynapsePopup handle = popup.GetComponent<SynapsePopup>();
            if (handle == null)
            {
                handle = popup.AddComponent<SynapsePopup>();
            }
            OpenPopup(handle);
        }

        public void OpenPopup(SynapsePopup popup)
        {
            Prune();
            SynapsePopup top = Top;
            _stack.Remove(popup);
            if (top != null && top != popup && top.GetComponent<global::Popup>() != null)
            {
                top.GetComponent<global::Popup>().stack();
            }
            _stack.Add(popup);
            Vector3 centre = _cameraBounds.center;
            popup.transform.position = new Vector3(centre.x, centre.y, BasePopupDepth - (_stack.Count - 1) * DepthStep);
            Show(popup);
            UpdateShadow();
        }

        public bool IsPopupOpen()
        {
            Prune();
            return _stack.Count > 0;
        }

        /// <summary>
        /// Closes the top popup the way its close button does (its Popup's ClosePopup, which also runs
        /// its close callback).
        /// </summary>
        public void CloseActivePopup()
        {
            Prune();
            SynapsePopup top = Top;
            if (top == null)
            {
                return;
            }
            global::Popup popup = top.GetComponent<global::Popup>();
            if (popup != null)
            {
                popup.ClosePopup();
            }
            else
            {
                Close(top);
            }
        }

        /// <summary>
        /// Hides every open popup, top first.
        /// </summary>
        public void CloseAllPopups()
        {
            Prune();
            while (_stack.Count > 0)
            {
                SynapsePopup top = Top;
                _stack.RemoveAt(_stack.Count - 1);
                Hide(top);
            }
            UpdateShadow();
        }

        /// <summary>
        /// Before a screen loads: closes every popup and destroys the ones LoadPopup made.
        /// </summary>
        public void Flush()
        {
            CloseAllPopups();
            foreach (GameObject popup in _loaded)
            {
                if (popup != null)
                {
                    Destroy(popup);
                }
            }
            _loaded.Clear();
        }

        /// <summary>
        /// Hides the popup and takes it off the stack; the one below it, if it was on top, is
        /// unstacked.
        /// </summary>
        internal void Close(SynapsePopup popup)
        {
            Prune();
            int index = _stack.IndexOf(popup);
            if (index < 0)
            {
                return;
            }
            bool wasTop = index == _stack.Count - 1;
            _stack.RemoveAt(index);
            Hide(popup);
            if (wasTop && _stack.Count > 0 && Top.GetComponent<global::Popup>() != null)
            {
                Top.GetComponent<global::Popup>().unstack();
            }
            UpdateShadow();
        }

        private SynapsePopup Top
        {
            get { return _stack.Count > 0 ? _stack[_stack.Count - 1] : null; }
        }

        /// <summary>
        /// Forgets popups whose objects were destroyed (by a screen load).
        /// </summary>
        private void Prune()
        {
            _stack.RemoveAll(popup => popup == null);
        }

        private static void Show(SynapsePopup handle)
        {
            global::Popup popup = handle.GetComponent<global::Popup>();
            if (popup != null)
            {
                popup.show();
            }
            else
            {
                handle.gameObject.SetActive(true);
            }
        }

        private static void Hide(SynapsePopup handle)
        {
            global::Popup popup = handle.GetComponent<global::Popup>();
            if (popup != null)
            {
                popup.hide();
            }
            else
            {
                handle.gameObject.SetActive(false);
            }
        }

        private void UpdateShadow()
        {
            if (_shadow == null)
            {
                return;
            }
            SynapsePopup top = Top;
            _shadow.SetActive(top != null);
            if (top != null)
            {
                Vector3 position = _shadow.transform.position;
                _shadow.transform.position = new Vector3(position.x, position.y, top.transform.position.z + DepthStep / 2);
            }
        }
    }
}
