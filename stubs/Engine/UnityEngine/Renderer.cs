// Stand-in for the engine: Renderer. Holds its materials and enabled flag; draws nothing. As in the engine, reading
// material/materials gives this renderer its own copies of the shared materials it does not own yet.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        // The copies this renderer made of shared materials (its own materials).
        readonly List<Material> ownCopies = new List<Material>();

        public bool enabled { get; set; } = true;

        // Nothing has a mesh here: the bounds are an empty box at the object's position.
        public Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
            }
        }

        public Material material
        {
            get { return materials.Length > 0 ? m_Materials[0] : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                {
                    if (m_Materials[i] != null && !ownCopies.Contains(m_Materials[i]))
                    {
                        m_Materials[i] = new Material(m_Materials[i]);
                        ownCopies.Add(m_Materials[i]);
                    }
                }
                return (Material[])m_Materials.Clone();
            }
        }
    }
}
