// Stand-in for Unity's TextAsset (engine not available on .NET): the bytes and text of a file under Resources.
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        internal TextAsset(byte[] data, string name)
        {
            this.data = data;
            this.name = name;
        }

        public byte[] bytes
        {
            get { return (byte[])data.Clone(); }
        }

        // Decoded as UTF-8, a byte-order mark dropped.
        public string text
        {
            get { return new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd(); }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
