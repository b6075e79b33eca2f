// Stand-in for UnityEngine.Shader (Unity engine): a named shader object; nothing is compiled.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Find invents a shader for unknown names, where Unity returns null.
    /// </summary>
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        Shader()
        {
        }

        public static Shader Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            Shader shader;
            if (!found.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name;
                found[name] = shader;
            }
            return shader;
        }
    }
}
