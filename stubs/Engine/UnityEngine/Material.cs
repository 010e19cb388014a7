// Stand-in for the engine: Material. Holds its shader and the named colours, floats, textures and texture offsets
// set on it; renders nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Shader m_Shader;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        public Material(Shader shader)
        {
            m_Shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            m_Shader = source.m_Shader;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
            scales = new Dictionary<string, Vector2>(source.scales);
        }

        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Vector2 mainTextureOffset
        {
            get
            {
                Vector2 v;
                return offsets.TryGetValue("_MainTex", out v) ? v : Vector2.zero;
            }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get
            {
                Vector2 v;
                return scales.TryGetValue("_MainTex", out v) ? v : Vector2.one;
            }
            set { scales["_MainTex"] = value; }
        }

        public Color GetColor(string propertyName)
        {
            Color c;
            // A property that was never set gives transparent black here, whatever the shader
            // says; Unity instead gives the shader's default value, and logs an error when the
            // shader has no such property.
            return colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f);
        }

        public void SetColor(string propertyName, Color color)
        {
            colors[propertyName] = color;
        }

        public void SetFloat(string propertyName, float value)
        {
            floats[propertyName] = value;
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            textures[propertyName] = texture;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            offsets[propertyName] = offset;
        }
    }
}
