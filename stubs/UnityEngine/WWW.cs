// Stand-in for Unity's WWW and WWWForm: the request really goes out, in the background from the
// constructor, with no redirect followed. responseHeaders holds upper-case names, each value as it
// stands after the header's colon (leading space kept), and STATUS with the status line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Sends the request in the background as soon as the object is built, and counts it in
    /// InFlight so the engine loop can wait for it; text, error and responseHeaders fill in once
    /// the response ends, and isDone then turns true.
    /// </summary>
    public class WWW
    {
        /// <summary>
        /// Redirects are not followed in this stub, unlike Unity's WWW, which follows them.
        /// </summary>
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { AllowAutoRedirect = false, UseCookies = false }) { Timeout = TimeSpan.FromSeconds(20) };
        readonly Task sending;
        static int inFlight;
        internal static int InFlight => Volatile.Read(ref inFlight);

        public bool isDone => sending.IsCompleted;
        public string text { get; private set; } = string.Empty;
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Interlocked.Increment(ref inFlight);
            sending = Send(url, postData, headers ?? new Dictionary<string, string>());
        }

        async Task Send(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null) request.Content = new ByteArrayContent(postData);
                foreach (var header in headers)
                    if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                        request.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
                using var response = await client.SendAsync(request).ConfigureAwait(false);
                text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                responseHeaders["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                foreach (var header in response.Headers.Concat(response.Content.Headers))
                    responseHeaders[header.Key.ToUpperInvariant()] = " " + string.Join(", ", header.Value);
                if ((int)response.StatusCode >= 400) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (HttpRequestException e) when (e.InnerException is SocketException)
            {
                error = "Couldn't connect to host";
            }
            catch (TaskCanceledException)
            {
                error = "Connection timed out";
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finally
            {
                Interlocked.Decrement(ref inFlight);
            }
        }
    }

    public class WWWForm
    {
        readonly List<string> fields = new List<string>();

        public void AddField(string fieldName, string value) => fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? string.Empty));
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields));
        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
    }
}
