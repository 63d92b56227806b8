// Stand-in for the Parse Unity SDK's ParseFile: a named file with a URL once saved (to the
// in-memory server, which only makes up its URL); written for this project, not the SDK's code.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseFile
    {
        private readonly byte[] m_data;

        public ParseFile(string name, byte[] data, string mimeType = null)
        {
            Name = name;
            MimeType = mimeType;
            m_data = data;
        }

        // Host/tests: a file already on the server at url.
        public ParseFile(string name, Uri url, string mimeType = null)
        {
            Name = name;
            Url = url;
            MimeType = mimeType;
        }

        public string Name { get; private set; }
        public string MimeType { get; private set; }
        public Uri Url { get; private set; }

        public bool IsDirty
        {
            get { return Url == null; }
        }

        // Host/tests: the bytes given to the constructor (null for a file made from a URL).
        public byte[] GetBytes()
        {
            return m_data;
        }

        public Task SaveAsync()
        {
            return SaveAsync(CancellationToken.None);
        }

        public Task SaveAsync(CancellationToken cancellationToken)
        {
            if (Url == null)
            {
                Url = new Uri("https://files.parse.invalid/" + Guid.NewGuid().ToString("N") + "/" + Uri.EscapeDataString(Name ?? "file"));
            }
            return Task.CompletedTask;
        }

        public override string ToString()
        {
            return "[ParseFile: Name=" + Name + ", Url=" + Url + "]";
        }
    }
}
