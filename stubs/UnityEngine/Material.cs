// Stand-in for Unity's UnityEngine.Material and Shader: plain headless replacements (nothing is drawn).
namespace UnityEngine
{
    public class Material : Object
    {
        public Material(Shader shader)
        {
            name = shader == null ? "" : shader.name;
        }
    }

    public sealed class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }
}
