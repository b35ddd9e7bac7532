/*
 * Sends an HTTP POST synchronously but allows cancellation. The body is written on the calling
 * thread, and the response is awaited on a worker task that is polled every 100 ms; a cancelled
 * token aborts the request. Optional logging records the request and the response text.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ObviRio
{
    internal static class Http
    {
        /// <summary>
        /// Runs once before the class is first used and changes the process-wide TLS setting.
        /// </summary>
        static Http()
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// Cancellation raises OperationCanceledException. Failures inside GetResponse, such as an
        /// HTTP error status, arrive wrapped in an AggregateException from the wait. A null log
        /// turns logging off.
        /// </summary>
        public static string Post(string url, string postBody, CancellationToken cancellationToken,
            string contentType = "application/xml", string acceptType = "application/xml", Action<string> log = null)
        {
            var httpRequest = CreateHttpRequest(url, postBody, contentType, acceptType, out var postBodyBytes);
            log.Write($"POST Request: URL: '{url}', Body: {postBody}");

            cancellationToken.ThrowIfCancellationRequested();
            
            using (Stream requestStream = httpRequest.GetRequestStream())
                requestStream.Write(postBodyBytes, 0, postBodyBytes.Length);

            cancellationToken.ThrowIfCancellationRequested();

            var postResponseTask = Task.Run(() => GetResponseContent(httpRequest));

            // Polling lets a cancellation take effect within about 100 ms even while GetResponse
            // blocks; Abort releases the worker before the exception is thrown.
            while (!postResponseTask.Wait(100))
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    httpRequest.Abort();
                    cancellationToken.ThrowIfCancellationRequested();
                }
            }

            var responseContent = postResponseTask.Result;
            log.Write($"POST Response: {responseContent}{Environment.NewLine}");

            return responseContent;
        }

        private static HttpWebRequest CreateHttpRequest(string url, string postBody, string contentType,
            string acceptType, out byte[] postBodyBytes)
        {
            var request = (HttpWebRequest) WebRequest.Create(url);
            // ASCII encoding turns any non-ASCII character into '?', and ContentLength is taken
            // from these bytes so it matches what is written.
            postBodyBytes = Encoding.ASCII.GetBytes(postBody);
            request.Method = "POST";
            request.ContentType = contentType;
            request.ContentLength = postBodyBytes.Length;
            request.Accept = acceptType;
            return request;
        }

        private static string GetResponseContent(HttpWebRequest httpRequest)
        {
            using (var httpResponse = (HttpWebResponse) httpRequest.GetResponse())
            {
                return ReadStreamToEnd(httpResponse);
            }
        }

        private static string ReadStreamToEnd(HttpWebResponse httpResponse)
        {
            using (var dataStream = GetHttpResponseStream(httpResponse))
            using (var reader = new StreamReader(dataStream))
            {
                return reader.ReadToEnd();
            }
        }

        private static Stream GetHttpResponseStream(HttpWebResponse httpResponse)
        {
            var dataStream = httpResponse.GetResponseStream();
            // A missing stream is reported as an exception rather than returned as null.
            if (dataStream == null)
                throw new ApplicationException("Couldn't obtain the response stream");
            return dataStream;
        }

        private static void Write(this Action<string> log, string message)
        {
            log?.Invoke(message);
        }
    }
}
