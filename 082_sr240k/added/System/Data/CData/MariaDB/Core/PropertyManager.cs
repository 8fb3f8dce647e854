using System;
using System.Collections.Generic;
using System.Globalization;
using EvdeFen.MariaDB;

namespace System.Data.CData.MariaDB.Core {
  /// <summary>
  /// The settings behind the public connection-string builder (MariaDBConnectionStringBuilder),
  /// each under its lower-case name without spaces ("maxrows") and its display name ("Max Rows").
  /// The settings the provider itself reads are kept by its own settings class
  /// (MariaDBConnectionProperties); the builder's others (caching, logging, firewall, OAuth,
  /// pooling, ...) are kept here as the settings catalogue (YYc) describes them, with the four
  /// pooling settings, Batch Size and the cache connection, which the catalogue does not hold.
  /// Create makes one for a platform ("ado" unless the connection string names another in its
  /// CDataApp setting, which is kept here too).
  /// </summary>
  internal sealed class PropertyManager {
    /// <summary>A setting kept here: its display name, type ("bool", "int", "string"), default and value.</summary>
    private sealed class Setting {
      public string DisplayName;
      public string Type;
      public object Default;
      public object Value;
    }

    /// <summary>The builder's settings that the catalogue does not hold: name, display name, type, default.</summary>
    private static readonly string[][] Unlisted = {
      new[] { "BatchSize", "Batch Size", "int", "0" },
      new[] { "CacheConnection", "Cache Connection", "string", "" },
      new[] { "CacheProvider", "Cache Provider", "string", "" },
      new[] { "ConnectionLifeTime", "Connection Life Time", "int", "0" },
      new[] { "PoolIdleTimeout", "Pool Idle Timeout", "int", "60" },
      new[] { "PoolMaxSize", "Pool Max Size", "int", "100" },
      new[] { "PoolMinSize", "Pool Min Size", "int", "1" },
      new[] { "PoolWaitTime", "Pool Wait Time", "int", "60" },
      new[] { "UseConnectionPooling", "Use Connection Pooling", "bool", "false" },
    };

    /// <summary>The catalogue's settings (of YYc) that the builder offers besides the provider's own.</summary>
    private static readonly string[] Listed = {
      "AutoCache", "CacheLocation", "CacheMetadata", "CacheTolerance", "FirewallPassword", "FirewallPort", "FirewallServer",
      "FirewallType", "FirewallUser", "InitiateOAuth", "Location", "Logfile", "LogModules", "MaxLogFileCount",
      "MaxLogFileSize", "OAuthAccessToken", "OAuthExpiresIn", "OAuthSettingsLocation", "OAuthTokenTimestamp",
      "OAuthVerifier", "Offline", "Other", "QueryPassthrough", "Readonly", "RTK", "SSLClientCert", "SSLClientCertPassword",
      "SSLClientCertSubject", "SSLClientCertType", "Tables", "Views",
    };

    private readonly string platform;
    private readonly MariaDBConnectionProperties own = new MariaDBConnectionProperties();
    private readonly KeyValueMap<string, Setting> others = new KeyValueMap<string, Setting>(StringComparer.OrdinalIgnoreCase);

    private PropertyManager(string platform) {
      this.platform = platform;
      string[] catalogue = sr240k.YYc.g.Fp();
      HashSet<string> listed = new HashSet<string>(Listed, StringComparer.OrdinalIgnoreCase);
      for (int at = 0; at + 3 < catalogue.Length; at += 19) {
        if (listed.Contains(catalogue[at])) Add(catalogue[at], catalogue[at + 1], catalogue[at + 2], catalogue[at + 3]);
      }
      foreach (string[] setting in Unlisted) Add(setting[0], setting[1], setting[2], setting[3]);
      // the platform a connection string names (read from it before it is parsed, by the builder's GetPlatform)
      Add("CDataApp", "CDataApp", "string", this.platform);
      Reset();
    }

    /// <summary>The settings of a platform ("ado" and the others take the same settings).</summary>
    public static PropertyManager Create(string platform) {
      return new PropertyManager(string.IsNullOrEmpty(platform) ? "ado" : platform);
    }

    /// <summary>Every setting back to its default.</summary>
    public void Reset() {
      own.ResetDefaults();
      foreach (Setting setting in others.Values) setting.Value = setting.Default;
    }

    /// <summary>A setting (by its display name or its name) back to its default; false for an unknown one.</summary>
    public bool Remove(string keyword) {
      string display = GetDisplayName(Key(keyword));
      if (own.ResetProperty(display)) return true;
      Setting setting;
      if (!others.TryGetValue(Key(keyword), out setting)) return false;
      setting.Value = setting.Default;
      return true;
    }

    /// <summary>The display names of the settings: the provider's own, then the others.</summary>
    public List<string> GetKeywords() {
      List<string> keywords = own.GetPropertyNames();
      foreach (Setting setting in others.Values) keywords.Add(setting.DisplayName);
      return keywords;
    }

