using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using EvdeFen.Sql;

namespace sr240k {
  /// <summary>
  /// The settings of a web request: je its address, d the type it accepts, Yl the type of its body,
  /// P a header, YS its options (where a service's error replies keep their code and message, as
  /// Wr.rm sets them), RI the names whose values the log hides, Yf and Yp whether the request's and
  /// the reply's bodies are logged with those values hidden.
  /// </summary>
  internal sealed class qM {
    private readonly qED configuration;
    private readonly ILogger logger;
    private readonly CaseInsensitiveValues headers = new CaseInsensitiveValues();
    private readonly ItemList<string> hidden = new ItemList<string>();
    private qED options = OPL.Q();
    private string url;
    private string accept;
    private string contentType;
    private bool hideInRequest;
    private bool hideInReply;

    public qM(qED configuration, ILogger logger) {
      this.configuration = configuration;
      this.logger = logger;
    }

    public void je(string value) { url = value; }
    public void d(string value) { accept = value; }
    public void Yl(string value) { contentType = value; }
    public void P(string name, string value) { headers.S(name, value); }
    public void YS(qED value) { options = value ?? OPL.Q(); }
    public void Yf(bool value) { hideInRequest = value; }
    public void Yp(bool value) { hideInReply = value; }
    public ItemList<string> RI() { return hidden; }

    internal string Url { get { return url; } }
    internal string Accept { get { return accept; } }
    internal string ContentType { get { return contentType; } }
    internal CaseInsensitiveValues Headers { get { return headers; } }
    internal qED Options { get { return options; } }
    internal qED Configuration { get { return configuration; } }
    internal ILogger Logger { get { return logger; } }
    internal bool HideInRequest { get { return hideInRequest; } }
    internal bool HideInReply { get { return hideInReply; } }
  }

  /// <summary>
  /// A web request made from its settings: J sets its body, x adds a form value (the body is then
  /// the form, URL-encoded, unless J gave one), A lets it go.
  /// </summary>
  internal sealed class OZ {
    private readonly qM settings;
    private readonly List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
    private string body;

    public OZ(qM settings) {
      this.settings = settings;
    }

    public void J(string value) { body = value; }

    public void x(string name, string value) { form.Add(new KeyValuePair<string, string>(name, value)); }

    public void A() {
      form.Clear();
      body = null;
    }

    internal qM Settings { get { return settings; } }

    /// <summary>The body sent: the one given, else the form values (name=value&amp;..., each percent-encoded).</summary>
    internal string Body() {
      if (body != null) return body;
      StringBuilder text = new StringBuilder();
      foreach (KeyValuePair<string, string> pair in form) {
        if (text.Length > 0) text.Append('&');
        text.Append(Wr.Oz(pair.Key, true)).Append('=').Append(Wr.Oz(pair.Value, true));
      }
      return text.ToString();
    }
  }

  /// <summary>
  /// Sends web requests: t sends one with a method and gives the reply's text. A reply with an
  /// error status is read for the service's error code and message (at the paths the request's
  /// options name, in XML or JSON) and thrown as a YS.
  /// </summary>
  internal sealed class qJ {
    internal const string MessagePathsOption = "ErrorMessagePaths";
    internal const string CodePathsOption = "ErrorCodePaths";

    public string t(OZ request, string method) {
      qM settings = request.Settings;
      HttpWebRequest http = (HttpWebRequest)WebRequest.Create(settings.Url);
      http.Method = method;
      if (!Wr.ri(settings.Accept)) http.Accept = settings.Accept;
      foreach (string name in settings.Headers.Names()) {
        string value = Convert.ToString(settings.Headers.R(name), System.Globalization.CultureInfo.InvariantCulture);
        if (Wr.Ol(name, "Content-Type")) http.ContentType = value;
        else if (Wr.Ol(name, "Accept")) http.Accept = value;
        else http.Headers[name] = value;
      }
      string body = request.Body();
      Log(settings, "Request: " + method + " " + settings.Url + (body.Length > 0 ? " " + Hide(settings, body, settings.HideInRequest) : ""));
      try {
        if (body.Length > 0 || method == "POST" || method == "PUT") {
          if (!Wr.ri(settings.ContentType)) http.ContentType = settings.ContentType;
          byte[] bytes = Encoding.UTF8.GetBytes(body);
          http.ContentLength = bytes.Length;
          using (Stream output = http.GetRequestStream()) output.Write(bytes, 0, bytes.Length);
        }
        using (HttpWebResponse response = (HttpWebResponse)http.GetResponse()) {
          string text = Read(response);
          Log(settings, "Response: " + (int)response.StatusCode + " " + Hide(settings, text, settings.HideInReply));
          return text;
        }
      } catch (WebException ex) {
        HttpWebResponse response = ex.Response as HttpWebResponse;
        if (response == null) throw new YS("", ex.Message, ex);
        string text;
        using (response) text = Read(response);
        Log(settings, "Response: " + (int)response.StatusCode + " " + Hide(settings, text, settings.HideInReply));
        throw Error(settings, (int)response.StatusCode, text, ex);
      }
    }

