// Stand-in for UnityEngine.TextAsset (Unity engine): text (and its bytes) shipped as an asset.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string content;
        readonly byte[] data;

        public TextAsset()
            : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            content = text ?? string.Empty;
            data = Encoding.UTF8.GetBytes(content);
        }

        public string text { get { return content; } }

        public override string ToString()
        {
            return content;
        }
    }
}
