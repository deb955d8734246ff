// Stands in for the Unity engine: UnityWebRequest and its handlers, doing real HTTP with HttpClient off the frame loop.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;

        /// <summary>
        /// Does nothing, so the data stays set; in Unity, Dispose frees the handler's native
        /// memory.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;

        // The received body as UTF-8 text.
        public string text { get { return m_Data == null ? "" : Encoding.UTF8.GetString(m_Data); } }

        public void Dispose()
        {
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    // Done on the first frame after the response (or the failure) has arrived.
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// This shared client keeps HttpClient's default 100-second timeout, while a
        /// UnityWebRequest has no timeout unless its timeout property is set.
        /// </summary>
        static readonly HttpClient s_Client = new HttpClient();

        readonly string m_Url;
        readonly string m_Method;
        readonly List<KeyValuePair<string, string>> m_Headers = new List<KeyValuePair<string, string>>();
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        UnityWebRequestAsyncOperation m_Operation;
        Task<(long code, byte[] body, string error)> m_Task;

        public UnityWebRequest(string url, string method)
        {
            m_Url = url;
            m_Method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        public UploadHandler uploadHandler { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        // 0 until a response arrives.
        public long responseCode { get; private set; }

        // Null on success; the failure, or "HTTP/1.1 <code> <reason>" for an HTTP error.
        public string error { get; private set; }

        public void SetRequestHeader(string name, string value) { m_Headers.Add(new KeyValuePair<string, string>(name, value)); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null)
                throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be changed");
            m_Operation = new UnityWebRequestAsyncOperation();
            m_Task = Send(BuildMessage(), m_Cancel.Token);
            Engine.FrameUpdate += Poll;
            return m_Operation;
        }

        HttpRequestMessage BuildMessage()
        {
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(m_Method), m_Url);
            if (uploadHandler != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.m_Data ?? new byte[0]);
                message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            }
            foreach (KeyValuePair<string, string> header in m_Headers)
            {
                if (message.Headers.TryAddWithoutValidation(header.Key, header.Value) || message.Content == null)
                    continue;
                message.Content.Headers.Remove(header.Key);
                message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            return message;
        }

        static async Task<(long code, byte[] body, string error)> Send(HttpRequestMessage message, CancellationToken cancel)
        {
            try
            {
                using (message)
                using (HttpResponseMessage response = await s_Client.SendAsync(message, cancel).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync(cancel).ConfigureAwait(false);
                    int code = (int)response.StatusCode;
                    string error = code >= 400 ? "HTTP/1.1 " + code + " " + response.ReasonPhrase : null;
                    return (code, body, error);
                }
            }
            catch (OperationCanceledException) when (cancel.IsCancellationRequested)
            {
                return (0, null, "Request aborted");
            }
            catch (OperationCanceledException)
            {
                return (0, null, "Request timeout");
            }
            catch (HttpRequestException e)
            {
                return (0, null, e.HttpRequestError == HttpRequestError.NameResolutionError ? "Cannot resolve destination host" : "Cannot connect to destination host");
            }
            catch (Exception e)
            {
                return (0, null, e.Message);
            }
        }

        // On the frame loop: the results become visible together with isDone.
        void Poll()
        {
            if (!m_Task.IsCompleted)
                return;
            Engine.FrameUpdate -= Poll;
            (long code, byte[] body, string failure) = m_Task.Result;
            responseCode = code;
            error = failure;
            if (downloadHandler != null)
                downloadHandler.m_Data = body;
            m_Operation.progress = 1f;
            m_Operation.isDone = true;
        }

        // Aborts a request still under way.
        public void Dispose()
        {
            // This only cancels the send and leaves the handlers alone; Unity's Dispose also
            // disposes the handlers by default.
            m_Cancel.Cancel();
        }
    }
}
