// Stand-in for Unity's WWW download, written for this project: a file: URL is read from disk, an
// http(s): URL is fetched with .NET's HttpClient. Either way the download is done no sooner than
// the next frame; error is null unless it failed.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly HttpClient s_client = new HttpClient();

        private readonly Task<byte[]> m_download;
        private readonly int m_startFrame = Time.s_frameCount;

        public WWW(string url)
        {
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    m_download = Task.FromResult(File.ReadAllBytes(uri.LocalPath));
                }
                else if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                {
                    m_download = s_client.GetByteArrayAsync(uri);
                }
                else
                {
                    throw new NotSupportedException("Unsupported URL: " + url);
                }
            }
            catch (Exception e)
            {
                m_download = Task.FromException<byte[]>(e);
            }
        }

        public bool isDone => Time.s_frameCount > m_startFrame && m_download.IsCompleted;

        public string error => !isDone || m_download.IsCompletedSuccessfully ? null : m_download.Exception?.GetBaseException().Message ?? "Download cancelled";

        public byte[] bytes
        {
            get
            {
                if (!isDone)
                {
                    throw new InvalidOperationException("WWW is not ready downloading yet");
                }
                return m_download.IsCompletedSuccessfully ? m_download.Result : new byte[0];
            }
        }
    }
}
