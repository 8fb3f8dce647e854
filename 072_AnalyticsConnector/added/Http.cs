using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace AnalyticsConnector {
  /// <summary>Takes the records a JsonResponseReader reads: each one as the context's current item, then all of them.</summary>
  internal interface ResponseListener {
    void HandleError(IExecutionContext context);

    void OnRowsLoaded(ObjectList<JsonRecord> rows);
  }

  /// <summary>Takes the record a ResponseProcessor reads, as the context's current item.</summary>
  internal interface IResultSink {
    void MapResponseFields(IExecutionContext context);
  }

  /// <summary>Takes a response as an HttpRequestSender receives it: its headers, then its body (kind 1).</summary>
  internal interface IResultHandler {
    void OnResponseHeader(string name, string value);

    void OnResponseData(int kind, long length, int count, byte[] data);
  }

  /// <summary>Told when the service answers with an error status (400 and up).</summary>
  internal interface IErrorHandler {
    void OnHttpError(string statusLine, int statusCode, string reason);
  }

  /// <summary>
  /// A request to the service: its address (af), content type (Ec), headers (Q; t sets Authorization), the paths of
  /// the message in an error answer (Q()) and the settings of the operation (timeout, seconds).
  /// </summary>
  internal class HttpRequestBuilder {
    internal readonly JsonRecord Settings;
    internal string Url;
    internal string ContentType;
    internal readonly List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();
    private readonly ObjectList<string> errorPaths = new ObjectList<string>();

    public HttpRequestBuilder(JsonRecord settings) {
      Settings = settings;
    }

    public void af(string url) {
      Url = url;
    }

    public void Ec(string contentType) {
      ContentType = contentType;
    }

    public void Q(string name, string value) {
      Headers.Add(new KeyValuePair<string, string>(name, value));
    }

    public void t(string authorization) {
      Q("Authorization", authorization);
    }

    public ObjectList<string> Q() {
      return errorPaths;
    }
  }

  /// <summary>
  /// Sends a request (y: GET; v: POST with the body c sets) and hands the answer to its listener (T): the headers,
  /// an error status, then the body. An error status ends in an ApiException ("404 Not Found").
  /// </summary>
  internal class HttpRequestSender {
    private readonly HttpRequestBuilder request;
    private IResultHandler listener;
    private string body;

    public HttpRequestSender(HttpRequestBuilder request) {
      this.request = request;
    }

    public void T(IResultHandler listener) {
      this.listener = listener;
    }

    public void c(string body) {
      this.body = body;
    }

    public void y() {
      Send("GET");
    }

    public void v() {
      Send("POST");
    }

    /// <summary>Ends the request (its answer was read whole).</summary>
    public void s() {
    }

    /// <summary>Sends the request and gives the answer's status, reason and body.</summary>
    internal string Send(string method) {
      HttpWebRequest web = (HttpWebRequest)WebRequest.Create(request.Url);
      web.Method = method;
      int timeout = ConnectionStringParser2.M(request.Settings == null ? null : request.Settings.mP("timeout"), 60);
      if (timeout > 0) {
        web.Timeout = timeout * 1000;
      }
      if (!ConnectionStringParser2.fS(request.ContentType)) {
        web.ContentType = request.ContentType;
      }
      foreach (KeyValuePair<string, string> header in request.Headers) {
        if (ConnectionStringParser2.yi(header.Key, "Content-Type")) {
          web.ContentType = header.Value;
        } else {
          web.Headers[header.Key] = header.Value;
        }
      }
      if (method == "POST") {
        byte[] data = Encoding.UTF8.GetBytes(body ?? "");
        web.ContentLength = data.Length;
        using (Stream stream = web.GetRequestStream()) {
          stream.Write(data, 0, data.Length);
        }
      }
      HttpWebResponse response;
      try {
        response = (HttpWebResponse)web.GetResponse();
      } catch (WebException ex) {
        response = ex.Response as HttpWebResponse;
        if (response == null) {
          throw new ApiException("500", "The request to " + request.Url + " failed: " + ex.Message, ex);
        }
      }
      using (response) {
        int status = (int)response.StatusCode;
        string reason = response.StatusDescription;
        byte[] content;
        using (Stream stream = response.GetResponseStream())
        using (MemoryStream copy = new MemoryStream()) {
          stream.CopyTo(copy);
          content = copy.ToArray();
        }
        if (listener != null) {
          foreach (string name in response.Headers.AllKeys) {
            listener.OnResponseHeader(name, response.Headers[name]);
          }
          if (status >= 400 && listener is IErrorHandler) {
            ((IErrorHandler)listener).OnHttpError(status + " " + reason, status, reason);
          }
          listener.OnResponseData(1, content.Length, 1, content);
        }
        string text = Encoding.UTF8.GetString(content);
        if (status >= 400) {
          throw new ApiException(ConnectionStringParser2.fP(status), status + " " + reason + ErrorMessage(text));
        }
        return text;
      }
    }

    /// <summary>The message an error answer gives at the request's error paths (", message"), or "".</summary>
    private string ErrorMessage(string text) {
      try {
        JToken root = JsonResponseReader.Parse(text);
        foreach (string path in request.Q()) {
          JToken node = root;
          foreach (string step in path.Split('/')) {
            if (step.Length > 0 && step != "json") {
              node = node is JObject ? ((JObject)node)[step] : null;
            }
          }
          if (node is JValue) {
            return ": " + node;
          }
        }
      } catch (Exception) {
      }
      return "";
    }
  }

  /// <summary>Sends a request and gives the answer's body (u with a method, A: GET).</summary>
  internal class HttpExecutor {
    public string u(HttpRequestSender sender, string method) {
      return sender.Send(method);
    }

    public string A(HttpRequestSender sender) {
      return u(sender, "GET");
    }
  }
}
