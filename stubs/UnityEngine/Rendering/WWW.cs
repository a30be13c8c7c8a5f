// Stand-in for Unity's WWW (UnityEngine): reads a local file (a path or a file:// URL) at once; there is no
// network here, so any other URL ends with an error.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly byte[] m_Bytes = new byte[0];
        readonly string m_Error;

        public WWW(string url)
        {
            this.url = url;
            string path = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                path = Uri.UnescapeDataString(url.Substring("file://".Length));
            else if (url.Contains("://"))
            {
                m_Error = "Cannot connect to destination host";
                return;
            }
            try
            {
                m_Bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                m_Error = e is FileNotFoundException || e is DirectoryNotFoundException ? "404 Not Found" : e.Message;
            }
        }

        public string url { get; private set; }
        public bool isDone { get { return true; } }
        public string error { get { return m_Error; } }
        public byte[] bytes { get { return m_Bytes; } }
        public string text { get { return new StreamReader(new MemoryStream(m_Bytes), System.Text.Encoding.UTF8, true).ReadToEnd(); } }
        public override bool keepWaiting { get { return false; } }

        public void Dispose() { }
    }
}
