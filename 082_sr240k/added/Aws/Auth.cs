using System;
using System.Globalization;
using System.Text;
using EvdeFen.Sql;

namespace sr240k {
  /// <summary>
  /// A scheme of signing in (CognitoTokenProviderFactory, TemporaryCredentialProvider): Fr tells whether a connection uses it, Bs gives the
  /// provider that gets its tokens, BI the one that renews them (null where they are got again).
  /// </summary>
  internal interface OVb {
    IV Bs();
    IV BI();
    bool Fr(IDataConnection connection);
  }

  /// <summary>Gets a sign-in's tokens or credentials into a context (jW); FX names a next step (null: none).</summary>
  internal interface IV {
    void jW(qrJ context);
    string FX();
  }

  /// <summary>
  /// What a sign-in works on: kr a named object ("connection"), Xh the credentials as the
  /// connection gave them, XI the credentials the sign-in fills, Xk what it hands back (tokens,
  /// their lifetime); Xs keeps what it handed back: its values go into the credentials.
  /// </summary>
  internal sealed class qrJ {
    private readonly KeyValueMap<string, object> objects = new KeyValueMap<string, object>(StringComparer.OrdinalIgnoreCase);
    private readonly qED original;
    private readonly qED credentials = OPL.Q();
    private readonly qED output = OPL.Q();

    public qrJ(rr connection, qED original) {
      objects.Put("connection", connection);
      this.original = original ?? OPL.Q();
    }

    public object kr(string name) {
      object value;
      return objects.TryGetValue(name, out value) ? value : null;
    }

    public qED Xh() { return original; }
    public qED XI() { return credentials; }
    public qED Xk() { return output; }

    public void Xs() {
      Wr.lU(output, credentials, true);
    }
  }

  /// <summary>A catalogue of a language's messages (JapaneseMessageCatalog): VE gives a message in a language.</summary>
  internal interface qD {
    string VE(string language, string message);
  }

  /// <summary>
  /// The part's messages in the user's language: q is the language a catalogue translates into
  /// (Japanese), f gives a message from a catalogue in the current UI language with its values
  /// filled in, y makes it an error with a code.
  /// </summary>
  internal static class SE {
    public static readonly string q = "ja";

    public static string f(qD catalogue, string message, object[] args) {
      string text = catalogue.VE(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, message);
      return args == null || args.Length == 0 ? text : string.Format(CultureInfo.InvariantCulture, text, args);
    }

    public static YS y(qD catalogue, string code, string message, object[] args) {
      return new YS(code, f(catalogue, message, args));
    }
  }

  /// <summary>
  /// AWS temporary credentials from the Security Token Service: v tells whether a connection signs
  /// in with them (AuthScheme AwsIAMRoles or AwsMFA), w copies its AWS settings into credentials,
  /// K exchanges those for temporary credentials (AssumeRole with a RoleARN, else GetSessionToken)
  /// and puts them into the credentials (AccessKey, SecretKey, SecurityToken,
  /// CredentialsExpiration) and the context's output (credentialsexpiration).
  /// </summary>
  internal static class VKt {
    private static readonly string[] Settings = {
      "AccessKey", "SecretKey", "SecurityToken", "RoleARN", "ExternalId", "MfaSerialNumber", "MfaToken",
      "Region", "STSEndpointOverride", "TemporaryTokenDuration", "_role_session_name"
    };

    public static bool v(rr connection) {
      return Wr.Oy(new[] { "AwsIAMRoles", "AwsMFA" }, connection.GetConnectionProperty("AuthScheme"));
    }

    public static void w(qED credentials, rr connection) {
      foreach (string name in Settings) {
        string value = connection.GetConnectionProperty(name);
        if (!Wr.ri(value)) credentials.Ay(name, value);
      }
    }

    public static void K(qrJ context, rr connection, qED credentials) {
      StsTemporaryCredentials session = new StsTemporaryCredentials();
      session.Fetch(connection, credentials);
      credentials.Ay("AccessKey", session.getAccessKeyId());
      credentials.Ay("SecretKey", session.getSecretAccessKey());
      credentials.Ay("SecurityToken", session.getSessionToken());
      credentials.Ay("CredentialsExpiration", session.getExpiration());
      context.Xk().Ay("credentialsexpiration", session.getExpiration());
    }
  }

  /// <summary>
  /// The Security Token Service call behind VKt.K: AssumeRole (RoleArn, RoleSessionName, ExternalId)
  /// when the credentials name a role, else GetSessionToken; with an MFA device its serial number
  /// and token code; signed (AWS Signature Version 4) with the credentials' access and secret keys.
  /// </summary>
  internal sealed class StsTemporaryCredentials : STSGetSessionBase {
    private const string Version = "2011-06-15";
    private readonly StringBuilder form = new StringBuilder();

    public override void init(rr parameters, qED configuration) {
      form.Length = 0;
      string role = configuration.Xm("RoleARN");
      string action = Wr.ri(role) ? "GetSessionToken" : "AssumeRole";
      setAction(action);
      Add("Action", action);
      Add("Version", Version);
      if (!Wr.ri(role)) {
        Add("RoleArn", role);
        Add("RoleSessionName", RoleSessionName(configuration));
        Add("ExternalId", configuration.Xm("ExternalId"));
      }
      Add("DurationSeconds", configuration.Xm("TemporaryTokenDuration"));
      Add("SerialNumber", configuration.Xm("MfaSerialNumber"));
      Add("TokenCode", configuration.Xm("MfaToken"));
    }

    /// <summary>Sends the signed call and reads the credentials of its reply.</summary>
    public void Fetch(rr connection, qED configuration) {
      init(connection, configuration);
      prepare(connection, configuration);
      string accessKey = configuration.Xm("AccessKey");
      string secretKey = configuration.Xm("SecretKey");
      if (Wr.ri(accessKey)) throw new YS("", JapaneseMessageCatalog.d("An Access Key must be specified."));
      if (Wr.ri(secretKey)) throw new YS("", JapaneseMessageCatalog.d("A Secret Key must be specified."));
      string url = StsEndpoint(configuration, region);
      string body = form.ToString();
      CaseInsensitiveValues headers = new CaseInsensitiveValues();
      headers.S("content-type", "application/x-www-form-urlencoded; charset=utf-8");
      headers.S("x-amz-date", date.DB(""));
      string token = configuration.Xm("SecurityToken");
      if (!Wr.ri(token)) {
        headers.S("x-amz-security-token", token);
        request.P("x-amz-security-token", token);
      }
      string signingRegion = Wr.ri(region) ? AwsSignerUtils.DefaultRegion.e() : region;
      request.P("Authorization", AwsSignerUtils.FormatAwsAuthorization("sts", accessKey, secretKey, date, signingRegion, "POST", url, body, headers));
      sendRequest(request, "POST", body, null, true);
    }

    private void Add(string name, string value) {
      if (Wr.ri(value)) return;
      if (form.Length > 0) form.Append('&');
      form.Append(Wr.Oz(name, true)).Append('=').Append(Wr.Oz(value, true));
    }
  }
}