    private static string Read(HttpWebResponse response) {
      using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) return reader.ReadToEnd();
    }

    /// <summary>The service's error in a reply: its code and message at the paths the options name; the status and text when they are not there.</summary>
    private static YS Error(qM settings, int status, string text, Exception inner) {
      string code = Find(text, settings.Options.Xm(CodePathsOption));
      string message = Find(text, settings.Options.Xm(MessagePathsOption));
      if (Wr.ri(message)) message = "The server answered " + status + ": " + text;
      return new YS(code ?? "", message, inner);
    }

    private static string Find(string text, string paths) {
      if (Wr.ri(paths) || Wr.ri(text)) return null;
      try {
        if (text.TrimStart().StartsWith("<", StringComparison.Ordinal)) {
          YXL xml = new YXL();
          xml.x(true);
          xml.xq(text);
          foreach (string path in paths.Split('|')) {
            if (xml.xI(path)) {
              xml.xx(path);
              return xml.f();
            }
          }
        } else {
          Oq json = new Oq();
          json.t(true);
          json.x(text);
          json.u();
          foreach (string path in paths.Split('|')) {
            if (json.I(path)) {
              json.H(path);
              return json.c();
            }
          }
        }
      } catch (AnX) {
        // a reply that is neither XML nor JSON holds no code or message
      }
      return null;
    }

    /// <summary>The text with the values of the hidden names (name=value, &lt;name&gt;value&lt;/name&gt;, "name":"value") replaced by "****", when hiding is on.</summary>
    private static string Hide(qM settings, string text, bool hide) {
      if (!hide || text == null) return text;
      string result = text;
      foreach (string name in settings.RI()) {
        result = System.Text.RegularExpressions.Regex.Replace(result, "(" + System.Text.RegularExpressions.Regex.Escape(name) + "=)[^&]*", "$1****");
        result = System.Text.RegularExpressions.Regex.Replace(result, "(<" + System.Text.RegularExpressions.Regex.Escape(name) + ">)[^<]*", "$1****");
        result = System.Text.RegularExpressions.Regex.Replace(result, "(\"" + System.Text.RegularExpressions.Regex.Escape(name) + "\"\\s*:\\s*\")[^\"]*", "$1****");
      }
      return result;
    }

    private static void Log(qM settings, string line) {
      ILogger logger = settings.Logger;
      if (logger != null && logger.IsEnabled(3, Http)) logger.Log(3, Http, line, new object[0]);
    }

    private static readonly SocketLogModules.Module Http = new SocketLogModules.Module("HTTP", null);
  }

  /// <summary>A new set of a request's options.</summary>
  internal static class OPL {
    public static qED Q() {
      return new qED(StringComparer.OrdinalIgnoreCase);
    }
  }

  /// <summary>
  /// An address: i its host ("" when the text is no URL), S its port, Q whether that port is the
  /// scheme's own (or none was given), C the text as given.
  /// </summary>
  internal sealed class WM {
    private readonly string text;
    private readonly Uri uri;

    public WM(string text) {
      this.text = text ?? "";
      Uri parsed;
      uri = Uri.TryCreate(this.text, UriKind.Absolute, out parsed) && !Wr.ri(parsed.Host) ? parsed : null;
    }

    public string i() { return uri == null ? "" : uri.Host; }

    public int S() {
      if (uri != null) return uri.Port;
      int colon = text.LastIndexOf(':');
      int port;
      return colon >= 0 && int.TryParse(text.Substring(colon + 1), out port) ? port : -1;
    }

    public bool Q() {
      if (uri != null) return uri.IsDefaultPort;
      int port = S();
      return port == -1 || port == 80 || port == 443;
    }

    public string C() { return text; }
  }

  /// <summary>Parses a URL (bp); S gives its path with its query ("/" when it has none).</summary>
  internal sealed class b {
    private string pathAndQuery = "/";

    public void bp(string url) {
      Uri parsed;
      if (Uri.TryCreate(url, UriKind.Absolute, out parsed)) {
        pathAndQuery = parsed.PathAndQuery;
      } else {
        int query = (url ?? "").IndexOf('?');
        pathAndQuery = url ?? "/";
        if (pathAndQuery.Length == 0 || query == 0) pathAndQuery = "/" + pathAndQuery;
      }
    }

    public string S() { return pathAndQuery; }
  }

  /// <summary>An error met while signing a request (its host could not be read).</summary>
  internal sealed class SI : Exception {
    public SI(Exception inner) : base(inner.Message, inner) {
    }
  }
}
