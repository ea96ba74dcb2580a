// Stand-in for Unity's UnityEngine.Networking (UnityWebRequest, its handlers and async operation), WWW and WWWForm,
// with the members the game calls. Requests are real: HttpClient sends them on a background task, and the result
// is handed to the game between frames (in Input.EndFrame, on the frame loop's thread), when isDone turns true.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<string> names = new List<string>();
        readonly List<byte[]> contents = new List<byte[]>();
        readonly List<string> fileNames = new List<string>();
        readonly List<string> types = new List<string>();
        readonly string boundary;
        bool multipart;

        public WWWForm()
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            char[] b = new char[40];
            System.Random r = new System.Random();
            for (int i = 0; i < b.Length; i++)
            {
                b[i] = chars[r.Next(chars.Length)];
            }
            boundary = new string(b);
        }

        public void AddField(string fieldName, string value)
        {
            AddField(fieldName, value, Encoding.UTF8);
        }

        public void AddField(string fieldName, string value, Encoding e)
        {
            names.Add(fieldName);
            contents.Add(e.GetBytes(value ?? ""));
            fileNames.Add(null);
            types.Add("text/plain; charset=\"" + e.WebName + "\"");
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public void AddBinaryData(string fieldName, byte[] contents)
        {
            AddBinaryData(fieldName, contents, null, null);
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            AddBinaryData(fieldName, contents, fileName, null);
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            multipart = true;
            names.Add(fieldName);
            this.contents.Add(contents ?? new byte[0]);
            fileNames.Add(fileName ?? fieldName + ".dat");
            types.Add(mimeType ?? "application/octet-stream");
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = ContentType;
                return h;
            }
        }

        internal string ContentType
        {
            get
            {
                return multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded";
            }
        }

        // The body: url-encoded fields, or a multipart form once binary data was added.
        public byte[] data
        {
            get
            {
                if (!multipart)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < names.Count; i++)
                    {
                        if (i > 0)
                        {
                            sb.Append('&');
                        }
                        sb.Append(Uri.EscapeDataString(names[i])).Append('=')
                            .Append(Uri.EscapeDataString(Encoding.UTF8.GetString(contents[i])));
                    }
                    return Encoding.UTF8.GetBytes(sb.ToString());
                }
                List<byte> body = new List<byte>();
                for (int i = 0; i < names.Count; i++)
                {
                    StringBuilder part = new StringBuilder();
                    part.Append("--").Append(boundary).Append("\r\n");
                    part.Append("Content-Type: ").Append(types[i]).Append("\r\n");
                    part.Append("Content-disposition: form-data; name=\"").Append(names[i]).Append('"');
                    if (fileNames[i] != null)
                    {
                        part.Append("; filename=\"").Append(fileNames[i]).Append('"');
                    }
                    part.Append("\r\n\r\n");
                    body.AddRange(Encoding.UTF8.GetBytes(part.ToString()));
                    body.AddRange(contents[i]);
                    body.AddRange(Encoding.UTF8.GetBytes("\r\n"));
                }
                body.AddRange(Encoding.UTF8.GetBytes("--" + boundary + "--\r\n"));
                return body.ToArray();
            }
        }
    }

    // The old way to make a request: it starts when made, and a coroutine can yield it until it is done.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;
        readonly UnityWebRequestAsyncOperation operation;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            operation = request.SendWebRequest();
        }

        public WWW(string url, WWWForm form)
        {
            request = UnityWebRequest.Post(url, form);
            operation = request.SendWebRequest();
        }

        public WWW(string url, byte[] postData)
        {
            request = new UnityWebRequest(url, postData == null ? UnityWebRequest.kHttpVerbGET : UnityWebRequest.kHttpVerbPOST,
                new DownloadHandlerBuffer(), postData == null ? null : new UploadHandlerRaw(postData));
            operation = request.SendWebRequest();
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            request = new UnityWebRequest(url, postData == null ? UnityWebRequest.kHttpVerbGET : UnityWebRequest.kHttpVerbPOST,
                new DownloadHandlerBuffer(), postData == null ? null : new UploadHandlerRaw(postData));
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> h in headers)
                {
                    request.SetRequestHeader(h.Key, h.Value);
                }
            }
            operation = request.SendWebRequest();
        }

        public override bool keepWaiting
        {
            get { return !operation.isDone; }
        }

        public bool isDone
        {
            get { return operation.isDone; }
        }

        public float progress
        {
            get { return request.downloadProgress; }
        }

        public float uploadProgress
        {
            get { return request.uploadProgress; }
        }

        public string url
        {
            get { return request.url; }
        }

        // Null when the request succeeded, else the network error or the HTTP status ("404 Not Found").
        public string error
        {
            get
            {
                if (!isDone)
                {
                    return null;
                }
                if (request.error != null)
                {
                    return request.error;
                }
                return null;
            }
        }

        public string text
        {
            get { return isDone ? request.downloadHandler.text : ""; }
        }

        public byte[] bytes
        {
            get { return isDone ? request.downloadHandler.data : new byte[0]; }
        }

        public int bytesDownloaded
        {
            get { return bytes.Length; }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return request.GetResponseHeaders() ?? new Dictionary<string, string>(); }
        }

        public void Dispose()
        {
            request.Dispose();
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] received;
        internal bool finished;

        public bool isDone
        {
            get { return finished; }
        }

        public virtual byte[] data
        {
            get { return received; }
        }

        public virtual string text
        {
            // Always decodes as UTF-8 here, unlike Unity, which takes the charset from the
            // response's Content-Type header when one is given.
            get { return received == null ? null : Encoding.UTF8.GetString(received); }
        }

        public virtual void Dispose()
        {
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www)
        {
            return www.downloadHandler == null ? null : www.downloadHandler.text;
        }
    }

    public class UploadHandler : IDisposable
    {
        internal byte[] payload;

        public string contentType { get; set; }

        public byte[] data
        {
            get { return payload; }
        }

        public float progress { get; internal set; }

        public virtual void Dispose()
        {
        }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            payload = data;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }

        internal void Finish()
        {
            SetDone();
        }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbCREATE = "CREATE";
        public const string kHttpVerbDELETE = "DELETE";

        public enum Result
        {
            InProgress = 0,
            Success = 1,
            ConnectionError = 2,
            ProtocolError = 3,
            /// <summary>
            /// DataProcessingError is never set by this stub, since the received bytes are stored
            /// without any processing; Unity reports it when its download handler fails.
            /// </summary>
            DataProcessingError = 4
        }

        static readonly HttpClient client = new HttpClient();
        static readonly object pendingGate = new object();
        static readonly List<UnityWebRequest> finishedRequests = new List<UnityWebRequest>();

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
        Dictionary<string, string> responseHeaders;
        UnityWebRequestAsyncOperation operation;
        CancellationTokenSource cancel;
        string failure;
        Result outcome = Result.InProgress;
        long status;
        volatile bool sent;
        volatile bool completed;
        volatile bool abortRequested;

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }
        /// <summary>
        /// chunkedTransfer and redirectLimit are only stored and never reach the HttpClient
        /// request, so the client's own redirect rules apply, unlike Unity, which applies them.
        /// </summary>
        public bool chunkedTransfer { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public int redirectLimit { get; set; } = 32;

        public UnityWebRequest()
        {
            method = kHttpVerbGET;
        }

        public UnityWebRequest(string url) : this()
        {
            this.url = url;
        }

        public UnityWebRequest(string url, string method) : this(url)
        {
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
            : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Delete(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbDELETE);
        }

        public static UnityWebRequest Head(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbHEAD);
        }

        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        }

        public static UnityWebRequest Put(string uri, string bodyData)
        {
            return Put(uri, Encoding.UTF8.GetBytes(bodyData ?? ""));
        }

        // Sends the string url-escaped as a form body, as Unity's Post(string, string) does.
        public static UnityWebRequest Post(string uri, string postData)
        {
            byte[] body = Encoding.UTF8.GetBytes(string.IsNullOrEmpty(postData) ? "" : Uri.EscapeDataString(postData));
            UploadHandlerRaw upload = new UploadHandlerRaw(body);
            upload.contentType = "application/x-www-form-urlencoded";
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UploadHandlerRaw upload = new UploadHandlerRaw(formData == null ? new byte[0] : formData.data);
            upload.contentType = formData == null ? "application/x-www-form-urlencoded" : formData.ContentType;
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            WWWForm form = new WWWForm();
            if (formFields != null)
            {
                foreach (KeyValuePair<string, string> f in formFields)
                {
                    form.AddField(f.Key, f.Value);
                }
            }
            return Post(uri, form);
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s ?? "");
        }

        public static string UnEscapeURL(string s)
        {
            return Uri.UnescapeDataString(s ?? "");
        }

        public bool isDone
        {
            get { return operation != null && operation.isDone; }
        }

        public Result result
        {
            get { return isDone ? outcome : Result.InProgress; }
        }

        public bool isNetworkError
        {
            get { return result == Result.ConnectionError; }
        }

        public bool isHttpError
        {
            get { return result == Result.ProtocolError; }
        }

        public string error
        {
            get { return isDone ? failure : null; }
        }

        public long responseCode
        {
            get { return isDone ? status : 0; }
        }

        public float downloadProgress
        {
            // Steps through fixed values (0 before sending, 0.5 while in flight, 1 once done)
            // instead of the fraction of bytes received that Unity reports.
            get { return isDone ? 1f : (sent ? 0.5f : 0f); }
        }

        public float uploadProgress
        {
            // Jumps from 0 to 1 when the request finishes, unlike Unity, which tracks the bytes
            // sent.
            get { return isDone || completed ? 1f : 0f; }
        }

        public ulong downloadedBytes
        {
            get { return downloadHandler == null || downloadHandler.data == null ? 0UL : (ulong)downloadHandler.data.Length; }
        }

        public void SetRequestHeader(string name, string value)
        {
            // Any name and value are stored without checks, unlike Unity, which throws for some
            // reserved headers; a header that HttpClient refuses in BuildMessage is dropped
            // silently.
            requestHeaders[name] = value;
        }

        public string GetRequestHeader(string name)
        {
            string v;
            return requestHeaders.TryGetValue(name, out v) ? v : null;
        }

        public string GetResponseHeader(string name)
        {
            Dictionary<string, string> headers = GetResponseHeaders();
            if (headers == null)
            {
                return null;
            }
            foreach (KeyValuePair<string, string> h in headers)
            {
                if (string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    return h.Value;
                }
            }
            return null;
        }

        public Dictionary<string, string> GetResponseHeaders()
        {
            return isDone ? responseHeaders : null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            }
            operation = new UnityWebRequestAsyncOperation();
            operation.webRequest = this;
            cancel = new CancellationTokenSource();
            if (timeout > 0)
            {
                cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            }
            sent = true;
            HttpRequestMessage message;
            try
            {
                message = BuildMessage();
            }
            catch (Exception e)
            {
                Finished(Result.ConnectionError, e.Message, 0, null, null);
                return operation;
            }
            CancellationToken token = cancel.Token;
            Task.Run(() => Run(message, token));
            return operation;
        }

        public UnityWebRequestAsyncOperation Send()
        {
            return SendWebRequest();
        }

        public void Abort()
        {
            if (cancel != null && !completed)
            {
                abortRequested = true;
                cancel.Cancel();
            }
        }

        public void Dispose()
        {
            Abort();
            if (disposeDownloadHandlerOnDispose && downloadHandler != null)
            {
                downloadHandler.Dispose();
            }
            if (disposeUploadHandlerOnDispose && uploadHandler != null)
            {
                uploadHandler.Dispose();
            }
        }

        HttpRequestMessage BuildMessage()
        {
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), url);
            string contentType = null;
            foreach (KeyValuePair<string, string> h in requestHeaders)
            {
                if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    contentType = h.Value;
                }
                else
                {
                    message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            if (uploadHandler != null)
            {
                ByteArrayContent content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                string type = contentType ?? uploadHandler.contentType ?? "application/octet-stream";
                content.Headers.TryAddWithoutValidation("Content-Type", type);
                message.Content = content;
            }
            return message;
        }

        async Task Run(HttpRequestMessage message, CancellationToken token)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(message, token).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
                    {
                        headers[h.Key] = string.Join(", ", h.Value);
                    }
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
                    {
                        headers[h.Key] = string.Join(", ", h.Value);
                    }
                    int code = (int)response.StatusCode;
                    if (code >= 400)
                    {
                        Finished(Result.ProtocolError, "HTTP/1.1 " + code + " " + response.ReasonPhrase, code, headers, body);
                    }
                    else
                    {
                        Finished(Result.Success, null, code, headers, body);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Finished(Result.ConnectionError, abortRequested ? "Request aborted" : "Request timeout", 0, null, null);
            }
            catch (Exception e)
            {
                Exception inner = e.InnerException ?? e;
                Finished(Result.ConnectionError, inner.Message, 0, null, null);
            }
        }

        void Finished(Result result, string error, long code, Dictionary<string, string> headers, byte[] body)
        {
            outcome = result;
            failure = error;
            status = code;
            responseHeaders = headers;
            if (downloadHandler != null)
            {
                downloadHandler.received = body ?? new byte[0];
                downloadHandler.finished = true;
            }
            if (uploadHandler != null)
            {
                uploadHandler.progress = 1f;
            }
            completed = true;
            lock (pendingGate)
            {
                finishedRequests.Add(this);
            }
        }

        // Called between frames on the frame loop's thread: the requests that finished are marked done there, so
        // the game sees their results (and their completed callbacks run) on its own thread.
        internal static void DeliverFinished()
        {
            UnityWebRequest[] done;
            lock (pendingGate)
            {
                if (finishedRequests.Count == 0)
                {
                    return;
                }
                done = finishedRequests.ToArray();
                finishedRequests.Clear();
            }
            foreach (UnityWebRequest r in done)
            {
                r.operation.Finish();
            }
        }
    }
}
