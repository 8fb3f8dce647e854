/*
 * Writes a hand-built HTTP/1.1 request over a TcpClient wrapped in an SslStream restricted to TLS
 * 1.2, then returns the raw response text, status line and headers included. The constructor
 * stores the URL, derives the host from it and keeps the payload, cookies, content type and port.
 * GetResponse connects, authenticates, sends the text from GetRequest and reads until the server
 * closes the connection. A new instance is needed for each different request, but GetResponse
 * opens a new connection on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Text;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Web
{
    /// <summary>
    /// Sends a web request over a secure https connection using low level TCP sockets and SSL streams.
    /// </summary>
    public class SecureSocketWebRequest
    {
        /// <summary>
        /// Socket send and receive timeouts in milliseconds.
        /// </summary>
        private const int SEND_TIMEOUT = 60000;
        private const int RECEIVE_TIMEOUT = 60000;

        private readonly int _port;
        private readonly string _targetUrl;
        private readonly string _targetHost;
        private readonly string _payload;
        private readonly string _contentType;
        private readonly Dictionary<string, string> _cookies;

        /// <summary>
        /// The targetUrl must be absolute, as new Uri throws on a relative one. Port defaults to
        /// 443 regardless of any port in the URL.
        /// </summary>
        public SecureSocketWebRequest(string targetUrl, string payload = null, Dictionary<string, string> cookies = null, string contentType = null, int port = 443)
        {
            ErrorHandling.CheckForNull("targetUrl", targetUrl);

            _targetUrl = targetUrl;
            _targetHost = new Uri(targetUrl).Host;
            _payload = payload;
            _cookies = cookies;
            _contentType = contentType;
            _port = port;
        }

        /// <summary>
        /// Gets the response for the web request created.
        /// </summary>
        public string GetResponse()
        {
            using (var client = new TcpClient())
            {
                client.SendTimeout = SEND_TIMEOUT;
                client.ReceiveTimeout = RECEIVE_TIMEOUT;

                // Connects to the host from the URL on _port, not on the URL's own port.
                client.Connect(_targetHost, _port);

                using (var networkStream = client.GetStream())
                using (var stream = new SslStream(networkStream, true, null, null))
                {
                    // The host name is used for certificate name checks with default validation,
                    // and no client certificates are sent.
                    stream.AuthenticateAsClient(_targetHost, null, SslProtocols.Tls12, false);

                    SendRequest(stream);

                    return GetResponse(stream);
                }
            }
        }

        private void SendRequest(Stream sslStream)
        {
            ErrorHandling.CheckForNull("sslStream", sslStream);

            var request = Encoding.UTF8.GetBytes(GetRequest());
            sslStream.Write(request, 0, request.Length);
            sslStream.Flush();
        }

        private static string GetResponse(Stream sslStream)
        {
            ErrorHandling.CheckForNull("sslStream", sslStream);

            string response;

            // ReadToEnd returns only when the server closes the connection. The receive timeout
            // limits how long a server that keeps the connection open can stall it.
            using (var reader = new StreamReader(sslStream, Encoding.UTF8))
            {
                response = reader.ReadToEnd();
            }

            // Only this exact HTTP/1.1 500 status line throws; every other status is returned as
            // text.
            if (response.StartsWith("HTTP/1.1 500 Internal Server Error"))
            {
                throw new Exception("The last SecureSocketWebRequest got an 'Internal Server Error (500)'. Details: " + response);
            }

            Logger.Write(LoggingLevel.Verbose, "Got WebRequest response: {0}", response);

            return response;
        }

        private string GetRequest()
        {
            // An empty payload still yields GET, but because it is not null a Content-Length of 0
            // and an empty body line are written.
            var verb = string.IsNullOrEmpty(_payload) ? "GET" : "POST";

            var builder = new StringBuilder();
            // The request line carries the full URL, not just the path.
            builder.AppendLine(string.Format("{0} {1} HTTP/1.1", verb, _targetUrl));
            builder.AppendLine(string.Format("Host: {0}", _targetHost));
            // Asks the server to close the connection after replying, which ends the ReadToEnd in
            // GetResponse.
            builder.AppendLine("Connection: close");
            builder.AppendLine("User-Agent: Mozilla/5.0 (Windows NT 6.1; WOW64; rv:22.0) Gecko/20100101 Firefox/22.0");
            builder.AppendLine("Accept: text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8");
            builder.AppendLine("Accept-Language: en-US,en;q=0.8");

            if (_payload != null)
            {
                // Counts UTF-8 bytes, matching how the request is encoded when sent; the
                // trailing newline AppendLine adds after the body is not counted.
                builder.AppendLine("Content-Length: " + Encoding.UTF8.GetByteCount(_payload));
            }

            if (_cookies != null)
            {
                // Each cookie becomes "name=value;", joined by spaces: {a:1, b:2} gives "Cookie:
                // a=1; b=2;". An empty dictionary still writes a bare "Cookie: " line.
                builder.AppendLine("Cookie: " + string.Join(" ", GetCookiesList(_cookies)));
            }                
         
            if (!string.IsNullOrEmpty(_contentType))
            {
                builder.AppendLine("Content-Type: " + _contentType);
            }

            // The blank line ends the header block; the payload, if any, follows it.
            builder.AppendLine();

            if (_payload != null)
            {
                builder.AppendLine(_payload);
            }

            var request = builder.ToString();

            Logger.Write(LoggingLevel.Verbose, "Sending {0} WebRequest to '{1}'", verb, _targetUrl);

            return request;
        }

        private static string[] GetCookiesList(Dictionary<string, string> cookies)
        {
            return cookies.Select(keyValuePair => keyValuePair.Key + "=" + keyValuePair.Value + ";").ToArray();
        }
    }
}
