// Plain stand-in for Unity's UnityWebRequest (UnityEngine.Networking): a real HTTP request made
// with HttpClient, which the coroutine that yields SendWebRequest() waits on.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly HttpRequestMessage request;
        long responseCode;

        UnityWebRequest(HttpMethod method, string url) { request = new HttpRequestMessage(method, url); }

        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string url) => new UnityWebRequest(HttpMethod.Get, url);

        public static UnityWebRequest Post(string url, WWWForm form) =>
            new UnityWebRequest(HttpMethod.Post, url) { request = { Content = new FormUrlEncodedContent(form.fields) } };

        public void SetRequestHeader(string name, string value) => request.Headers.TryAddWithoutValidation(name, value);

        /// <summary>
        /// Each call sends the same HttpRequestMessage, so a second call ends as a network error
        /// from HttpClient; Unity throws at once when a request is sent twice.
        /// </summary>
        public AsyncOperation SendWebRequest() => new AsyncOperation(Send());

        async Task Send()
        {
            try
            {
                var response = await client.SendAsync(request);
                responseCode = (long)response.StatusCode;
                downloadHandler.text = await response.Content.ReadAsStringAsync();
                if (isHttpError) error = $"HTTP/1.1 {responseCode} {response.ReasonPhrase}";
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
        }

        public void Dispose() => request.Dispose();
    }
}
