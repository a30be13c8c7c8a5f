// Stand-in for Unity's WWW (UnityEngine): reads a local file (a path or a file:// URL) at once; there is no
// network here, so any other URL (or a file that cannot be read) gives no bytes.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly byte[] m_Bytes = new byte[0];

        public WWW(string url)
        {
            this.url = url;
            string path = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                path = Uri.UnescapeDataString(url.Substring("file://".Length));
            else if (url.Contains("://"))
                return;
            try
            {
                m_Bytes = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
            }
        }

        public string url { get; private set; }
        public byte[] bytes { get { return m_Bytes; } }
        public string text { get { return new StreamReader(new MemoryStream(m_Bytes), System.Text.Encoding.UTF8, true).ReadToEnd(); } }
        public override bool keepWaiting { get { return false; } }

        public void Dispose() { }
    }
}