    /// <summary>Whether a setting of this display name or name is kept.</summary>
    public bool ContainsKey(string keyword) {
      return own.IsKnownProperty(keyword) || others.ContainsKey(Key(keyword));
    }

    /// <summary>A setting's value by its lower-case name without spaces.</summary>
    public bool TryGetValue(string key, out object value) {
      if (own.TryGetValue(key, out value)) return true;
      Setting setting;
      if (!others.TryGetValue(Key(key), out setting)) return false;
      value = setting.Value;
      return true;
    }

    /// <summary>Sets a setting by its lower-case name without spaces; the value is converted to the setting's type.</summary>
    public bool TrySetValue(string key, object value) {
      if (own.TrySetValue(key, value)) return true;
      Setting setting;
      if (!others.TryGetValue(Key(key), out setting)) return false;
      setting.Value = Convert(setting.Type, value);
      return true;
    }

    /// <summary>The display name of a setting; "" for an unknown one.</summary>
    public string GetDisplayName(string key) {
      string display = own.GetDisplayName(key);
      if (!string.IsNullOrEmpty(display)) return display;
      Setting setting;
      return others.TryGetValue(Key(key), out setting) ? setting.DisplayName : "";
    }

    public bool AllowUserVariables { get { return Bool("allowuservariables"); } set { Set("allowuservariables", value); } }
    public string AuthScheme { get { return Text("authscheme"); } set { Set("authscheme", value); } }
    public bool AutoCache { get { return Bool("autocache"); } set { Set("autocache", value); } }
    public string AzureTenant { get { return Text("azuretenant"); } set { Set("azuretenant", value); } }
    public int BatchSize { get { return Int("batchsize"); } set { Set("batchsize", value); } }
    public string BrowsableSchemas { get { return Text("browsableschemas"); } set { Set("browsableschemas", value); } }
    public string CacheConnection { get { return Text("cacheconnection"); } set { Set("cacheconnection", value); } }
    public string CacheLocation { get { return Text("cachelocation"); } set { Set("cachelocation", value); } }
    public bool CacheMetadata { get { return Bool("cachemetadata"); } set { Set("cachemetadata", value); } }
    public string CacheProvider { get { return Text("cacheprovider"); } set { Set("cacheprovider", value); } }
    public int CacheTolerance { get { return Int("cachetolerance"); } set { Set("cachetolerance", value); } }
    public int ConnectionLifeTime { get { return Int("connectionlifetime"); } set { Set("connectionlifetime", value); } }
    public string Database { get { return Text("database"); } set { Set("database", value); } }
    public string Domain { get { return Text("domain"); } set { Set("domain", value); } }
    public string FirewallPassword { get { return Text("firewallpassword"); } set { Set("firewallpassword", value); } }
    public int FirewallPort { get { return Int("firewallport"); } set { Set("firewallport", value); } }
    public string FirewallServer { get { return Text("firewallserver"); } set { Set("firewallserver", value); } }
    public string FirewallType { get { return Text("firewalltype"); } set { Set("firewalltype", value); } }
    public string FirewallUser { get { return Text("firewalluser"); } set { Set("firewalluser", value); } }
    public string InitiateOAuth { get { return Text("initiateoauth"); } set { Set("initiateoauth", value); } }
    public string Location { get { return Text("location"); } set { Set("location", value); } }
    public string Logfile { get { return Text("logfile"); } set { Set("logfile", value); } }
    public string LogModules { get { return Text("logmodules"); } set { Set("logmodules", value); } }
    public int MaxLogFileCount { get { return Int("maxlogfilecount"); } set { Set("maxlogfilecount", value); } }
    public string MaxLogFileSize { get { return Text("maxlogfilesize"); } set { Set("maxlogfilesize", value); } }
    public int MaxRows { get { return Int("maxrows"); } set { Set("maxrows", value); } }
    public string NTLMVersion { get { return Text("ntlmversion"); } set { Set("ntlmversion", value); } }
    public string OAuthAccessToken { get { return Text("oauthaccesstoken"); } set { Set("oauthaccesstoken", value); } }
    public string OAuthClientId { get { return Text("oauthclientid"); } set { Set("oauthclientid", value); } }
    public string OAuthClientSecret { get { return Text("oauthclientsecret"); } set { Set("oauthclientsecret", value); } }
    public string OAuthExpiresIn { get { return Text("oauthexpiresin"); } set { Set("oauthexpiresin", value); } }
    public string OAuthSettingsLocation { get { return Text("oauthsettingslocation"); } set { Set("oauthsettingslocation", value); } }
    public string OAuthTokenTimestamp { get { return Text("oauthtokentimestamp"); } set { Set("oauthtokentimestamp", value); } }
    public string OAuthVerifier { get { return Text("oauthverifier"); } set { Set("oauthverifier", value); } }
    public bool Offline { get { return Bool("offline"); } set { Set("offline", value); } }
    public string Other { get { return Text("other"); } set { Set("other", value); } }
    public string Password { get { return Text("password"); } set { Set("password", value); } }
    public int PoolIdleTimeout { get { return Int("poolidletimeout"); } set { Set("poolidletimeout", value); } }
    public int PoolMaxSize { get { return Int("poolmaxsize"); } set { Set("poolmaxsize", value); } }
    public int PoolMinSize { get { return Int("poolminsize"); } set { Set("poolminsize", value); } }
    public int PoolWaitTime { get { return Int("poolwaittime"); } set { Set("poolwaittime", value); } }
    public string Port { get { return Text("port"); } set { Set("port", value); } }
    public bool QueryPassthrough { get { return Bool("querypassthrough"); } set { Set("querypassthrough", value); } }
    public bool Readonly { get { return Bool("readonly"); } set { Set("readonly", value); } }
    public bool ReplaceInvalidDatesWithNull { get { return Bool("replaceinvaliddateswithnull"); } set { Set("replaceinvaliddateswithnull", value); } }
    public string RTK { get { return Text("rtk"); } set { Set("rtk", value); } }
    public string Server { get { return Text("server"); } set { Set("server", value); } }
    public string ServerTimeZone { get { return Text("servertimezone"); } set { Set("servertimezone", value); } }
    public string SSHAuthMode { get { return Text("sshauthmode"); } set { Set("sshauthmode", value); } }
    public string SSHClientCert { get { return Text("sshclientcert"); } set { Set("sshclientcert", value); } }
    public string SSHClientCertPassword { get { return Text("sshclientcertpassword"); } set { Set("sshclientcertpassword", value); } }
    public string SSHClientCertSubject { get { return Text("sshclientcertsubject"); } set { Set("sshclientcertsubject", value); } }
    public string SSHClientCertType { get { return Text("sshclientcerttype"); } set { Set("sshclientcerttype", value); } }
    public string SSHPassword { get { return Text("sshpassword"); } set { Set("sshpassword", value); } }
    public string SSHPort { get { return Text("sshport"); } set { Set("sshport", value); } }
    public string SSHServer { get { return Text("sshserver"); } set { Set("sshserver", value); } }
    public string SSHServerFingerprint { get { return Text("sshserverfingerprint"); } set { Set("sshserverfingerprint", value); } }
    public string SSHUser { get { return Text("sshuser"); } set { Set("sshuser", value); } }
    public string SSLClientCert { get { return Text("sslclientcert"); } set { Set("sslclientcert", value); } }
    public string SSLClientCertPassword { get { return Text("sslclientcertpassword"); } set { Set("sslclientcertpassword", value); } }
    public string SSLClientCertSubject { get { return Text("sslclientcertsubject"); } set { Set("sslclientcertsubject", value); } }
    public string SSLClientCertType { get { return Text("sslclientcerttype"); } set { Set("sslclientcerttype", value); } }
    public string SSLServerCert { get { return Text("sslservercert"); } set { Set("sslservercert", value); } }
    public string Tables { get { return Text("tables"); } set { Set("tables", value); } }
    public int Timeout { get { return Int("timeout"); } set { Set("timeout", value); } }
    public bool UseConnectionPooling { get { return Bool("useconnectionpooling"); } set { Set("useconnectionpooling", value); } }
    public string User { get { return Text("user"); } set { Set("user", value); } }
    public bool UseSSH { get { return Bool("usessh"); } set { Set("usessh", value); } }
    public bool UseSSL { get { return Bool("usessl"); } set { Set("usessl", value); } }
    public string Verbosity { get { return Text("verbosity"); } set { Set("verbosity", value); } }
    public string Views { get { return Text("views"); } set { Set("views", value); } }
    public bool ZeroDatesToNull { get { return Bool("zerodatestonull"); } set { Set("zerodatestonull", value); } }

    private bool Bool(string key) {
      object value;
      TryGetValue(key, out value);
      return (bool)value;
    }

    private int Int(string key) {
      object value;
      TryGetValue(key, out value);
      return (int)value;
    }

    private string Text(string key) {
      object value;
      TryGetValue(key, out value);
      return (string)value;
    }

    private void Set(string key, object value) {
      TrySetValue(key, value);
    }

    private void Add(string name, string displayName, string type, string defaultText) {
      object initial = Convert(type, defaultText);
      others.Put(name, new Setting { DisplayName = displayName, Type = type, Default = initial, Value = initial });
    }

    /// <summary>A value as a setting of the type keeps it (as MariaDBConnectionProperties converts its own).</summary>
    private static object Convert(string type, object value) {
      switch (type) {
        case "bool": return global::System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        case "int": return global::System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
        default: return global::System.Convert.ToString(value, CultureInfo.InvariantCulture);
      }
    }

    /// <summary>A name without its blanks ("Max Rows" and "maxrows" name the same setting).</summary>
    private static string Key(string keyword) {
      return keyword == null ? "" : keyword.Replace(" ", "");
    }
  }
}
