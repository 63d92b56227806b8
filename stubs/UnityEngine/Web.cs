// Stand-in for Unity's engine (UnityEngine), written for this project: WWWForm, building the body
// and headers of a form post (url-encoded, or multipart once it carries binary data).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<(string name, byte[] value, string fileName, string type)> m_fields = new List<(string, byte[], string, string)>();
        private readonly string m_boundary = "----StandInBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);

        public void AddField(string fieldName, string value) => m_fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, "text/plain; charset=\"utf-8\""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            m_fields.Add((fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        private bool ContainsFiles => m_fields.Exists(f => f.fileName != null);

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            { "Content-Type", ContainsFiles ? "multipart/form-data; boundary=\"" + m_boundary + "\"" : "application/x-www-form-urlencoded" }
        };

        public byte[] data
        {
            get
            {
                MemoryStream s = new MemoryStream();
                for (int i = 0; i < m_fields.Count; i++)
                {
                    var f = m_fields[i];
                    if (!ContainsFiles)
                    {
                        Write(s, (i > 0 ? "&" : "") + Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(f.value)));
                        continue;
                    }
                    Write(s, "--" + m_boundary + "\r\nContent-Type: " + f.type + "\r\nContent-disposition: form-data; name=\"" + f.name + "\""
                        + (f.fileName != null ? "; filename=\"" + f.fileName + "\"" : "") + "\r\n\r\n");
                    s.Write(f.value, 0, f.value.Length);
                    Write(s, "\r\n");
                }
                if (ContainsFiles)
                {
                    Write(s, "--" + m_boundary + "--\r\n");
                }
                return s.ToArray();
            }
        }

        private static void Write(Stream s, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            s.Write(b, 0, b.Length);
        }
    }
}
