// Stand-in for the Unity engine (not Unity): UnityEngine.Networking.UnityWebRequest doing real HTTP through one
// shared HttpClient on a background task; the frame loop only polls isDone. Offline (internetReachability
// NotReachable) a request fails at once with a network error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityStub;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Performs a real HTTP exchange. The response body is read in chunks and the progress counters
    /// are updated with Interlocked, and the failure cases are mapped to Unity-style error strings.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        readonly string url, method;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        UnityWebRequestAsyncOperation operation;
        volatile bool done;
        long received, length = -1;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public static UnityWebRequest Get(string url) { return new UnityWebRequest(url, "GET") { downloadHandler = new DownloadHandlerBuffer() }; }

        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        /// <summary>Seconds; 0 waits for ever.</summary>
        public int timeout { get; set; }
        public bool isDone { get { return done; } }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        /// <summary>The share of the body read so far (0 while its length is unknown), 1 once done.</summary>
        public float downloadProgress
        {
            get
            {
                if (done) return 1;
                long n = Interlocked.Read(ref received), total = Interlocked.Read(ref length);
                return total > 0 ? (float)n / total : 0;
            }
        }

        public void SetRequestHeader(string name, string value) { headers[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            operation = new UnityWebRequestAsyncOperation(this);
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Fail("Cannot resolve destination host");
                done = true;
                return operation;
            }
            Interlocked.Increment(ref Engine.requestsInFlight);
            Task.Run(Run);
            return operation;
        }

        async Task Run()
        {
            var token = cancel.Token;
            using (var timer = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource())
            using (var linked = CancellationTokenSource.CreateLinkedTokenSource(token, timer.Token))
            {
                try
                {
                    var request = new HttpRequestMessage(new HttpMethod(method), url);
                    if (uploadHandler != null) request.Content = new ByteArrayContent(uploadHandler.data);
                    foreach (var h in headers)
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(h.Key);
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    using (var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, linked.Token))
                    {
                        responseCode = (long)response.StatusCode;
                        Interlocked.Exchange(ref length, response.Content.Headers.ContentLength ?? -1);
                        var body = new MemoryStream();
                        using (var stream = await response.Content.ReadAsStreamAsync(linked.Token))
                        {
                            var buffer = new byte[16384];
                            int n;
                            while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, linked.Token)) > 0)
                            {
                                body.Write(buffer, 0, n);
                                Interlocked.Add(ref received, n);
                            }
                        }
                        if (downloadHandler != null) downloadHandler.body = body.ToArray();
                        if (isHttpError) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                }
                catch (OperationCanceledException) when (token.IsCancellationRequested) { Fail("Request aborted"); }
                catch (OperationCanceledException) { Fail("Request timeout"); }
                catch (HttpRequestException e) when (e.InnerException is SocketException s && s.SocketErrorCode == SocketError.HostNotFound) { Fail("Cannot resolve destination host"); }
                catch (HttpRequestException) { Fail("Cannot connect to destination host"); }
                catch (Exception e) { Fail(e is IOException ? "Receiving data failed" : "Unknown Error"); }
                finally
                {
                    done = true;
                    Interlocked.Decrement(ref Engine.requestsInFlight);
                }
            }
        }

        void Fail(string message)
        {
            isNetworkError = true;
            responseCode = 0;
            error = message;
        }

        /// <summary>Aborts a request still in flight.</summary>
        public void Dispose()
        {
            if (!done) cancel.Cancel();
            downloadHandler?.Dispose();
            uploadHandler?.Dispose();
        }
    }

    /// <summary>Done when its request is.</summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; private set; }
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        public override bool isDone { get { return webRequest.isDone; } }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] body;
        public byte[] data { get { return body; } }
        public string text { get { return body == null ? null : Encoding.UTF8.GetString(body); } }
        public void Dispose() { body = null; }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler : IDisposable
    {
        internal byte[] data;
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }
}
