/*
 * Holds one set of connection settings as typed values and exposes them by keyword through the
 * HubBase overrides. Open and HasKey write the same default for each keyword. GetKeys lists thirty
 * spaced display names, and Delete and GetString accept a name in either its compact or its spaced
 * form. TryGet and TrySet compare against the lowercase compact form, and TrySet converts incoming
 * objects with System.Convert to string, int or bool before storing them. Publish copies each
 * value, rendered with ToString, into a SettingsDictionary only for keywords it does not already
 * hold, so entries placed there earlier are kept.
 */
namespace SquareConnector {
  using System;
  using System.Collections.Generic;
  /// <summary>
  /// Every keyword is tied to one property, and that pairing is repeated by hand in Open, HasKey,
  /// TryGet, TrySet and Publish, while the names alone appear in GetKeys, Delete and GetString.
  /// Adding or renaming a keyword means editing all eight members in step. For example, "Firewall
  /// Port" pairs with RetryCount and "Timeout" pairs with Counter in each of them.
  /// </summary>
  internal sealed class ConnectionSettings : HubBase {
    /// <summary>
    /// Writes the starting value of every property, one assignment per keyword, in the same order
    /// as GetKeys. Most strings start empty; the exceptions are the fixed texts "NONE", "BASIC",
    /// "AUTO" and "v1". HasKey writes these same values, so a default changed here must also be
    /// changed there to keep the two in step.
    /// </summary>
    public override void Open() {
      this.LocalPath = "";
      this.Password = "";
      // The int properties start at 0, -1, 80 and 60, for the "Firewall Port", "Max Rows", "Proxy
      // Port" and "Timeout" keywords. Publish later writes them with int.ToString, so -1 appears
      // as "-1".
      this.RetryCount = 0;
      this.DatabaseName = "";
      // RemoteUrl holds the "Firewall Type" value and starts at the text "NONE" rather than empty,
      // so Publish writes "NONE" unless TrySet stored something else.
      this.RemoteUrl = "NONE";
      this.UserAgent = "";
      this.SchemaName = "";
      this.FilterExpression = "";
      this.TableName = "";
      // MaxBatchSize, read and written under the "maxrows" keyword, starts negative. TrySet stores
      // whatever Convert.ToInt32 returns, so other negative values can also end up here.
      this.MaxBatchSize = -1;
      this.ContentType = "";
      this.Host = "";
      this.Location = "";
      this.QueryText = "";
      this.FormatName = "BASIC";
      // Of the two bool properties, IsSecure (keyword "Proxy Auto Detect") starts true and
      // IsStrict (keyword "Use Sandbox") starts false. Publish renders them as "True" and "False".
      this.IsSecure = true;
      this.Zone = "";
      this.NodeLabel = "";
      this.Attempts = 80;
      this.NamePrefix = "";
      this.PrefixPath = "AUTO";
      this.Tag = "";
      this.ClientId = "";
      this.Context = "v1";
      this.Region = "";
      this.Subject = "";
      this.Counter = 60;
      this.KeyName = "";
      this.IsStrict = false;
      this.JoinExpression = "";
    }
    /// <summary>
    /// Matches name against each spaced keyword through KeyComparer. On the first match it puts
    /// that keyword's property back to the value Open gives it and returns true; for example,
    /// "Proxy Port" sets Attempts back to 80. Only the spaced form is tested here, so the compact
    /// "ProxyPort" matches only if KeyComparer treats the two as equal. A name that matches nothing
    /// changes no state and returns false.
    /// </summary>
    public override bool HasKey(string name) {
      // A Compare result of 0 is the only test of a match; nonzero results of either sign are
      // treated alike.
      if ((this.KeyComparer.Compare(name, "Browsable Schemas") == 0)) {
        this.LocalPath = "";
        return true;
      }
      if ((this.KeyComparer.Compare(name, "Firewall Password") == 0)) {
        this.Password = "";
        return true;
      }
      if ((this.KeyComparer.Compare(name, "Firewall Port") == 0)) {
        this.RetryCount = 0;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "Firewall Server") == 0)) {
        this.DatabaseName = "";
        return true;
      }
      if ((this.KeyComparer.Compare(name, "Firewall Type") == 0)) {
        this.RemoteUrl = "NONE";
        return true;
      }
      if ((this.KeyComparer.Compare(name, "Firewall User") == 0)) {
        this.UserAgent = "";
        return true;
      }
      if ((this.KeyComparer.Compare(name, "Location") == 0)) {
        this.SchemaName = "";
        return true;
      }
      if ((this.KeyComparer.Compare(name, "Location Id") == 0)) {
        this.FilterExpression = "";
        return true;
      }
      if ((this.KeyComparer.Compare(name, "Log Modules") == 0)) {
        this.TableName = "";
        return true;
      }
      if ((this.KeyComparer.Compare(name, "Max Rows") == 0)) {
        this.MaxBatchSize = -1;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "OAuth Access Token") == 0)) {
        this.ContentType = "";
        return true;
      }
      if ((this.KeyComparer.Compare(name, "OAuth Client Id") == 0)) {
        this.Host = "";
        return true;
      }
      if ((this.KeyComparer.Compare(name, "OAuth Client Secret") == 0)) {
        this.Location = "";
        return true;
      }
      if ((this.KeyComparer.Compare(name, "Other") == 0)) {
        this.QueryText = "";
        return true;
      }
      if ((this.KeyComparer.Compare(name, "Proxy Auth Scheme") == 0)) {
        this.FormatName = "BASIC";
        return true;
      }
      // Resetting restores true rather than false, so after this call TryGet("proxyautodetect")
      // yields a boxed true.
      if ((this.KeyComparer.Compare(name, "Proxy Auto Detect") == 0)) {
        this.IsSecure = true;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "Proxy Exceptions") == 0)) {
        this.Zone = "";
        return true;
      }
      if ((this.KeyComparer.Compare(name, "Proxy Password") == 0)) {
        this.NodeLabel = "";
        return true;
      }
      if ((this.KeyComparer.Compare(name, "Proxy Port") == 0)) {
        this.Attempts = 80;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "Proxy Server") == 0)) {
        this.NamePrefix = "";
        return true;
      }
      if ((this.KeyComparer.Compare(name, "Proxy SSL Type") == 0)) {
        this.PrefixPath = "AUTO";
        return true;
      }
      if ((this.KeyComparer.Compare(name, "Proxy User") == 0)) {
        this.Tag = "";
        return true;
      }
      if ((this.KeyComparer.Compare(name, "Pseudo Columns") == 0)) {
        this.ClientId = "";
        return true;
      }
      if ((this.KeyComparer.Compare(name, "Schema") == 0)) {
        this.Context = "v1";
        return true;
      }
      if ((this.KeyComparer.Compare(name, "SSL Server Cert") == 0)) {
        this.Region = "";
        return true;
      }
      if ((this.KeyComparer.Compare(name, "Tables") == 0)) {
        this.Subject = "";
        return true;
      }
      // Counter goes back to 60, the same value Open gives it, and Publish would then write "60".
      if ((this.KeyComparer.Compare(name, "Timeout") == 0)) {
        this.Counter = 60;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "User Defined Views") == 0)) {
        this.KeyName = "";
        return true;
      }
      if ((this.KeyComparer.Compare(name, "Use Sandbox") == 0)) {
        this.IsStrict = false;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "Views") == 0)) {
        this.JoinExpression = "";
        return true;
      }
      // Reached only when no keyword matched; every property is left as it was.
      return false;
    }
    /// <summary>
    /// Builds a new list on each call, so callers may add to it or remove from it without affecting
    /// later calls or this object.
    /// </summary>
    public override System.Collections.Generic.List<string> GetKeys() {
      System.Collections.Generic.List<string> keys = new System.Collections.Generic.List<string>();
      // The thirty names are the spaced display forms, in the same order that Open, HasKey,
      // TryGet, TrySet and Publish use. GetString returns names from this same set.
      keys.Add("Browsable Schemas");
      keys.Add("Firewall Password");
      keys.Add("Firewall Port");
      keys.Add("Firewall Server");
      keys.Add("Firewall Type");
      keys.Add("Firewall User");
      keys.Add("Location");
      keys.Add("Location Id");
      keys.Add("Log Modules");
      keys.Add("Max Rows");
      keys.Add("OAuth Access Token");
      keys.Add("OAuth Client Id");
      keys.Add("OAuth Client Secret");
      keys.Add("Other");
      keys.Add("Proxy Auth Scheme");
      keys.Add("Proxy Auto Detect");
      keys.Add("Proxy Exceptions");
      keys.Add("Proxy Password");
      keys.Add("Proxy Port");
      keys.Add("Proxy Server");
      keys.Add("Proxy SSL Type");
      keys.Add("Proxy User");
      keys.Add("Pseudo Columns");
      keys.Add("Schema");
      keys.Add("SSL Server Cert");
      keys.Add("Tables");
      keys.Add("Timeout");
      keys.Add("User Defined Views");
      keys.Add("Use Sandbox");
      keys.Add("Views");
      return keys;
    }
    /// <summary>
    /// Tests name against the compact form, e.g. "ProxySSLType", and then the spaced form, e.g.
    /// "Proxy SSL Type", returning true on the first match. No property is changed or cleared on
    /// any path, so a later TryGet still returns the stored value. The result only reports whether
    /// the name is one of the known keywords.
    /// </summary>
    public override bool Delete(string name) {
      if (((this.KeyComparer.Compare(name, "BrowsableSchemas") == 0) 
            || (this.KeyComparer.Compare(name, "Browsable Schemas") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "FirewallPassword") == 0) 
            || (this.KeyComparer.Compare(name, "Firewall Password") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "FirewallPort") == 0) 
            || (this.KeyComparer.Compare(name, "Firewall Port") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "FirewallServer") == 0) 
            || (this.KeyComparer.Compare(name, "Firewall Server") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "FirewallType") == 0) 
            || (this.KeyComparer.Compare(name, "Firewall Type") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "FirewallUser") == 0) 
            || (this.KeyComparer.Compare(name, "Firewall User") == 0))) {
        return true;
      }
      // For one-word keywords such as "Location", the compact and spaced forms are the same text,
      // so both sides of the test compare against one string.
      if (((this.KeyComparer.Compare(name, "Location") == 0) 
            || (this.KeyComparer.Compare(name, "Location") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "LocationId") == 0) 
            || (this.KeyComparer.Compare(name, "Location Id") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "LogModules") == 0) 
            || (this.KeyComparer.Compare(name, "Log Modules") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "MaxRows") == 0) 
            || (this.KeyComparer.Compare(name, "Max Rows") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "OAuthAccessToken") == 0) 
            || (this.KeyComparer.Compare(name, "OAuth Access Token") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "OAuthClientId") == 0) 
            || (this.KeyComparer.Compare(name, "OAuth Client Id") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "OAuthClientSecret") == 0) 
            || (this.KeyComparer.Compare(name, "OAuth Client Secret") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "Other") == 0) 
            || (this.KeyComparer.Compare(name, "Other") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "ProxyAuthScheme") == 0) 
            || (this.KeyComparer.Compare(name, "Proxy Auth Scheme") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "ProxyAutoDetect") == 0) 
            || (this.KeyComparer.Compare(name, "Proxy Auto Detect") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "ProxyExceptions") == 0) 
            || (this.KeyComparer.Compare(name, "Proxy Exceptions") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "ProxyPassword") == 0) 
            || (this.KeyComparer.Compare(name, "Proxy Password") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "ProxyPort") == 0) 
            || (this.KeyComparer.Compare(name, "Proxy Port") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "ProxyServer") == 0) 
            || (this.KeyComparer.Compare(name, "Proxy Server") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "ProxySSLType") == 0) 
            || (this.KeyComparer.Compare(name, "Proxy SSL Type") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "ProxyUser") == 0) 
            || (this.KeyComparer.Compare(name, "Proxy User") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "PseudoColumns") == 0) 
            || (this.KeyComparer.Compare(name, "Pseudo Columns") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "Schema") == 0) 
            || (this.KeyComparer.Compare(name, "Schema") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "SSLServerCert") == 0) 
            || (this.KeyComparer.Compare(name, "SSL Server Cert") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "Tables") == 0) 
            || (this.KeyComparer.Compare(name, "Tables") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "Timeout") == 0) 
            || (this.KeyComparer.Compare(name, "Timeout") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "UserDefinedViews") == 0) 
            || (this.KeyComparer.Compare(name, "User Defined Views") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "UseSandbox") == 0) 
            || (this.KeyComparer.Compare(name, "Use Sandbox") == 0))) {
        return true;
      }
      if (((this.KeyComparer.Compare(name, "Views") == 0) 
            || (this.KeyComparer.Compare(name, "Views") == 0))) {
        return true;
      }
      // Unknown names fall through to false with no state touched.
      return false;
    }
    /// <summary>
    /// Compares name against the lowercase compact forms, e.g. "firewallport". On a match it boxes
    /// the property into value and returns true. Int and bool properties come back as a boxed int
    /// or bool, not as strings, so callers must cast or convert by type. For example, after Open,
    /// "maxrows" yields a boxed -1 and "proxyautodetect" yields a boxed true. Whether
    /// "FirewallPort" or "Firewall Port" also matches depends on KeyComparer, since only the
    /// lowercase text is tested.
    /// </summary>
    public override bool TryGet(string name, out object value) {
      // value is set to null first because an out parameter must be assigned on every path,
      // including the false return at the end.
      value = null;
      if ((this.KeyComparer.Compare(name, "browsableschemas") == 0)) {
        value = this.LocalPath;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "firewallpassword") == 0)) {
        value = this.Password;
        return true;
      }
      // The "firewallport" value is RetryCount, an int, so this branch yields a boxed Int32, which
      // is 0 after Open.
      if ((this.KeyComparer.Compare(name, "firewallport") == 0)) {
        value = this.RetryCount;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "firewallserver") == 0)) {
        value = this.DatabaseName;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "firewalltype") == 0)) {
        value = this.RemoteUrl;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "firewalluser") == 0)) {
        value = this.UserAgent;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "location") == 0)) {
        value = this.SchemaName;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "locationid") == 0)) {
        value = this.FilterExpression;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "logmodules") == 0)) {
        value = this.TableName;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "maxrows") == 0)) {
        value = this.MaxBatchSize;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "oauthaccesstoken") == 0)) {
        value = this.ContentType;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "oauthclientid") == 0)) {
        value = this.Host;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "oauthclientsecret") == 0)) {
        value = this.Location;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "other") == 0)) {
        value = this.QueryText;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "proxyauthscheme") == 0)) {
        value = this.FormatName;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "proxyautodetect") == 0)) {
        value = this.IsSecure;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "proxyexceptions") == 0)) {
        value = this.Zone;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "proxypassword") == 0)) {
        value = this.NodeLabel;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "proxyport") == 0)) {
        value = this.Attempts;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "proxyserver") == 0)) {
        value = this.NamePrefix;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "proxyssltype") == 0)) {
        value = this.PrefixPath;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "proxyuser") == 0)) {
        value = this.Tag;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "pseudocolumns") == 0)) {
        value = this.ClientId;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "schema") == 0)) {
        value = this.Context;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "sslservercert") == 0)) {
        value = this.Region;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "tables") == 0)) {
        value = this.Subject;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "timeout") == 0)) {
        value = this.Counter;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "userdefinedviews") == 0)) {
        value = this.KeyName;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "usesandbox") == 0)) {
        value = this.IsStrict;
        return true;
      }
      if ((this.KeyComparer.Compare(name, "views") == 0)) {
        value = this.JoinExpression;
        return true;
      }
      // With no match, value keeps the null it was given at the start.
      return false;
    }
    /// <summary>
    /// Mirrors TryGet, with the same lowercase keys and the same properties in the same order. Each
    /// branch converts value with System.Convert to the property's type and returns true; a name
    /// that matches nothing stores nothing and returns false. A conversion error is not caught, so
    /// it leaves the method as an exception rather than a false return. In that case the property
    /// keeps its old value, because the assignment never runs.
    /// </summary>
    public override bool TrySet(string name, object value) {
      if ((this.KeyComparer.Compare(name, "browsableschemas") == 0)) {
        // Convert.ToString gives an empty string for a null value, so a string property set here
        // holds text, never null, when Publish later calls ToString on it. An int 5 passed here
        // becomes "5".
        this.LocalPath = System.Convert.ToString(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "firewallpassword") == 0)) {
        this.Password = System.Convert.ToString(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "firewallport") == 0)) {
        // Convert.ToInt32 parses strings with the current culture. "8080" gives 8080 and null
        // gives 0. "abc" throws FormatException, and "3000000000" throws OverflowException because
        // it exceeds Int32.MaxValue, 2147483647.
        this.RetryCount = System.Convert.ToInt32(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "firewallserver") == 0)) {
        this.DatabaseName = System.Convert.ToString(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "firewalltype") == 0)) {
        this.RemoteUrl = System.Convert.ToString(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "firewalluser") == 0)) {
        this.UserAgent = System.Convert.ToString(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "location") == 0)) {
        this.SchemaName = System.Convert.ToString(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "locationid") == 0)) {
        this.FilterExpression = System.Convert.ToString(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "logmodules") == 0)) {
        this.TableName = System.Convert.ToString(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "maxrows") == 0)) {
        // A double is rounded to the nearest integer, with halves going to the even neighbour,
        // rather than being truncated; for example, 2.5 gives 2 and 3.5 gives 4.
        this.MaxBatchSize = System.Convert.ToInt32(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "oauthaccesstoken") == 0)) {
        this.ContentType = System.Convert.ToString(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "oauthclientid") == 0)) {
        this.Host = System.Convert.ToString(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "oauthclientsecret") == 0)) {
        this.Location = System.Convert.ToString(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "other") == 0)) {
        this.QueryText = System.Convert.ToString(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "proxyauthscheme") == 0)) {
        this.FormatName = System.Convert.ToString(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "proxyautodetect") == 0)) {
        // Convert.ToBoolean accepts a bool, a number (nonzero gives true) or the strings "True"
        // and "False" in any letter case, with surrounding spaces allowed. A string such as "1" or
        // "yes" throws FormatException, and null gives false.
        this.IsSecure = System.Convert.ToBoolean(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "proxyexceptions") == 0)) {
        this.Zone = System.Convert.ToString(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "proxypassword") == 0)) {
        this.NodeLabel = System.Convert.ToString(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "proxyport") == 0)) {
        // Attempts takes the "proxyport" value under the same Convert.ToInt32 rules as
        // "firewallport": "8080" gives 8080, and text beyond the Int32 range throws
        // OverflowException.
        this.Attempts = System.Convert.ToInt32(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "proxyserver") == 0)) {
        this.NamePrefix = System.Convert.ToString(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "proxyssltype") == 0)) {
        this.PrefixPath = System.Convert.ToString(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "proxyuser") == 0)) {
        this.Tag = System.Convert.ToString(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "pseudocolumns") == 0)) {
        this.ClientId = System.Convert.ToString(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "schema") == 0)) {
        this.Context = System.Convert.ToString(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "sslservercert") == 0)) {
        this.Region = System.Convert.ToString(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "tables") == 0)) {
        this.Subject = System.Convert.ToString(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "timeout") == 0)) {
        // Counter holds the "timeout" value as a plain int. Nothing here limits its range, so 0 or
        // a negative number is stored as given.
        this.Counter = System.Convert.ToInt32(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "userdefinedviews") == 0)) {
        this.KeyName = System.Convert.ToString(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "usesandbox") == 0)) {
        // IsStrict takes the "usesandbox" value. The string "false" stores false; the string "0"
        // throws, while the int 0 stores false.
        this.IsStrict = System.Convert.ToBoolean(value);
        return true;
      }
      if ((this.KeyComparer.Compare(name, "views") == 0)) {
        this.JoinExpression = System.Convert.ToString(value);
        return true;
      }
      // Unknown names return false without touching any property.
      return false;
    }
    /// <summary>
    /// Turns either the compact or the spaced form of a keyword into its spaced display form; for
    /// example, "OAuthClientId" and "OAuth Client Id" both give "OAuth Client Id". The returned
    /// text is always one of the GetKeys names, so it can be passed back to HasKey, which compares
    /// spaced forms.
    /// </summary>
    public override string GetString(string name) {
      if (((this.KeyComparer.Compare(name, "BrowsableSchemas") == 0) 
            || (this.KeyComparer.Compare(name, "Browsable Schemas") == 0))) {
        return "Browsable Schemas";
      }
      if (((this.KeyComparer.Compare(name, "FirewallPassword") == 0) 
            || (this.KeyComparer.Compare(name, "Firewall Password") == 0))) {
        return "Firewall Password";
      }
      if (((this.KeyComparer.Compare(name, "FirewallPort") == 0) 
            || (this.KeyComparer.Compare(name, "Firewall Port") == 0))) {
        return "Firewall Port";
      }
      if (((this.KeyComparer.Compare(name, "FirewallServer") == 0) 
            || (this.KeyComparer.Compare(name, "Firewall Server") == 0))) {
        return "Firewall Server";
      }
      if (((this.KeyComparer.Compare(name, "FirewallType") == 0) 
            || (this.KeyComparer.Compare(name, "Firewall Type") == 0))) {
        return "Firewall Type";
      }
      if (((this.KeyComparer.Compare(name, "FirewallUser") == 0) 
            || (this.KeyComparer.Compare(name, "Firewall User") == 0))) {
        return "Firewall User";
      }
      if (((this.KeyComparer.Compare(name, "Location") == 0) 
            || (this.KeyComparer.Compare(name, "Location") == 0))) {
        return "Location";
      }
      if (((this.KeyComparer.Compare(name, "LocationId") == 0) 
            || (this.KeyComparer.Compare(name, "Location Id") == 0))) {
        return "Location Id";
      }
      if (((this.KeyComparer.Compare(name, "LogModules") == 0) 
            || (this.KeyComparer.Compare(name, "Log Modules") == 0))) {
        return "Log Modules";
      }
      if (((this.KeyComparer.Compare(name, "MaxRows") == 0) 
            || (this.KeyComparer.Compare(name, "Max Rows") == 0))) {
        return "Max Rows";
      }
      if (((this.KeyComparer.Compare(name, "OAuthAccessToken") == 0) 
            || (this.KeyComparer.Compare(name, "OAuth Access Token") == 0))) {
        return "OAuth Access Token";
      }
      if (((this.KeyComparer.Compare(name, "OAuthClientId") == 0) 
            || (this.KeyComparer.Compare(name, "OAuth Client Id") == 0))) {
        return "OAuth Client Id";
      }
      if (((this.KeyComparer.Compare(name, "OAuthClientSecret") == 0) 
            || (this.KeyComparer.Compare(name, "OAuth Client Secret") == 0))) {
        return "OAuth Client Secret";
      }
      if (((this.KeyComparer.Compare(name, "Other") == 0) 
            || (this.KeyComparer.Compare(name, "Other") == 0))) {
        return "Other";
      }
      if (((this.KeyComparer.Compare(name, "ProxyAuthScheme") == 0) 
            || (this.KeyComparer.Compare(name, "Proxy Auth Scheme") == 0))) {
        return "Proxy Auth Scheme";
      }
      if (((this.KeyComparer.Compare(name, "ProxyAutoDetect") == 0) 
            || (this.KeyComparer.Compare(name, "Proxy Auto Detect") == 0))) {
        return "Proxy Auto Detect";
      }
      if (((this.KeyComparer.Compare(name, "ProxyExceptions") == 0) 
            || (this.KeyComparer.Compare(name, "Proxy Exceptions") == 0))) {
        return "Proxy Exceptions";
      }
      if (((this.KeyComparer.Compare(name, "ProxyPassword") == 0) 
            || (this.KeyComparer.Compare(name, "Proxy Password") == 0))) {
        return "Proxy Password";
      }
      if (((this.KeyComparer.Compare(name, "ProxyPort") == 0) 
            || (this.KeyComparer.Compare(name, "Proxy Port") == 0))) {
        return "Proxy Port";
      }
      if (((this.KeyComparer.Compare(name, "ProxyServer") == 0) 
            || (this.KeyComparer.Compare(name, "Proxy Server") == 0))) {
        return "Proxy Server";
      }
      // An acronym keeps its capitals in both forms, so "ProxySSLType" maps to "Proxy SSL Type".
      if (((this.KeyComparer.Compare(name, "ProxySSLType") == 0) 
            || (this.KeyComparer.Compare(name, "Proxy SSL Type") == 0))) {
        return "Proxy SSL Type";
      }
      if (((this.KeyComparer.Compare(name, "ProxyUser") == 0) 
            || (this.KeyComparer.Compare(name, "Proxy User") == 0))) {
        return "Proxy User";
      }
      if (((this.KeyComparer.Compare(name, "PseudoColumns") == 0) 
            || (this.KeyComparer.Compare(name, "Pseudo Columns") == 0))) {
        return "Pseudo Columns";
      }
      if (((this.KeyComparer.Compare(name, "Schema") == 0) 
            || (this.KeyComparer.Compare(name, "Schema") == 0))) {
        return "Schema";
      }
      if (((this.KeyComparer.Compare(name, "SSLServerCert") == 0) 
            || (this.KeyComparer.Compare(name, "SSL Server Cert") == 0))) {
        return "SSL Server Cert";
      }
      if (((this.KeyComparer.Compare(name, "Tables") == 0) 
            || (this.KeyComparer.Compare(name, "Tables") == 0))) {
        return "Tables";
      }
      if (((this.KeyComparer.Compare(name, "Timeout") == 0) 
            || (this.KeyComparer.Compare(name, "Timeout") == 0))) {
        return "Timeout";
      }
      if (((this.KeyComparer.Compare(name, "UserDefinedViews") == 0) 
            || (this.KeyComparer.Compare(name, "User Defined Views") == 0))) {
        return "User Defined Views";
      }
      if (((this.KeyComparer.Compare(name, "UseSandbox") == 0) 
            || (this.KeyComparer.Compare(name, "Use Sandbox") == 0))) {
        return "Use Sandbox";
      }
      if (((this.KeyComparer.Compare(name, "Views") == 0) 
            || (this.KeyComparer.Compare(name, "Views") == 0))) {
        return "Views";
      }
      // An unknown name gives an empty string, not null, so callers can test the result against ""
      // without a null check.
      return "";
    }
    /// <summary>
    /// Walks the keywords in GetKeys order. For each one, it asks settings whether it already holds
    /// the entry named by KeywordRegistry.mc for the compact keyword. Only when it does not is
    /// settings.a called, with KeywordRegistry.mI for the same keyword and the property's ToString
    /// text. Entries already present in settings therefore win over this object's values.
    /// </summary>
    public override void Publish(SettingsDictionary settings) {
      // exists is reused for every keyword; each block reassigns it before testing, so no result
      // carries over from the previous keyword.
      bool exists = settings.ContainsKey(KeywordRegistry.mc("BrowsableSchemas"));
      if (!exists) {
        // The key passed to ContainsKey and the key passed to settings.a come from two different
        // KeywordRegistry members, mc and mI, given the same compact name. Keep them paired by
        // name when adding a keyword.
        settings.a(KeywordRegistry.mI("BrowsableSchemas"), this.LocalPath.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("FirewallPassword"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("FirewallPassword"), this.Password.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("FirewallPort"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("FirewallPort"), this.RetryCount.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("FirewallServer"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("FirewallServer"), this.DatabaseName.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("FirewallType"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("FirewallType"), this.RemoteUrl.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("FirewallUser"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("FirewallUser"), this.UserAgent.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("Location"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("Location"), this.SchemaName.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("LocationId"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("LocationId"), this.FilterExpression.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("LogModules"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("LogModules"), this.TableName.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("MaxRows"));
      if (!exists) {
        // MaxBatchSize is an int, so its text comes from int.ToString with the current culture,
        // giving "-1" after Open.
        settings.a(KeywordRegistry.mI("MaxRows"), this.MaxBatchSize.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("OAuthAccessToken"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("OAuthAccessToken"), this.ContentType.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("OAuthClientId"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("OAuthClientId"), this.Host.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("OAuthClientSecret"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("OAuthClientSecret"), this.Location.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("Other"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("Other"), this.QueryText.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("ProxyAuthScheme"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("ProxyAuthScheme"), this.FormatName.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("ProxyAutoDetect"));
      if (!exists) {
        // Bools render as "True" or "False" with a capital first letter, so IsSecure is written as
        // "True" after Open.
        settings.a(KeywordRegistry.mI("ProxyAutoDetect"), this.IsSecure.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("ProxyExceptions"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("ProxyExceptions"), this.Zone.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("ProxyPassword"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("ProxyPassword"), this.NodeLabel.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("ProxyPort"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("ProxyPort"), this.Attempts.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("ProxyServer"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("ProxyServer"), this.NamePrefix.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("ProxySSLType"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("ProxySSLType"), this.PrefixPath.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("ProxyUser"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("ProxyUser"), this.Tag.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("PseudoColumns"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("PseudoColumns"), this.ClientId.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("Schema"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("Schema"), this.Context.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("SSLServerCert"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("SSLServerCert"), this.Region.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("Tables"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("Tables"), this.Subject.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("Timeout"));
      if (!exists) {
        // Counter is written as "60" after Open, or as whatever int TrySet last stored for
        // "timeout".
        settings.a(KeywordRegistry.mI("Timeout"), this.Counter.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("UserDefinedViews"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("UserDefinedViews"), this.KeyName.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("UseSandbox"));
      if (!exists) {
        settings.a(KeywordRegistry.mI("UseSandbox"), this.IsStrict.ToString());
      }
      exists = settings.ContainsKey(KeywordRegistry.mc("Views"));
      if (!exists) {
        // This is the last keyword. Once this block runs, every keyword that settings lacked
        // before the call has been passed to settings.a.
        settings.a(KeywordRegistry.mI("Views"), this.JoinExpression.ToString());
      }
    }
  }
}
