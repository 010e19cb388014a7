// Stand-in for the engine: LineRenderer, holds its colours and points; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        Color m_StartColor = Color.white;
        Color m_EndColor = Color.white;
        List<Vector3> positions = new List<Vector3>();

        public void SetColors(Color start, Color end)
        {
            m_StartColor = start;
            m_EndColor = end;
        }

        /// <summary>
        /// Grows the list; Unity rejects indexes past positionCount.
        /// </summary>
        public void SetPosition(int index, Vector3 position)
        {
            while (positions.Count <= index)
            {
                positions.Add(Vector3.zero);
            }
            positions[index] = position;
        }
    }
}
