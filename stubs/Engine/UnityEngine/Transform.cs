// Stand-in for the engine: a game object's place in the tree. Keeps the local position, rotation and
// scale and the parent/children; the world values (position, rotation, lossyScale, forward) are
// composed from the parents. Find/FindChild look children up by name or path "a/b".
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal Transform()
        {
        }

        // Setting the parent keeps the world position, rotation and scale, as the engine does.
        public Transform parent
        {
            get { return _parent; }
            set
            {
                if (ReferenceEquals(value, _parent))
                {
                    return;
                }
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                Vector3 worldScale = lossyScale;
                bool wasActive = gameObject.activeInHierarchy;
                if (_parent != null)
                {
                    _parent.children.Remove(this);
                }
                _parent = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = value != null ? value.lossyScale : Vector3.one;
                localScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
                bool isActive = gameObject.activeInHierarchy;
                if (wasActive != isActive)
                {
                    EngineLoop.ActivationChanged(gameObject, isActive);
                }
            }
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t._parent)
            {
                if (t == parent)
                {
                    return true;
                }
            }
            return false;
        }

        // Finds a child by name, or a descendant by path "a/b/c".
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        // Resets the local transform: no offset, no rotation, unit scale.
        public void Identity()
        {
            localPosition = Vector3.zero;
            localRotation = Quaternion.identity;
            localScale = Vector3.one;
        }

        public Vector3 position
        {
            get
            {
                if (_parent == null)
                {
                    return localPosition;
                }
                Vector3 s = _parent.lossyScale;
                Vector3 l = localPosition;
                return _parent.position + _parent.rotation * new Vector3(l.x * s.x, l.y * s.y, l.z * s.z);
            }
            set
            {
                if (_parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 s = _parent.lossyScale;
                Vector3 p = _parent.position;
                Vector3 l = Quaternion.Inverse(_parent.rotation) * new Vector3(value.x - p.x, value.y - p.y, value.z - p.z);
                localPosition = new Vector3(Div(l.x, s.x), Div(l.y, s.y), Div(l.z, s.z));
            }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// Multiplies the local scales axis by axis up the parent chain and ignores the rotations
        /// between them, so under a rotated, unevenly scaled parent this differs from the engine's
        /// lossyScale, which takes those rotations into account; position, its setter and the
        /// parent setter all build on this value.
        /// </summary>
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScale;
                if (_parent == null)
                {
                    return s;
                }
                Vector3 p = _parent.lossyScale;
                return new Vector3(s.x * p.x, s.y * p.y, s.z * p.z);
            }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value, Vector3.up); }
        }

        public void Rotate(Vector3 eulerAngles)
        {
            localRotation = localRotation * Quaternion.Euler(eulerAngles);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle));
        }

        // Rotates about an axis given in local space.
        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }

        public void Translate(Vector3 translation)
        {
            Translate(translation, Space.Self);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            Vector3 move = relativeTo == Space.Self ? rotation * translation : translation;
            position = position + move;
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z), Space.Self);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position, Vector3.up);
        }

        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, Vector3.up);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 p = position;
            Vector3 direction = new Vector3(worldPosition.x - p.x, worldPosition.y - p.y, worldPosition.z - p.z);
            if (direction.x == 0f && direction.y == 0f && direction.z == 0f)
            {
                return;
            }
            rotation = Quaternion.LookRotation(direction, worldUp);
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }
    }
}
