using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Tyrant.Utils
{
    /// <summary>
    /// Screen and picking helpers. Interface positions are worked out with the main camera, which
    /// looks down +z at the interface.
    /// </summary>
    public static class ScreenUtil
    {
        /// <summary>
        /// The world point under a screen position, on the main camera's near plane.
        /// </summary>
        public static Vector3 ToWorldPos(this Vector2 fingerPos)
        {
            return Camera.main.ScreenToWorldPoint(new Vector3(fingerPos.x, fingerPos.y, 0f));
        }

        /// <summary>
        /// The vector with each coordinate rounded to a whole unit, so sprites land on whole pixels.
        /// </summary>
        public static Vector3 ToWholeVector(Vector3 v)
        {
            return new Vector3(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.z));
        }

        /// <summary>
        /// The screen position of a world point seen by camera, at depth z.
        /// </summary>
        public static Vector3 getScreenPos(Camera camera, Vector3 pos, int z)
        {
            Vector3 screenPos = camera.WorldToScreenPoint(pos);
            return new Vector3(screenPos.x, screenPos.y, z);
        }

        /// <summary>
        /// Width and height of the object's renderer bounds; zero without a renderer.
        /// </summary>
        public static Vector2 getSize(GameObject gameObject)
        {
            Renderer renderer = gameObject.renderer;
            if (renderer == null)
            {
                return Vector2.zero;
            }
            Vector3 size = renderer.bounds.size;
            return new Vector2(size.x, size.y);
        }

        /// <summary>
        /// The TM component of the nearest collider under the screen position, seen by the main
        /// camera; null when that collider has none.
        /// </summary>
        public static TM PickComponent<TM>(Vector2 fingerPos) where TM : Component
        {
            return PickComponent<TM>(fingerPos, Camera.main);
        }

        /// <summary>
        /// The TM component of the nearest collider under the screen position, seen by camera; null
        /// when nothing is hit or the collider has none.
        /// </summary>
        public static TM PickComponent<TM>(Vector2 fingerPos, Camera camera) where TM : Component
        {
            RaycastHit hit;
            if (!Physics.Raycast(camera.ScreenPointToRay(fingerPos), out hit, float.PositiveInfinity, ~0))
            {
                return null;
            }
            return hit.collider.GetComponent<TM>();
        }

        /// <summary>
        /// The combat entity whose unit mesh is nearest under the screen position. Given a set of
        /// entities, only those count.
        /// </summary>
        public static CombatEntity PickEntity(ICollection<CombatEntity> entities, Vector2 fingerPos, Camera camera)
        {
            CombatComponent component = PickComponent<CombatComponent>(fingerPos, camera);
            if (component == null)
            {
                return null;
            }
            if (entities != null && !entities.Contains(component.entity))
            {
                return null;
            }
            return component.entity;
        }

        /// <summary>
        /// True when a ray from the main camera through the screen position hits the object's
        /// collider, whatever lies in front of it.
        /// </summary>
        public static bool IsOverContainer(GameObject gameObject, Vector2 fingerPos)
        {
            RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(fingerPos), float.PositiveInfinity);
            foreach (RaycastHit hit in hits)
            {
                if (hit.collider.gameObject == gameObject)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Puts the object and everything below it on the layer.
        /// </summary>
        public static void setToLayer(GameObject gameObject, int layer)
        {
            foreach (Transform child in gameObject.GetComponentsInChildren<Transform>(true))
            {
                child.gameObject.layer = layer;
            }
        }

        /// <summary>
        /// Breaks the text into lines at spaces so that no line is wider than textWidth, counting
        /// wordWidth for every character. Existing line breaks stay; a word longer than a line
        /// keeps a line of its own.
        /// </summary>
        public static string FormatToWidth(string text, float wordWidth, int textWidth)
        {
            int maxChars = Mathf.Max(1, Mathf.FloorToInt(textWidth / wordWidth));
            StringBuilder result = new StringBuilder();
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                {
                    result.Append('\n');
                }
                int lineLength = 0;
                foreach (string word in lines[i].Split(' '))
                {
                    if (lineLength > 0 && lineLength + 1 + word.Length > maxChars)
                    {
                        result.Append('\n');
                        lineLength = 0;
                    }
                    else if (lineLength > 0)
                    {
                        result.Append(' ');
                        lineLength++;
                    }
                    result.Append(word);
                    lineLength += word.Length;
                }
            }
            return result.ToString();
        }
    }
}
