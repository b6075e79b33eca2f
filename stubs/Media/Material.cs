// Stand-in for UnityEngine.Material (Unity engine): a shader with stored property values; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Shader materialShader;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        readonly HashSet<string> keywords = new HashSet<string>();

        public Material(Shader shader)
        {
            materialShader = shader;
            colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            materialShader = source.materialShader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader
        {
            get { return materialShader; }
            set { materialShader = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        public int renderQueue { get; set; } = -1;
        public string[] shaderKeywords
        {
            get { return new List<string>(keywords).ToArray(); }
            set { keywords.Clear(); if (value != null) { keywords.UnionWith(value); } }
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            Copy(mat.colors, colors);
            Copy(mat.floats, floats);
            Copy(mat.vectors, vectors);
            Copy(mat.textures, textures);
            Copy(mat.offsets, offsets);
            Copy(mat.scales, scales);
            keywords.Clear();
            keywords.UnionWith(mat.keywords);
        }

        static void Copy<T>(Dictionary<string, T> from, Dictionary<string, T> to)
        {
            to.Clear();
            foreach (KeyValuePair<string, T> pair in from)
            {
                to[pair.Key] = pair.Value;
            }
        }

        static T Get<T>(Dictionary<string, T> values, string name, T fallback)
        {
            T value;
            return values.TryGetValue(name, out value) ? value : fallback;
        }

        public bool HasProperty(string name)
        {
            return name == "_Color" || name == "_MainTex" || colors.ContainsKey(name) || floats.ContainsKey(name)
                || vectors.ContainsKey(name) || textures.ContainsKey(name);
        }

        public bool HasProperty(int nameID) { return HasProperty(Shader.NameOfID(nameID)); }

        public void SetColor(string name, Color value) { colors[name] = value; }
        public void SetColor(int nameID, Color value) { SetColor(Shader.NameOfID(nameID), value); }
        public Color GetColor(string name) { return Get(colors, name, new Color(0f, 0f, 0f, 0f)); }
        public Color GetColor(int nameID) { return GetColor(Shader.NameOfID(nameID)); }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.NameOfID(nameID), value); }
        public float GetFloat(string name) { return Get(floats, name, 0f); }
        public float GetFloat(int nameID) { return GetFloat(Shader.NameOfID(nameID)); }

        public void SetInt(string name, int value) { floats[name] = value; }
        public void SetInt(int nameID, int value) { SetInt(Shader.NameOfID(nameID), value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int nameID) { return GetInt(Shader.NameOfID(nameID)); }

        public void SetVector(string name, Vector4 value) { vectors[name] = value; }
        public void SetVector(int nameID, Vector4 value) { SetVector(Shader.NameOfID(nameID), value); }
        public Vector4 GetVector(string name) { return Get(vectors, name, Vector4.zero); }
        public Vector4 GetVector(int nameID) { return GetVector(Shader.NameOfID(nameID)); }

        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public void SetTexture(int nameID, Texture value) { SetTexture(Shader.NameOfID(nameID), value); }
        public Texture GetTexture(string name) { return Get(textures, name, null); }
        public Texture GetTexture(int nameID) { return GetTexture(Shader.NameOfID(nameID)); }

        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(offsets, name, Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
        public Vector2 GetTextureScale(string name) { return Get(scales, name, Vector2.one); }

        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
    }
}
