// Stand-in for UnityEngine.Material (Unity engine): stored colour properties; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        /// <summary>
        /// Ignores the shader, which in Unity defines the material's properties and defaults.
        /// </summary>
        public Material(Shader shader)
        {
            colors["_Color"] = Color.white;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        static T Get<T>(Dictionary<string, T> values, string name, T fallback)
        {
            T value;
            return values.TryGetValue(name, out value) ? value : fallback;
        }

        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return Get(colors, name, new Color(0f, 0f, 0f, 0f)); }
    }
}
