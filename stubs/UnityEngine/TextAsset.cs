// Stand-in for UnityEngine.TextAsset (Unity engine).
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string textValue;
        readonly byte[] bytesValue;

        public TextAsset() : this("") { }
        public TextAsset(string text) : this(text, null) { }
        public TextAsset(string text, byte[] bytes)
        {
            textValue = text ?? (bytes != null ? Encoding.UTF8.GetString(bytes) : "");
            bytesValue = bytes;
        }

        public string text => textValue;
        public byte[] bytes => bytesValue ?? Encoding.UTF8.GetBytes(textValue);
        public long dataSize => bytes.Length;

        public override string ToString() => text;
    }
}
