using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace MailChimpConnector {
  /// <summary>
  /// The settings of an HTTP request, read from the operation's parameters: "user" and "password" (basic
  /// authentication), "timeout" (seconds, 0 for none), "proxy_server" and "proxy_port", "errormessagepath" (where an
  /// error answer carries its message); Wd sets the address, k the Authorization header.
  /// </summary>
  internal class HttpRequestSettings {
    internal readonly RequestParameters Parameters;
    internal string Url;
    internal string Authorization;

    public HttpRequestSettings(RequestParameters parameters) {
      Parameters = parameters;
    }

    public void Wd(string url) {
      Url = url;
    }

    public void k(string authorization) {
      Authorization = authorization;
    }
  }

  /// <summary>One HTTP request and its answer: x sets the body; a() is the answer's content type, L() its status.</summary>
  internal class HttpExchange {
    internal readonly HttpRequestSettings Settings;
    internal string Body;
    internal HttpWebResponse Response;

    public HttpExchange(HttpRequestSettings settings) {
      Settings = settings;
    }

    public void x(string body) {
      Body = body;
    }

    public string a() {
      return Response == null ? null : Response.ContentType;
    }

    public int L() {
      return Response == null ? 0 : (int)Response.StatusCode;
    }

    public void Y() {
      if (Response != null) {
        Response.Close();
      }
    }
  }

  /// <summary>
  /// Sends requests (a with a method, b as GET) and returns the answer's text. An error status throws a
  /// MailChimpException whose message is the status and the service's message; h() is then the error answer.
  /// </summary>
  internal class HttpRequestSender {
    private string errorText;

    public string b(HttpExchange request) {
      return a(request, "GET");
    }

    public string h() {
      return errorText;
    }

    public string a(HttpExchange request, string method) {
      HttpRequestSettings settings = request.Settings;
      RequestParameters parameters = settings.Parameters;
      HttpWebRequest web = (HttpWebRequest)WebRequest.Create(settings.Url);
      web.Method = method;
      int timeout = StringUtil.q(parameters.gg("timeout"), 60);
      web.Timeout = timeout <= 0 ? System.Threading.Timeout.Infinite : timeout * 1000;
      if (!StringUtil.oN(parameters.gg("proxy_server"))) {
        web.Proxy = new WebProxy(parameters.gg("proxy_server"), StringUtil.q(parameters.gg("proxy_port"), 80));
      }
      if (!StringUtil.oN(settings.Authorization)) {
        web.Headers[HttpRequestHeader.Authorization] = settings.Authorization;
      } else if (!StringUtil.oN(parameters.gg("user"))) {
        string pair = parameters.gg("user") + ":" + parameters.gg("password");
        web.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(pair));
      }
      web.Accept = "application/json";
      try {
        if (request.Body != null) {
          byte[] body = Encoding.UTF8.GetBytes(request.Body);
          web.ContentType = request.Body.StartsWith("{") || request.Body.StartsWith("[") ? "application/json" : "application/x-www-form-urlencoded";
          using (Stream stream = web.GetRequestStream()) {
            stream.Write(body, 0, body.Length);
          }
        }
        request.Response = (HttpWebResponse)web.GetResponse();
        return ReadText(request.Response);
      } catch (WebException ex) when (ex.Status == WebExceptionStatus.Timeout) {
        throw new ServiceTimeoutException("The request to [" + settings.Url + "] timed out.");
      } catch (WebException ex) when (ex.Response is HttpWebResponse) {
        request.Response = (HttpWebResponse)ex.Response;
        errorText = ReadText(request.Response);
        string message = (int)request.Response.StatusCode + " " + request.Response.StatusDescription;
        string detail = ErrorMessage(errorText, parameters.gg("errormessagepath"));
        throw new MailChimpException("HTTP", StringUtil.oN(detail) ? message : message + ": " + detail);
      } catch (WebException ex) {
        throw new MailChimpException("HTTP", ex.Message);
      }
    }

    private static string ReadText(HttpWebResponse response) {
      using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) {
        return reader.ReadToEnd();
      }
    }

    /// <summary>The first of the comma-separated paths that the JSON answer holds a value at.</summary>
    private static string ErrorMessage(string text, string paths) {
      JToken json = JsonPath.Parse(text);
      foreach (string path in StringUtil.tI(paths, true, ',')) {
        JToken value = JsonPath.Select(json, path);
        if (value is JValue) {
          return JsonPath.Text(value);
        }
      }
      return null;
    }
  }
}
