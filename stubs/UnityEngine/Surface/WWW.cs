// Stand-in for Unity (UnityEngine): WWW, reading local files (file:// and the package's jar:file://...!/assets/) at once.
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        public string url { get; }
        public byte[] bytes { get; } = Array.Empty<byte>();
        public string error { get; }
        public bool isDone => true;
        public string text => Encoding.UTF8.GetString(bytes);
        public override bool keepWaiting => false;

        public WWW(string url)
        {
            this.url = url;
            string path = LocalPath(url);
            if (path == null) { error = "Cannot connect to destination host"; return; }
            try { bytes = File.ReadAllBytes(path); }
            catch (Exception e) { error = e is FileNotFoundException || e is DirectoryNotFoundException ? "404 Not Found" : e.Message; }
        }

        // jar:file://<package>!/assets/<name> is the package's assets folder: <dataPath>/assets/<name>.
        static string LocalPath(string url)
        {
            if (url == null) return null;
            if (url.StartsWith("jar:file://", StringComparison.Ordinal))
            {
                int bang = url.IndexOf("!/assets/", StringComparison.Ordinal);
                if (bang < 0) return null;
                return FilePart(url.Substring("jar:file://".Length, bang - "jar:file://".Length)) + "/assets/" + url.Substring(bang + "!/assets/".Length);
            }
            if (url.StartsWith("file://", StringComparison.Ordinal)) return FilePart(url.Substring("file://".Length));
            // Any other scheme, http included, fails at once here with the connection error, where
            // Unity would fetch it over the network.
            return null;
        }

        static string FilePart(string p)
        {
            if (Regex.IsMatch(p, "^/+[A-Za-z]:")) return p.TrimStart('/');
            return p.StartsWith("/", StringComparison.Ordinal) ? "/" + p.TrimStart('/') : p;
        }
    }
}
