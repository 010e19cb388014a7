// Stand-in for the engine: Shader. No shader code exists here; Find gives a shader object of that name.
namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }
}
