// Stand-in for UnityEngine.TextAsset (Unity engine): text shipped as an asset.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string content;

        public TextAsset(string text)
        {
            content = text ?? string.Empty;
        }

        public string text { get { return content; } }

        public override string ToString()
        {
            return content;
        }
    }
}
