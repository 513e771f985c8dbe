// A plain stand-in for the Unity engine's web requests, not the engine itself: Send makes a real
// HTTP GET and is done when it returns.
using System;
using System.Net.Http;

namespace UnityEngine.Experimental.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequest
    {
        /// <summary>
        /// Requests here give up after ten seconds and then set isError, while Unity's web request
        /// has no timeout by default.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly string url;

        UnityWebRequest(string url) { this.url = url; }

        public bool isError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        public AsyncOperation Send()
        {
            try
            {
                using (HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Get, url)))
                {
                    downloadHandler.text = System.Text.Encoding.UTF8.GetString(response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
                }
            }
            catch (Exception e)
            {
                isError = true;
                error = e.Message;
            }
            return new AsyncOperation { isDone = true };
        }
    }
}
