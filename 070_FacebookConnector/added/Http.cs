using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace FacebookConnector {
  /// <summary>
  /// The settings of an HTTP request, read from the operation's parameters ("timeout" in seconds, "proxy_server" and
  /// "proxy_port", "errormessagepath" and "errorcodepath" for where an error answer carries its message and code):
  /// QX sets the address, a the accepted type, nP the content type; bk and ny and Qn (the name of a secret query
  /// parameter, kept out of error messages) are kept as given.
  /// </summary>
  internal class HttpRequest {
    internal readonly DataRow Parameters;
    internal string Url;
    internal string Accept;
    internal string ContentType;
    internal bool FollowRedirects;
    internal bool HideSecret;
    internal string SecretName;

    public HttpRequest(DataRow parameters) {
      Parameters = parameters;
    }

    public void QX(string url) {
      Url = url;
    }

    public void a(string accept) {
      Accept = accept;
    }

    public void nP(string contentType) {
      ContentType = contentType;
    }

    public void bk(bool followRedirects) {
      FollowRedirects = followRedirects;
    }

    public void ny(bool hideSecret) {
      HideSecret = hideSecret;
    }

    public void Qn(string name) {
      SecretName = name;
    }
  }

  /// <summary>One HTTP request and its answer: k sets a text body, M a binary one; t() are the answer's headers, O() closes it.</summary>
  internal class HttpPost {
    internal readonly HttpRequest Settings;
    internal byte[] Body;
    internal string Method;
    internal HttpWebResponse Response;
    private readonly NameValueCollection headers = new NameValueCollection();

    public HttpPost(HttpRequest settings) {
      Settings = settings;
    }

    public void k(string body) {
      Body = Encoding.UTF8.GetBytes(body);
    }

    public void M(byte[] body) {
      Body = body;
    }

    /// <summary>Sets the method the request is sent with.</summary>
    public void e(string method) {
      Method = method;
    }

    public NameValueCollection t() {
      return headers;
    }

    public void O() {
      if (Response != null) {
        Response.Close();
      }
    }

    internal void SetHeaders(WebHeaderCollection answer) {
      foreach (string name in answer.AllKeys) {
        headers.N(name, answer[name]);
      }
    }
  }

  /// <summary>
  /// Sends requests (K with a method, a as POST) and returns the answer's text. An error status throws a
  /// LookupException with the service's error code and message (read at the request's error paths).
  /// </summary>
  internal class HttpClient {
    public string a(HttpPost post) {
      return K(post, post.Method ?? "POST");
    }

    public string K(HttpPost post, string method) {
      HttpRequest settings = post.Settings;
      DataRow parameters = settings.Parameters;
      HttpWebRequest web = (HttpWebRequest)WebRequest.Create(settings.Url);
      web.Method = method;
      web.AllowAutoRedirect = settings.FollowRedirects;
      int timeout;
      if (int.TryParse(parameters.fg("timeout"), out timeout)) {
        web.Timeout = timeout <= 0 ? System.Threading.Timeout.Infinite : timeout * 1000;
      }
      if (!StringHelper.qP(parameters.fg("proxy_server"))) {
        int port;
        web.Proxy = new WebProxy(parameters.fg("proxy_server"), int.TryParse(parameters.fg("proxy_port"), out port) ? port : 80);
      }
      if (settings.Accept != null) {
        web.Accept = settings.Accept;
      }
      try {
        if (post.Body != null) {
          web.ContentType = settings.ContentType ?? "application/x-www-form-urlencoded";
          using (Stream stream = web.GetRequestStream()) {
            stream.Write(post.Body, 0, post.Body.Length);
          }
        }
        post.Response = (HttpWebResponse)web.GetResponse();
        post.SetHeaders(post.Response.Headers);
        return ReadText(post.Response);
      } catch (WebException ex) when (ex.Response is HttpWebResponse) {
        post.Response = (HttpWebResponse)ex.Response;
        post.SetHeaders(post.Response.Headers);
        string text = ReadText(post.Response);
        string code = First(text, parameters.fg("errorcodepath"));
        string message = First(text, parameters.fg("errormessagepath"));
        throw new LookupException(code ?? ((int)post.Response.StatusCode).ToString(),
          message ?? ((int)post.Response.StatusCode + " " + post.Response.StatusDescription));
      } catch (WebException ex) {
        throw new LookupException("HTTP", ex.Message, ex);
      }
    }

    private static string ReadText(HttpWebResponse response) {
      using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) {
        return reader.ReadToEnd();
      }
    }

    /// <summary>The value at the first of the comma-separated paths ("/json/error/message") that the JSON answer holds.</summary>
    private static string First(string text, string paths) {
      JToken json;
      try {
        json = AsyncRequest.Parse(text);
      } catch (LookupException) {
        return null;
      }
      foreach (string path in StringHelper.cW(paths, true)) {
        JToken value = AsyncRequest.Select(json, path);
        if (value is JValue) {
          return AsyncRequest.Text(value);
        }
      }
      return null;
    }
  }
}
