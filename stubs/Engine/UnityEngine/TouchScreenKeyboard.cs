// Stand-in for the engine: TouchScreenKeyboard. There is no on-screen keyboard here: an opened keyboard holds its
// text and is never shown (never active, never done, never cancelled).
namespace UnityEngine
{
    public class TouchScreenKeyboard
    {
        string m_Text;

        TouchScreenKeyboard(string text)
        {
            m_Text = text;
        }

        public static TouchScreenKeyboard Open(string text)
        {
            return new TouchScreenKeyboard(text);
        }

        // The screen area the keyboard covers: none.
        public static Rect area { get { return new Rect(0f, 0f, 0f, 0f); } }

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }

        public bool active { get { return false; } }
        public bool done { get { return false; } }
        public bool wasCanceled { get { return false; } }
    }
}
