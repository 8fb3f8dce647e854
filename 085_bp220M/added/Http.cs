using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace bp220M
{
    /// <summary>Hears a response: each header (J) and the body's bytes (T, kind 1).</summary>
    internal interface IResponseListener
    {
        void J(string name, string value);

        void T(int kind, long position, int length, byte[] data);
    }

    /// <summary>Hears a response's status (ApiRequestRunner).</summary>
    internal interface IStatusListener
    {
    }

    /// <summary>Hears a response's parts (ApiRequestRunner).</summary>
    internal interface vd
    {
    }

    /// <summary>The settings of one HTTP request: URL, content type, accept, authorization.</summary>
    internal sealed class HttpRequestSettings
    {
        internal string Url;
        internal string ContentType;
        internal string Accept;
        internal string Authorization;
        private readonly vbm<string> hidden = new vbm<string>();

        /// <summary>Settings for the request the item describes (its "url").</summary>
        public HttpRequestSettings(ScriptItem item)
        {
            Url = item.HF("url");
        }

        /// <summary>(No effect here: the requests are not logged.)</summary>
        public void nG(bool value)
        {
        }

        /// <summary>(No effect here: the requests are not logged.)</summary>
        public void nQ(bool value)
        {
        }

        /// <summary>The response values kept out of logs.</summary>
        public vbm<string> PE()
        {
            return hidden;
        }

        public void nj(string authorization)
        {
            Authorization = authorization;
        }

        public void yp(string url)
        {
            Url = url;
        }

        public void nF(string contentType)
        {
            ContentType = contentType;
        }

        public void O(string accept)
        {
            Accept = accept;
        }
    }

    /// <summary>
    /// An HTTP client: sends the request its settings give (d GET, c POST, m DELETE, e PUT, with the body w set),
    /// hands the response's headers and body to the listener, and fails with eH on an error status.
    /// </summary>
    internal sealed class HttpRequestClient
    {
        private readonly HttpRequestSettings settings;
        private IResponseListener listener;
        private string body;
        private int status;
        internal string Text = "";

        public HttpRequestClient(HttpRequestSettings settings)
        {
            this.settings = settings;
        }

        public void B(IResponseListener listener)
        {
            this.listener = listener;
        }

        public void w(string data)
        {
            body = data;
        }

        public void d()
        {
            Send("GET");
        }

        public void c()
        {
            Send("POST");
        }

        public void m()
        {
            Send("DELETE");
        }

        public void e()
        {
            Send("PUT");
        }

        /// <summary>The status code of the last response.</summary>
        public int s()
        {
            return status;
        }

        /// <summary>Releases the client (each response is closed once read).</summary>
        public void v()
        {
        }

        private void Send(string method)
        {
            if (Ad.dw(settings.Url))
                throw ErrorMessageCatalog.K("500", "Those columns are required : {0}", "URL");
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(settings.Url);
            request.Method = method;
            if (settings.Accept != null) request.Accept = settings.Accept;
            if (settings.Authorization != null) request.Headers[HttpRequestHeader.Authorization] = settings.Authorization;
            if (body != null)
            {
                request.ContentType = settings.ContentType ?? "application/x-www-form-urlencoded";
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                using (Stream stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                response = ex.Response as HttpWebResponse;
                if (response == null)
                    throw new eH("500", ex.Message);
            }
            using (response)
            {
                status = (int)response.StatusCode;
                byte[] data;
                using (MemoryStream copy = new MemoryStream())
                {
                    response.GetResponseStream().CopyTo(copy);
                    data = copy.ToArray();
                }
                Text = Encoding.UTF8.GetString(data);
                if (listener != null)
                {
                    foreach (string name in response.Headers.AllKeys)
                        listener.J(name, response.Headers[name]);
                    // the body, then an empty piece that ends it
                    listener.T(1, 0, data.Length, data);
                    listener.T(1, data.Length, 0, new byte[0]);
                }
                if (status >= 400)
                    throw new eH(status.ToString(), "HTTP " + status + " " + response.StatusDescription);
            }
        }
    }

    /// <summary>Posts a client's request and gives the response text.</summary>
    internal sealed class HttpRequestSender
    {
        public string W(HttpRequestClient client)
        {
            client.c();
            return client.Text;
        }

        public string x(HttpRequestClient client)
        {
            return W(client);
        }
    }

    /// <summary>The kind of a value written into a JSON body.</summary>
    internal sealed class mT
    {
    }

    /// <summary>The value kinds of a JSON body: B a string, akd JSON text put in as it is.</summary>
    internal sealed class mr<T>
    {
        public static readonly mr<T> B = new mr<T>();
        public static readonly mr<T> akd = new mr<T>();
    }

    /// <summary>Builds a JSON body from values at paths ("/json/a/b").</summary>
    internal sealed class JsonBodyBuilder
    {
        private readonly JObject root = new JObject();

        public void O(string path, string value, mr<mT> kind)
        {
            string[] names = path.Substring("/json/".Length).Split('/');
            JObject parent = root;
            for (int index = 0; index < names.Length - 1; index++)
            {
                JObject child = parent[names[index]] as JObject;
                if (child == null)
                {
                    child = new JObject();
                    parent[names[index]] = child;
                }
                parent = child;
            }
            parent[names[names.Length - 1]] = kind == mr<mT>.akd ? JToken.Parse(value) : new JValue(value);
        }

        public override string ToString()
        {
            return root.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
