// Stand-in for UnityEngine.Networking (UnityWebRequest, UnityWebRequestTexture,
// DownloadHandlerTexture). It really fetches, but only local files and servers on this machine
// (loopback); any other host fails as on a device without a network.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Builds requests whose SendWebRequest reads a relative or file URL before returning and
    /// fetches a loopback URL in the background, then marks the returned operation done.
    /// </summary>
    public class DownloadHandler
    {
        public byte[] data;
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public static Texture2D GetContent(UnityWebRequest request)
        {
            var tex = new Texture2D(2, 2);
            tex.LoadImage(request.downloadHandler.data);
            return tex;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest
    {
        public string url;
        public int timeout;
        public string error;
        public long responseCode;
        public bool isNetworkError, isHttpError;
        public DownloadHandler downloadHandler = new DownloadHandler();

        public UnityWebRequest(string url) { this.url = url; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            var uri = new Uri(url, UriKind.RelativeOrAbsolute);
            // A local file is read at once; a server on this machine answers in the background.
            Func<Task> fetch = async () =>
            {
                try
                {
                    if (!uri.IsAbsoluteUri || uri.IsFile) downloadHandler.data = File.ReadAllBytes(uri.IsAbsoluteUri ? uri.LocalPath : url);
                    else if (!uri.IsLoopback) throw new IOException("Cannot resolve destination host");
                    else
                    {
                        // A timeout of 0 or less becomes 30 seconds here, while the engine treats
                        // 0 as no timeout.
                        using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(timeout > 0 ? timeout : 30) };
                        var response = await http.GetAsync(uri);
                        responseCode = (long)response.StatusCode;
                        isHttpError = !response.IsSuccessStatusCode;
                        if (isHttpError) error = "HTTP " + responseCode;
                        downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                    }
                }
                catch (Exception ex) { isNetworkError = true; error = ex.Message; }
                op.progress = 1f;
                op.isDone = true;
            };
            if (!uri.IsAbsoluteUri || uri.IsFile) fetch().Wait();
            else Task.Run(fetch);
            return op;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string url) => new UnityWebRequest(url) { downloadHandler = new DownloadHandlerTexture() };
    }
}
