// Stand-in for the engine's UI: Image, holds its colour and fill amount; draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Image : UIBehaviour
    {
        float m_FillAmount = 1f;

        public Color color { get; set; } = Color.white;

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }
}
