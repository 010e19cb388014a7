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
        public Quaternion localRotation { get; set; } = new Quaternion(0f, 0f, 0f, 1f);
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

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
                Vector3 parentScale = value != null ? value.lossyScale : new Vector3(1f, 1f, 1f);
                localScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
                bool isActive = gameObject.activeInHierarchy;
                if (wasActive != isActive)
                {
                    EngineLoop.ActivationChanged(gameObject, isActive);
                }
            }
        }

        internal Transform root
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
            localPosition = new Vector3(0f, 0f, 0f);
            localRotation = new Quaternion(0f, 0f, 0f, 1f);
            localScale = new Vector3(1f, 1f, 1f);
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
                return Add(_parent.position, Rotation.Rotate(_parent.rotation, new Vector3(l.x * s.x, l.y * s.y, l.z * s.z)));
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
                Vector3 l = Rotation.Rotate(Rotation.Inverse(_parent.rotation), new Vector3(value.x - p.x, value.y - p.y, value.z - p.z));
                localPosition = new Vector3(Div(l.x, s.x), Div(l.y, s.y), Div(l.z, s.z));
            }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : Rotation.Multiply(_parent.rotation, localRotation); }
            set { localRotation = _parent == null ? value : Rotation.Multiply(Rotation.Inverse(_parent.rotation), value); }
        }

        public Vector3 eulerAngles
        {
            get { return Rotation.ToEuler(rotation); }
            set { rotation = Rotation.FromEuler(value); }
        }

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
            get { return Rotation.Rotate(rotation, new Vector3(0f, 0f, 1f)); }
            set { rotation = Rotation.LookRotation(value, new Vector3(0f, 1f, 0f)); }
        }

        public void Rotate(Vector3 eulerAngles)
        {
            localRotation = Rotation.Multiply(localRotation, Rotation.FromEuler(eulerAngles));
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle));
        }

        // Rotates about an axis given in local space.
        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = Rotation.Multiply(localRotation, Rotation.AngleAxis(angle, axis));
        }

        public void Translate(Vector3 translation)
        {
            Translate(translation, Space.Self);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            Vector3 move = relativeTo == Space.Self ? Rotation.Rotate(rotation, translation) : translation;
            position = Add(position, move);
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z), Space.Self);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position, new Vector3(0f, 1f, 0f));
        }

        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, new Vector3(0f, 1f, 0f));
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 p = position;
            Vector3 direction = new Vector3(worldPosition.x - p.x, worldPosition.y - p.y, worldPosition.z - p.z);
            if (direction.x == 0f && direction.y == 0f && direction.z == 0f)
            {
                return;
            }
            rotation = Rotation.LookRotation(direction, worldUp);
        }

        private static Vector3 Add(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }
    }

    // Quaternion arithmetic the transform needs (engine conventions: euler angles in degrees, applied
    // Z, then X, then Y).
    internal static class Rotation
    {
        public static Quaternion Multiply(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        public static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            // v' = v + 2w(u x v) + 2u x (u x v), u = (x, y, z)
            float tx = 2f * (q.y * v.z - q.z * v.y);
            float ty = 2f * (q.z * v.x - q.x * v.z);
            float tz = 2f * (q.x * v.y - q.y * v.x);
            return new Vector3(
                v.x + q.w * tx + (q.y * tz - q.z * ty),
                v.y + q.w * ty + (q.z * tx - q.x * tz),
                v.z + q.w * tz + (q.x * ty - q.y * tx));
        }

        public static Quaternion AngleAxis(float degrees, Vector3 axis)
        {
            float length = (float)Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
            if (length == 0f)
            {
                return new Quaternion(0f, 0f, 0f, 1f);
            }
            float half = degrees * (float)Math.PI / 360f;
            float s = (float)Math.Sin(half) / length;
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }

        public static Quaternion FromEuler(Vector3 euler)
        {
            Quaternion qx = AngleAxis(euler.x, new Vector3(1f, 0f, 0f));
            Quaternion qy = AngleAxis(euler.y, new Vector3(0f, 1f, 0f));
            Quaternion qz = AngleAxis(euler.z, new Vector3(0f, 0f, 1f));
            return Multiply(Multiply(qy, qx), qz);
        }

        public static Vector3 ToEuler(Quaternion q)
        {
            // The forward axis gives x (pitch) and y (yaw); z (roll) from the right and up axes.
            double fx = 2.0 * (q.x * q.z + q.w * q.y);
            double fy = 2.0 * (q.y * q.z - q.w * q.x);
            double fz = 1.0 - 2.0 * (q.x * q.x + q.y * q.y);
            double x = Math.Atan2(-fy, Math.Sqrt(fx * fx + fz * fz));
            double y = Math.Atan2(fx, fz);
            double z = Math.Atan2(2.0 * (q.w * q.z + q.x * q.y), 1.0 - 2.0 * (q.x * q.x + q.z * q.z));
            return new Vector3(Degrees(x), Degrees(y), Degrees(z));
        }

        private static float Degrees(double radians)
        {
            float d = (float)(radians * 180.0 / Math.PI) % 360f;
            return d < 0f ? d + 360f : (d == 0f ? 0f : d);
        }

        // The rotation whose forward (z) axis points along forward, with y as close to up as possible.
        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            Vector3 z = Normalize(forward);
            Vector3 x = Cross(up, z);
            if (x.x * x.x + x.y * x.y + x.z * x.z < 1e-12f)
            {
                x = Cross(new Vector3(0f, 0f, z.y > 0f ? -1f : 1f), z);
            }
            x = Normalize(x);
            Vector3 y = Cross(z, x);
            // Rotation matrix with columns x, y, z to quaternion.
            float trace = x.x + y.y + z.z;
            if (trace > 0f)
            {
                float s = (float)Math.Sqrt(trace + 1f) * 2f;
                return new Quaternion((y.z - z.y) / s, (z.x - x.z) / s, (x.y - y.x) / s, 0.25f * s);
            }
            if (x.x > y.y && x.x > z.z)
            {
                float s = (float)Math.Sqrt(1f + x.x - y.y - z.z) * 2f;
                return new Quaternion(0.25f * s, (y.x + x.y) / s, (z.x + x.z) / s, (y.z - z.y) / s);
            }
            if (y.y > z.z)
            {
                float s = (float)Math.Sqrt(1f + y.y - x.x - z.z) * 2f;
                return new Quaternion((y.x + x.y) / s, 0.25f * s, (z.y + y.z) / s, (z.x - x.z) / s);
            }
            float t = (float)Math.Sqrt(1f + z.z - x.x - y.y) * 2f;
            return new Quaternion((z.x + x.z) / t, (z.y + y.z) / t, 0.25f * t, (x.y - y.x) / t);
        }

        private static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        private static Vector3 Normalize(Vector3 v)
        {
            float length = (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
            return length == 0f ? v : new Vector3(v.x / length, v.y / length, v.z / length);
        }
    }
}
