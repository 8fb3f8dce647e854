/*
 * Maps a fixed list of connection keywords onto typed properties inherited from HubBase, and lets
 * callers reset, list, test, read, write, name and publish them. Open seeds every property with
 * its default, and HasKey puts one property back to that same default when given the spaced
 * keyword, such as "Cache Tolerance". GetKeys, Delete and GetString work only with keyword names,
 * while TryGet and TrySet take the lower-case compact form, such as "cachetolerance", and convert
 * values with System.Convert. Publish reads whatever the properties hold when it runs and adds
 * their string forms to a SettingsDictionary under KeywordRegistry keys, skipping any keyword
 * already present. Calling Open before Publish therefore decides which defaults reach the
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SquareConnector
{
    /// <summary>
    /// Every name test in this class goes through KeyComparer.Compare, and a match is a result of
    /// zero. Each method is a chain of if/else tests that stops at the first match, so the order of
    /// the chains decides which branch wins if the comparer ever treats two names as equal. The
    /// property that backs a keyword often has an unrelated name (for example "Callback URL" lives
    /// in CertificatePath), so follow the mapping in Open, HasKey, TryGet, TrySet and Publish
    /// rather than the property names when changing one.
    /// </summary>
    internal sealed class SquareProviderSettings : HubBase
    {
        // Initializes the configuration.
        public override void Open()
        {
            // "Auto Cache" is stored in IsReadable. TrySet fills it with Convert.ToBoolean, so the
            // strings "true" and "False" parse, the int 1 gives true, a null object gives false,
            // and the string "1" throws FormatException. Publish writes the default as "False",
            // the text bool.ToString produces.
            IsReadable = false;
            // "Batch Size" is stored in KeyCount as an int. TrySet uses Convert.ToInt32, so "250"
            // becomes 250 and a double 2.5 becomes 2 (round half to even), while the string "2.5"
            // throws FormatException. TryGet hands back a boxed int, and Publish writes "0" for
            // the default.
            KeyCount = 0;
            // "Browsable Schemas" is stored in LocalPath. TrySet uses the object overload of
            // Convert.ToString, which turns a null value into an empty string, so setting it to
            // null leaves the same empty text that Open assigns here.
            LocalPath = "";
            // "Cache Connection" is stored in NodeName as free text. Nothing in this class parses
            // or checks the contents, so any string passed to TrySet is kept as given, and Publish
            // copies it unchanged.
            NodeName = "";
            // "Cache Location" is stored in ProxyHost. The %APPDATA% token is kept literally: no
            // code in this class expands it, so TryGet returns and Publish writes this exact text,
            // and HasKey restores the same literal.
            ProxyHost = "%APPDATA%\\EvdeFen\\Square Data Provider";
            // "Cache Metadata" is stored in IsForced, a bool that defaults to false. Like the
            // other bool keywords it goes through Convert.ToBoolean in TrySet and is published as
            // "True" or "False".
            IsForced = false;
            // "Cache Provider" is stored in Username. It is read back under the key
            // "cacheprovider", and it is published under the registry keys built from
            // "CacheProvider", not under a key based on the property name.
            Username = "";
            // "Cache Tolerance" is stored in Port with a default of 600. TryGet under
            // "cachetolerance" returns a boxed 600, and Publish writes "600" unless the dictionary
            // already holds that keyword. HasKey("Cache Tolerance") puts the value back to 600.
            Port = 600;
            // "Callback URL" is stored in CertificatePath. The value is plain text: TrySet accepts
            // any string through Convert.ToString, and nothing here checks that it parses as a
            // URL.
            CertificatePath = "http://localhost:33333";
            // "Connection Life Time" is stored in the property named Timeout. The separate keyword
            // "Timeout" is stored in Counter (set further down), so a change to "Timeout" handling
            // must go to Counter, not here.
            Timeout = 0;
            // "Firewall Password" is stored in Password. TryGet returns it and Publish writes it
            // into the settings set as an ordinary string, in the same way as every other value.
            Password = "";
            // "Firewall Port" is stored in RetryCount as an int that defaults to 0. TrySet with a
            // long of 3000000000 throws OverflowException from Convert.ToInt32, and RetryCount
            // keeps its previous value because the assignment never runs.
            RetryCount = 0;
            // "Firewall Server" is stored in DatabaseName, an empty string by default, and is read
            // and written under the compact key "firewallserver".
            DatabaseName = "";
            // "Firewall Type" is stored in RemoteUrl with the text "NONE". The value is a string,
            // so TrySet keeps any text and nothing here limits it to a set of allowed words.
            RemoteUrl = "NONE";
            // "Firewall User" is stored in UserAgent. It defaults to an empty string and is
            // published under the registry keys built from "FirewallUser".
            UserAgent = "";
            // "Initiate OAuth" is stored in SessionToken as the text "OFF". It is a string rather
            // than a bool, so TrySet with true stores "True", the text Convert.ToString gives for
            // a bool.
            SessionToken = "OFF";
            // The keyword "Location" is stored in SchemaName. The property named Location holds
            // "OAuth Client Secret" instead, so a lookup of "location" through TryGet returns this
            // schema path, not Location.
            SchemaName = "%APPDATA%\\EvdeFen\\Square Data Provider\\Schema";
            // "Location Id" is stored in FilterExpression. Its compact key "locationid" differs
            // from "location" only by the suffix, and each is a separate branch in TryGet and
            // TrySet.
            FilterExpression = "";
            // "Logfile" is stored in OrderBy. The keyword has no space, so its spaced and compact
            // forms are the same text, and Delete and GetString compare it against the same string
            // twice.
            OrderBy = "";
            // "Log Modules" is stored in TableName, as free text with an empty default.
            TableName = "";
            // "Max Log File Count" is stored in PageSize with a default of -1. TryGet returns a
            // boxed -1, Publish writes "-1", and HasKey("Max Log File Count") puts -1 back.
            PageSize = -1;
            // "Max Log File Size" is stored in Endpoint as the string "100MB", not as a number.
            // TrySet keeps any text, and an int 5 passed in becomes the string "5".
            Endpoint = "100MB";
            // "Max Rows" is stored in MaxBatchSize with a default of -1. It converts through
            // Convert.ToInt32, so a bool true passed to TrySet becomes 1.
            MaxBatchSize = -1;
            // "OAuth Access Token" is stored in ContentType, a string that is empty until TrySet
            // writes to it under "oauthaccesstoken".
            ContentType = "";
            // "OAuth Client Id" is stored in Host. Because Publish checks ContainsKey first, a
            // value already in the target set under this keyword is kept, and Host is not written
            // over it.
            Host = "";
            // The property named Location holds "OAuth Client Secret", read and written under
            // "oauthclientsecret". Do not confuse it with the "Location" keyword, which is stored
            // in SchemaName.
            Location = "";
            // "OAuth Expires In" is stored in Origin as a string. TrySet with the int 3600 stores
            // "3600", and TryGet returns the string, not a number.
            Origin = "";
            // "OAuth Refresh Token" is stored in Realm, an empty string by default. Publish writes
            // it under the registry keys built from "OAuthRefreshToken".
            Realm = "";
            // "OAuth Settings Location" is stored in Identifier as a file path under %APPDATA%.
            // Like "Cache Location", the token stays unexpanded in this class, and HasKey restores
            // the same literal.
            Identifier = "%APPDATA%\\EvdeFen\\Square Data Provider\\OAuthSettings.txt";
            // "OAuth Token Timestamp" is stored in Title as text. No date or number parsing
            // happens here: whatever Convert.ToString produces from the value given to TrySet is
            // kept.
            Title = "";
            // "OAuth Verifier" is stored in BasePath, empty by default and read or written under
            // "oauthverifier".
            BasePath = "";
            // "Offline" is stored in IsCompressed, a bool that defaults to false and is published
            // as "False".
            IsCompressed = false;
            // "Other" is stored in QueryText as one string. Nothing in this class splits or parses
            // its contents.
            QueryText = "";
            // "Pool Idle Timeout" is stored in Threshold with a default of 60. TryGet under
            // "poolidletimeout" returns a boxed 60, and Publish writes "60".
            Threshold = 60;
            // "Pool Max Size" is stored in Flags with a default of 100. TrySet accepts any int,
            // and nothing in this class compares it with "Pool Min Size" (Revision), so a pair
            // such as max 1 and min 5 is stored as given.
            Flags = 100;
            // "Pool Min Size" is stored in Revision with a default of 1. Together with the line
            // above, the published defaults are "1" for the minimum and "100" for the maximum.
            Revision = 1;
            // "Pool Wait Time" is stored in Generation with a default of 60. HasKey("Pool Wait
            // Time") resets it to 60, the same value set here.
            Generation = 60;
            // "Proxy Auth Scheme" is stored in FormatName as the text "BASIC". Being a string, it
            // accepts any text through TrySet without checking it against a list of schemes.
            FormatName = "BASIC";
            // "Proxy Auto Detect" is stored in IsSecure. It is the only bool that Open sets to
            // true, so Publish writes "True" for it by default, and HasKey restores true.
            IsSecure = true;
            // "Proxy Exceptions" is stored in Zone as a single string. Any list inside it is kept
            // as raw text.
            Zone = "";
            // "Proxy Password" is stored in NodeLabel. Like "Firewall Password", TryGet returns it
            // and Publish copies it as an ordinary string.
            NodeLabel = "";
            // "Proxy Port" is stored in Attempts with a default of 80. TrySet with the string
            // "8080" stores 8080, and TrySet with the string "port" throws FormatException,
            // leaving 80 in place.
            Attempts = 80;
            // "Proxy Server" is stored in NamePrefix, empty by default and read or written under
            // "proxyserver".
            NamePrefix = "";
            // "Proxy SSL Type" is stored in PrefixPath as the text "AUTO". GetString maps both
            // "ProxySSLType" and "Proxy SSL Type" to the spaced form.
            PrefixPath = "AUTO";
            // "Proxy User" is stored in Tag, an empty string until TrySet writes to it under
            // "proxyuser".
            Tag = "";
            // "Pseudo Columns" is stored in ClientId as free text, published under the registry
            // keys built from "PseudoColumns".
            ClientId = "";
            // "Readonly" is stored in IsVerbose, a bool that defaults to false. Its compact and
            // spaced forms are the same word, so Delete and GetString test one string twice.
            IsVerbose = false;
            // "RTK" is stored in VersionTag as a string with an empty default. Its TryGet and
            // TrySet key is the lower-case "rtk".
            VersionTag = "";
            // "Schema" is stored in Context as the text "v1". HasKey("Schema") restores "v1", and
            // Publish writes it unless the set already has that keyword.
            Context = "v1";
            // "SSL Server Cert" is stored in Region as text, read and written under
            // "sslservercert".
            Region = "";
            // "Tables" is stored in Subject as one string. Nothing in this class splits it into
            // table names.
            Subject = "";
            // The keyword "Timeout" is stored in Counter with a default of 60, separate from the
            // property named Timeout, which holds "Connection Life Time". TryGet("timeout")
            // returns Counter.
            Counter = 60;
            // "Use Connection Pooling" is stored in IsActive, a bool that defaults to false. The
            // pool keywords above are stored whatever this holds, since nothing here links them.
            IsActive = false;
            // "User Defined Views" is stored in KeyName, empty by default, and published under the
            // registry keys built from "UserDefinedViews".
            KeyName = "";
            // "Use Sandbox" is stored in IsStrict, a bool that defaults to false. TrySet with the
            // string "True" sets it to true.
            IsStrict = false;
            // "Verbosity" is stored in Scope as the string "1", not as an int. TrySet with the int
            // 3 stores "3", and TryGet returns a string.
            Scope = "1";
            // "Views" is stored in JoinExpression. This is the last assignment, so after Open
            // returns, every property listed by GetKeys holds a non-null value, which is what
            // Publish calls ToString on.
            JoinExpression = "";
        }
        // Set Initialization properties, return false if not found, true otherwise
        public override bool HasKey(string piPropertyName)
        {
            // AutoCache
            if (KeyComparer.Compare(piPropertyName, "Auto Cache") == 0) { IsReadable = false; return true; }
            // BatchSize
            else if (KeyComparer.Compare(piPropertyName, "Batch Size") == 0) { KeyCount = 0; return true; }
            // BrowsableSchemas
            else if (KeyComparer.Compare(piPropertyName, "Browsable Schemas") == 0) { LocalPath = ""; return true; }
            // CacheConnection
            else if (KeyComparer.Compare(piPropertyName, "Cache Connection") == 0) { NodeName = ""; return true; }
            // CacheLocation
            else if (KeyComparer.Compare(piPropertyName, "Cache Location") == 0) { ProxyHost = "%APPDATA%\\EvdeFen\\Square Data Provider"; return true; }
            // CacheMetadata
            else if (KeyComparer.Compare(piPropertyName, "Cache Metadata") == 0) { IsForced = false; return true; }
            // CacheProvider
            else if (KeyComparer.Compare(piPropertyName, "Cache Provider") == 0) { Username = ""; return true; }
            // CacheTolerance
            else if (KeyComparer.Compare(piPropertyName, "Cache Tolerance") == 0) { Port = 600; return true; }
            // CallbackURL
            else if (KeyComparer.Compare(piPropertyName, "Callback URL") == 0) { CertificatePath = "http://localhost:33333"; return true; }
            // ConnectionLifeTime
            else if (KeyComparer.Compare(piPropertyName, "Connection Life Time") == 0) { Timeout = 0; return true; }
            // FirewallPassword
            else if (KeyComparer.Compare(piPropertyName, "Firewall Password") == 0) { Password = ""; return true; }
            // FirewallPort
            else if (KeyComparer.Compare(piPropertyName, "Firewall Port") == 0) { RetryCount = 0; return true; }
            // FirewallServer
            else if (KeyComparer.Compare(piPropertyName, "Firewall Server") == 0) { DatabaseName = ""; return true; }
            // FirewallType
            else if (KeyComparer.Compare(piPropertyName, "Firewall Type") == 0) { RemoteUrl = "NONE"; return true; }
            // FirewallUser
            else if (KeyComparer.Compare(piPropertyName, "Firewall User") == 0) { UserAgent = ""; return true; }
            // InitiateOAuth
            else if (KeyComparer.Compare(piPropertyName, "Initiate OAuth") == 0) { SessionToken = "OFF"; return true; }
            // Location
            else if (KeyComparer.Compare(piPropertyName, "Location") == 0) { SchemaName = "%APPDATA%\\EvdeFen\\Square Data Provider\\Schema"; return true; }
            // LocationId
            else if (KeyComparer.Compare(piPropertyName, "Location Id") == 0) { FilterExpression = ""; return true; }
            // Logfile
            else if (KeyComparer.Compare(piPropertyName, "Logfile") == 0) { OrderBy = ""; return true; }
            // LogModules
            else if (KeyComparer.Compare(piPropertyName, "Log Modules") == 0) { TableName = ""; return true; }
            // MaxLogFileCount
            else if (KeyComparer.Compare(piPropertyName, "Max Log File Count") == 0) { PageSize = -1; return true; }
            // MaxLogFileSize
            else if (KeyComparer.Compare(piPropertyName, "Max Log File Size") == 0) { Endpoint = "100MB"; return true; }
            // MaxRows
            else if (KeyComparer.Compare(piPropertyName, "Max Rows") == 0) { MaxBatchSize = -1; return true; }
            // OAuthAccessToken
            else if (KeyComparer.Compare(piPropertyName, "OAuth Access Token") == 0) { ContentType = ""; return true; }
            // OAuthClientId
            else if (KeyComparer.Compare(piPropertyName, "OAuth Client Id") == 0) { Host = ""; return true; }
            // OAuthClientSecret
            else if (KeyComparer.Compare(piPropertyName, "OAuth Client Secret") == 0) { Location = ""; return true; }
            // OAuthExpiresIn
            else if (KeyComparer.Compare(piPropertyName, "OAuth Expires In") == 0) { Origin = ""; return true; }
            // OAuthRefreshToken
            else if (KeyComparer.Compare(piPropertyName, "OAuth Refresh Token") == 0) { Realm = ""; return true; }
            // OAuthSettingsLocation
            else if (KeyComparer.Compare(piPropertyName, "OAuth Settings Location") == 0) { Identifier = "%APPDATA%\\EvdeFen\\Square Data Provider\\OAuthSettings.txt"; return true; }
            // OAuthTokenTimestamp
            else if (KeyComparer.Compare(piPropertyName, "OAuth Token Timestamp") == 0) { Title = ""; return true; }
            // OAuthVerifier
            else if (KeyComparer.Compare(piPropertyName, "OAuth Verifier") == 0) { BasePath = ""; return true; }
            // Offline
            else if (KeyComparer.Compare(piPropertyName, "Offline") == 0) { IsCompressed = false; return true; }
            // Other
            else if (KeyComparer.Compare(piPropertyName, "Other") == 0) { QueryText = ""; return true; }
            // PoolIdleTimeout
            else if (KeyComparer.Compare(piPropertyName, "Pool Idle Timeout") == 0) { Threshold = 60; return true; }
            // PoolMaxSize
            else if (KeyComparer.Compare(piPropertyName, "Pool Max Size") == 0) { Flags = 100; return true; }
            // PoolMinSize
            else if (KeyComparer.Compare(piPropertyName, "Pool Min Size") == 0) { Revision = 1; return true; }
            // PoolWaitTime
            else if (KeyComparer.Compare(piPropertyName, "Pool Wait Time") == 0) { Generation = 60; return true; }
            // ProxyAuthScheme
            else if (KeyComparer.Compare(piPropertyName, "Proxy Auth Scheme") == 0) { FormatName = "BASIC"; return true; }
            // ProxyAutoDetect
            else if (KeyComparer.Compare(piPropertyName, "Proxy Auto Detect") == 0) { IsSecure = true; return true; }
            // ProxyExceptions
            else if (KeyComparer.Compare(piPropertyName, "Proxy Exceptions") == 0) { Zone = ""; return true; }
            // ProxyPassword
            else if (KeyComparer.Compare(piPropertyName, "Proxy Password") == 0) { NodeLabel = ""; return true; }
            // ProxyPort
            else if (KeyComparer.Compare(piPropertyName, "Proxy Port") == 0) { Attempts = 80; return true; }
            // ProxyServer
            else if (KeyComparer.Compare(piPropertyName, "Proxy Server") == 0) { NamePrefix = ""; return true; }
            // ProxySSLType
            else if (KeyComparer.Compare(piPropertyName, "Proxy SSL Type") == 0) { PrefixPath = "AUTO"; return true; }
            // ProxyUser
            else if (KeyComparer.Compare(piPropertyName, "Proxy User") == 0) { Tag = ""; return true; }
            // PseudoColumns
            else if (KeyComparer.Compare(piPropertyName, "Pseudo Columns") == 0) { ClientId = ""; return true; }
            // Readonly
            else if (KeyComparer.Compare(piPropertyName, "Readonly") == 0) { IsVerbose = false; return true; }
            // RTK
            else if (KeyComparer.Compare(piPropertyName, "RTK") == 0) { VersionTag = ""; return true; }
            // Schema
            else if (KeyComparer.Compare(piPropertyName, "Schema") == 0) { Context = "v1"; return true; }
            // SSLServerCert
            else if (KeyComparer.Compare(piPropertyName, "SSL Server Cert") == 0) { Region = ""; return true; }
            // Tables
            else if (KeyComparer.Compare(piPropertyName, "Tables") == 0) { Subject = ""; return true; }
            // Timeout
            else if (KeyComparer.Compare(piPropertyName, "Timeout") == 0) { Counter = 60; return true; }
            // UseConnectionPooling
            else if (KeyComparer.Compare(piPropertyName, "Use Connection Pooling") == 0) { IsActive = false; return true; }
            // UserDefinedViews
            else if (KeyComparer.Compare(piPropertyName, "User Defined Views") == 0) { KeyName = ""; return true; }
            // UseSandbox
            else if (KeyComparer.Compare(piPropertyName, "Use Sandbox") == 0) { IsStrict = false; return true; }
            // Verbosity
            else if (KeyComparer.Compare(piPropertyName, "Verbosity") == 0) { Scope = "1"; return true; }
            // Views
            else if (KeyComparer.Compare(piPropertyName, "Views") == 0) { JoinExpression = ""; return true; }
            else
                return false;
        }
        // Returns the list of connection properties to the calling process.
        public override System.Collections.Generic.List<string> GetKeys()
        {
            // A new list is built on every call, so a caller may sort or change the result without
            // affecting later calls. The names use the spaced form, the same strings HasKey tests,
            // and come in the same order as the branches in the other methods.
            System.Collections.Generic.List<string> propertyNames = new System.Collections.Generic.List<string>();
            // "Auto Cache" comes first. The compact form "AutoCache" is what Publish passes to
            // KeywordRegistry, and the lower-case "autocache" is what TryGet and TrySet expect.
            propertyNames.Add("Auto Cache");
            propertyNames.Add("Batch Size");
            propertyNames.Add("Browsable Schemas");
            propertyNames.Add("Cache Connection");
            propertyNames.Add("Cache Location");
            propertyNames.Add("Cache Metadata");
            propertyNames.Add("Cache Provider");
            propertyNames.Add("Cache Tolerance");
            propertyNames.Add("Callback URL");
            propertyNames.Add("Connection Life Time");
            propertyNames.Add("Firewall Password");
            propertyNames.Add("Firewall Port");
            propertyNames.Add("Firewall Server");
            propertyNames.Add("Firewall Type");
            propertyNames.Add("Firewall User");
            propertyNames.Add("Initiate OAuth");
            // "Location" has no space, so it serves as both the listed name and the compact name
            // in Delete and GetString. It is distinct from "Location Id", listed next.
            propertyNames.Add("Location");
            propertyNames.Add("Location Id");
            propertyNames.Add("Logfile");
            propertyNames.Add("Log Modules");
            propertyNames.Add("Max Log File Count");
            // "Max Log File Size" is listed like any other keyword, even though its value is text
            // such as "100MB" rather than a number.
            propertyNames.Add("Max Log File Size");
            propertyNames.Add("Max Rows");
            propertyNames.Add("OAuth Access Token");
            propertyNames.Add("OAuth Client Id");
            propertyNames.Add("OAuth Client Secret");
            propertyNames.Add("OAuth Expires In");
            propertyNames.Add("OAuth Refresh Token");
            propertyNames.Add("OAuth Settings Location");
            propertyNames.Add("OAuth Token Timestamp");
            propertyNames.Add("OAuth Verifier");
            propertyNames.Add("Offline");
            propertyNames.Add("Other");
            propertyNames.Add("Pool Idle Timeout");
            // "Pool Max Size" and its neighbours are listed one by one. The list carries names
            // only and says nothing about how the values relate.
            propertyNames.Add("Pool Max Size");
            propertyNames.Add("Pool Min Size");
            propertyNames.Add("Pool Wait Time");
            propertyNames.Add("Proxy Auth Scheme");
            propertyNames.Add("Proxy Auto Detect");
            propertyNames.Add("Proxy Exceptions");
            propertyNames.Add("Proxy Password");
            propertyNames.Add("Proxy Port");
            propertyNames.Add("Proxy Server");
            propertyNames.Add("Proxy SSL Type");
            propertyNames.Add("Proxy User");
            propertyNames.Add("Pseudo Columns");
            propertyNames.Add("Readonly");
            propertyNames.Add("RTK");
            // "Schema" here is the keyword backed by Context. The path-like default under
            // "Location" is a different keyword.
            propertyNames.Add("Schema");
            propertyNames.Add("SSL Server Cert");
            propertyNames.Add("Tables");
            // "Timeout" is listed separately from "Connection Life Time". They are backed by
            // Counter and by the property named Timeout respectively.
            propertyNames.Add("Timeout");
            propertyNames.Add("Use Connection Pooling");
            propertyNames.Add("User Defined Views");
            propertyNames.Add("Use Sandbox");
            propertyNames.Add("Verbosity");
            // "Views" is the last name, so the list ends with the same keyword as Open, HasKey and
            // Publish. A new keyword has to be added here as well as in each of those chains.
            propertyNames.Add("Views");
            // The returned list has one entry per property assigned in Open, 57 in all, and
            // contains no compact or lower-case forms.
            return propertyNames;
        }
        // checks to see if a property with the specified name exists,
        // true if found, false otherwise

        public override bool Delete(string piPropertyName)
        {
            // Each test accepts the compact form (such as "AutoCache") or the spaced form (such as
            // "Auto Cache") and returns true on the first match, or false after the last. No
            // property is read or changed, so the result depends only on the name. A keyword
            // without a space appears twice in its test, and both comparisons use the same text.
            if (KeyComparer.Compare(piPropertyName, "AutoCache")     == 0 
                || KeyComparer.Compare(piPropertyName, "Auto Cache") == 0 
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "BatchSize")     == 0
                || KeyComparer.Compare(piPropertyName, "Batch Size")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "BrowsableSchemas")     == 0
                || KeyComparer.Compare(piPropertyName, "Browsable Schemas")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "CacheConnection")     == 0
                || KeyComparer.Compare(piPropertyName, "Cache Connection")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "CacheLocation")     == 0
                || KeyComparer.Compare(piPropertyName, "Cache Location")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "CacheMetadata")     == 0
                || KeyComparer.Compare(piPropertyName, "Cache Metadata")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "CacheProvider")     == 0
                || KeyComparer.Compare(piPropertyName, "Cache Provider")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "CacheTolerance")     == 0
                || KeyComparer.Compare(piPropertyName, "Cache Tolerance")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "CallbackURL")     == 0
                || KeyComparer.Compare(piPropertyName, "Callback URL")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "ConnectionLifeTime")     == 0
                || KeyComparer.Compare(piPropertyName, "Connection Life Time")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "FirewallPassword")     == 0
                || KeyComparer.Compare(piPropertyName, "Firewall Password")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "FirewallPort")     == 0
                || KeyComparer.Compare(piPropertyName, "Firewall Port")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "FirewallServer")     == 0
                || KeyComparer.Compare(piPropertyName, "Firewall Server")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "FirewallType")     == 0
                || KeyComparer.Compare(piPropertyName, "Firewall Type")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "FirewallUser")     == 0
                || KeyComparer.Compare(piPropertyName, "Firewall User")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "InitiateOAuth")     == 0
                || KeyComparer.Compare(piPropertyName, "Initiate OAuth")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "Location")     == 0
                || KeyComparer.Compare(piPropertyName, "Location")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "LocationId")     == 0
                || KeyComparer.Compare(piPropertyName, "Location Id")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "Logfile")     == 0
                || KeyComparer.Compare(piPropertyName, "Logfile")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "LogModules")     == 0
                || KeyComparer.Compare(piPropertyName, "Log Modules")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "MaxLogFileCount")     == 0
                || KeyComparer.Compare(piPropertyName, "Max Log File Count")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "MaxLogFileSize")     == 0
                || KeyComparer.Compare(piPropertyName, "Max Log File Size")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "MaxRows")     == 0
                || KeyComparer.Compare(piPropertyName, "Max Rows")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "OAuthAccessToken")     == 0
                || KeyComparer.Compare(piPropertyName, "OAuth Access Token")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "OAuthClientId")     == 0
                || KeyComparer.Compare(piPropertyName, "OAuth Client Id")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "OAuthClientSecret")     == 0
                || KeyComparer.Compare(piPropertyName, "OAuth Client Secret")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "OAuthExpiresIn")     == 0
                || KeyComparer.Compare(piPropertyName, "OAuth Expires In")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "OAuthRefreshToken")     == 0
                || KeyComparer.Compare(piPropertyName, "OAuth Refresh Token")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "OAuthSettingsLocation")     == 0
                || KeyComparer.Compare(piPropertyName, "OAuth Settings Location")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "OAuthTokenTimestamp")     == 0
                || KeyComparer.Compare(piPropertyName, "OAuth Token Timestamp")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "OAuthVerifier")     == 0
                || KeyComparer.Compare(piPropertyName, "OAuth Verifier")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "Offline")     == 0
                || KeyComparer.Compare(piPropertyName, "Offline")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "Other")     == 0
                || KeyComparer.Compare(piPropertyName, "Other")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "PoolIdleTimeout")     == 0
                || KeyComparer.Compare(piPropertyName, "Pool Idle Timeout")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "PoolMaxSize")     == 0
                || KeyComparer.Compare(piPropertyName, "Pool Max Size")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "PoolMinSize")     == 0
                || KeyComparer.Compare(piPropertyName, "Pool Min Size")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "PoolWaitTime")     == 0
                || KeyComparer.Compare(piPropertyName, "Pool Wait Time")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "ProxyAuthScheme")     == 0
                || KeyComparer.Compare(piPropertyName, "Proxy Auth Scheme")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "ProxyAutoDetect")     == 0
                || KeyComparer.Compare(piPropertyName, "Proxy Auto Detect")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "ProxyExceptions")     == 0
                || KeyComparer.Compare(piPropertyName, "Proxy Exceptions")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "ProxyPassword")     == 0
                || KeyComparer.Compare(piPropertyName, "Proxy Password")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "ProxyPort")     == 0
                || KeyComparer.Compare(piPropertyName, "Proxy Port")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "ProxyServer")     == 0
                || KeyComparer.Compare(piPropertyName, "Proxy Server")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "ProxySSLType")     == 0
                || KeyComparer.Compare(piPropertyName, "Proxy SSL Type")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "ProxyUser")     == 0
                || KeyComparer.Compare(piPropertyName, "Proxy User")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "PseudoColumns")     == 0
                || KeyComparer.Compare(piPropertyName, "Pseudo Columns")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "Readonly")     == 0
                || KeyComparer.Compare(piPropertyName, "Readonly")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "RTK")     == 0
                || KeyComparer.Compare(piPropertyName, "RTK")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "Schema")     == 0
                || KeyComparer.Compare(piPropertyName, "Schema")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "SSLServerCert")     == 0
                || KeyComparer.Compare(piPropertyName, "SSL Server Cert")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "Tables")     == 0
                || KeyComparer.Compare(piPropertyName, "Tables")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "Timeout")     == 0
                || KeyComparer.Compare(piPropertyName, "Timeout")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "UseConnectionPooling")     == 0
                || KeyComparer.Compare(piPropertyName, "Use Connection Pooling")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "UserDefinedViews")     == 0
                || KeyComparer.Compare(piPropertyName, "User Defined Views")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "UseSandbox")     == 0
                || KeyComparer.Compare(piPropertyName, "Use Sandbox")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "Verbosity")     == 0
                || KeyComparer.Compare(piPropertyName, "Verbosity")       == 0
            )
                return true;
            else if  (KeyComparer.Compare(piPropertyName, "Views")     == 0
                || KeyComparer.Compare(piPropertyName, "Views")       == 0
            )
                return true;
            else
                return false;
        }
        // returns the value of the specified property, or null if the property is not in the list
        public override bool TryGet(string piName, out object poValue)
        {
            // The out value is cleared before any test, because C# requires an out parameter to be
            // assigned on every path. This way a false result always leaves null, and a true
            // result carries the boxed property value (a bool, an int or a string), which can be
            // an empty string.
            poValue = null;
            // AutoCache
            if (KeyComparer.Compare(piName, "autocache") == 0) 
            { poValue = IsReadable; return true; }
            // BatchSize
            else if (KeyComparer.Compare(piName, "batchsize") == 0) 
            { poValue = KeyCount; return true; }
            // BrowsableSchemas
            else if (KeyComparer.Compare(piName, "browsableschemas") == 0) 
            { poValue = LocalPath; return true; }
            // CacheConnection
            else if (KeyComparer.Compare(piName, "cacheconnection") == 0) 
            { poValue = NodeName; return true; }
            // CacheLocation
            else if (KeyComparer.Compare(piName, "cachelocation") == 0) 
            { poValue = ProxyHost; return true; }
            // CacheMetadata
            else if (KeyComparer.Compare(piName, "cachemetadata") == 0) 
            { poValue = IsForced; return true; }
            // CacheProvider
            else if (KeyComparer.Compare(piName, "cacheprovider") == 0) 
            { poValue = Username; return true; }
            // CacheTolerance
            else if (KeyComparer.Compare(piName, "cachetolerance") == 0) 
            { poValue = Port; return true; }
            // CallbackURL
            else if (KeyComparer.Compare(piName, "callbackurl") == 0) 
            { poValue = CertificatePath; return true; }
            // ConnectionLifeTime
            else if (KeyComparer.Compare(piName, "connectionlifetime") == 0) 
            { poValue = Timeout; return true; }
            // FirewallPassword
            else if (KeyComparer.Compare(piName, "firewallpassword") == 0) 
            { poValue = Password; return true; }
            // FirewallPort
            else if (KeyComparer.Compare(piName, "firewallport") == 0) 
            { poValue = RetryCount; return true; }
            // FirewallServer
            else if (KeyComparer.Compare(piName, "firewallserver") == 0) 
            { poValue = DatabaseName; return true; }
            // FirewallType
            else if (KeyComparer.Compare(piName, "firewalltype") == 0) 
            { poValue = RemoteUrl; return true; }
            // FirewallUser
            else if (KeyComparer.Compare(piName, "firewalluser") == 0) 
            { poValue = UserAgent; return true; }
            // InitiateOAuth
            else if (KeyComparer.Compare(piName, "initiateoauth") == 0) 
            { poValue = SessionToken; return true; }
            // Location
            else if (KeyComparer.Compare(piName, "location") == 0) 
            { poValue = SchemaName; return true; }
            // LocationId
            else if (KeyComparer.Compare(piName, "locationid") == 0) 
            { poValue = FilterExpression; return true; }
            // Logfile
            else if (KeyComparer.Compare(piName, "logfile") == 0) 
            { poValue = OrderBy; return true; }
            // LogModules
            else if (KeyComparer.Compare(piName, "logmodules") == 0) 
            { poValue = TableName; return true; }
            // MaxLogFileCount
            else if (KeyComparer.Compare(piName, "maxlogfilecount") == 0) 
            { poValue = PageSize; return true; }
            // MaxLogFileSize
            else if (KeyComparer.Compare(piName, "maxlogfilesize") == 0) 
            { poValue = Endpoint; return true; }
            // MaxRows
            else if (KeyComparer.Compare(piName, "maxrows") == 0) 
            { poValue = MaxBatchSize; return true; }
            // OAuthAccessToken
            else if (KeyComparer.Compare(piName, "oauthaccesstoken") == 0) 
            { poValue = ContentType; return true; }
            // OAuthClientId
            else if (KeyComparer.Compare(piName, "oauthclientid") == 0) 
            { poValue = Host; return true; }
            // OAuthClientSecret
            else if (KeyComparer.Compare(piName, "oauthclientsecret") == 0) 
            { poValue = Location; return true; }
            // OAuthExpiresIn
            else if (KeyComparer.Compare(piName, "oauthexpiresin") == 0) 
            { poValue = Origin; return true; }
            // OAuthRefreshToken
            else if (KeyComparer.Compare(piName, "oauthrefreshtoken") == 0) 
            { poValue = Realm; return true; }
            // OAuthSettingsLocation
            else if (KeyComparer.Compare(piName, "oauthsettingslocation") == 0) 
            { poValue = Identifier; return true; }
            // OAuthTokenTimestamp
            else if (KeyComparer.Compare(piName, "oauthtokentimestamp") == 0) 
            { poValue = Title; return true; }
            // OAuthVerifier
            else if (KeyComparer.Compare(piName, "oauthverifier") == 0) 
            { poValue = BasePath; return true; }
            // Offline
            else if (KeyComparer.Compare(piName, "offline") == 0) 
            { poValue = IsCompressed; return true; }
            // Other
            else if (KeyComparer.Compare(piName, "other") == 0) 
            { poValue = QueryText; return true; }
            // PoolIdleTimeout
            else if (KeyComparer.Compare(piName, "poolidletimeout") == 0) 
            { poValue = Threshold; return true; }
            // PoolMaxSize
            else if (KeyComparer.Compare(piName, "poolmaxsize") == 0) 
            { poValue = Flags; return true; }
            // PoolMinSize
            else if (KeyComparer.Compare(piName, "poolminsize") == 0) 
            { poValue = Revision; return true; }
            // PoolWaitTime
            else if (KeyComparer.Compare(piName, "poolwaittime") == 0) 
            { poValue = Generation; return true; }
            // ProxyAuthScheme
            else if (KeyComparer.Compare(piName, "proxyauthscheme") == 0) 
            { poValue = FormatName; return true; }
            // ProxyAutoDetect
            else if (KeyComparer.Compare(piName, "proxyautodetect") == 0) 
            { poValue = IsSecure; return true; }
            // ProxyExceptions
            else if (KeyComparer.Compare(piName, "proxyexceptions") == 0) 
            { poValue = Zone; return true; }
            // ProxyPassword
            else if (KeyComparer.Compare(piName, "proxypassword") == 0) 
            { poValue = NodeLabel; return true; }
            // ProxyPort
            else if (KeyComparer.Compare(piName, "proxyport") == 0) 
            { poValue = Attempts; return true; }
            // ProxyServer
            else if (KeyComparer.Compare(piName, "proxyserver") == 0) 
            { poValue = NamePrefix; return true; }
            // ProxySSLType
            else if (KeyComparer.Compare(piName, "proxyssltype") == 0) 
            { poValue = PrefixPath; return true; }
            // ProxyUser
            else if (KeyComparer.Compare(piName, "proxyuser") == 0) 
            { poValue = Tag; return true; }
            // PseudoColumns
            else if (KeyComparer.Compare(piName, "pseudocolumns") == 0) 
            { poValue = ClientId; return true; }
            // Readonly
            else if (KeyComparer.Compare(piName, "readonly") == 0) 
            { poValue = IsVerbose; return true; }
            // RTK
            else if (KeyComparer.Compare(piName, "rtk") == 0) 
            { poValue = VersionTag; return true; }
            // Schema
            else if (KeyComparer.Compare(piName, "schema") == 0) 
            { poValue = Context; return true; }
            // SSLServerCert
            else if (KeyComparer.Compare(piName, "sslservercert") == 0) 
            { poValue = Region; return true; }
            // Tables
            else if (KeyComparer.Compare(piName, "tables") == 0) 
            { poValue = Subject; return true; }
            // Timeout
            else if (KeyComparer.Compare(piName, "timeout") == 0) 
            { poValue = Counter; return true; }
            // UseConnectionPooling
            else if (KeyComparer.Compare(piName, "useconnectionpooling") == 0) 
            { poValue = IsActive; return true; }
            // UserDefinedViews
            else if (KeyComparer.Compare(piName, "userdefinedviews") == 0) 
            { poValue = KeyName; return true; }
            // UseSandbox
            else if (KeyComparer.Compare(piName, "usesandbox") == 0) 
            { poValue = IsStrict; return true; }
            // Verbosity
            else if (KeyComparer.Compare(piName, "verbosity") == 0) 
            { poValue = Scope; return true; }
            // Views
            else if (KeyComparer.Compare(piName, "views") == 0) 
            { poValue = JoinExpression; return true; }
            // This line is reached only when no lower-case compact key matched, and poValue is
            // still null. A spaced name such as "Auto Cache" succeeds here only if
            // KeyComparer.Compare counts it as equal to "autocache"; otherwise use GetString or
            // the compact form to get the right key.
            return false;
        }
        // Sets the value of the specified property, returns true if the object exists and set was
        // successful, false otherwise
        public override bool TrySet(string piName, object piValue)
        {
            // AutoCache
            if (KeyComparer.Compare(piName, "autocache") == 0) 
            { IsReadable = Convert.ToBoolean(piValue); return true; }
            // BatchSize
            else if (KeyComparer.Compare(piName, "batchsize") == 0) 
            { KeyCount = Convert.ToInt32(piValue); return true; }
            // BrowsableSchemas
            else if (KeyComparer.Compare(piName, "browsableschemas") == 0) 
            { LocalPath = Convert.ToString(piValue); return true; }
            // CacheConnection
            else if (KeyComparer.Compare(piName, "cacheconnection") == 0) 
            { NodeName = Convert.ToString(piValue); return true; }
            // CacheLocation
            else if (KeyComparer.Compare(piName, "cachelocation") == 0) 
            { ProxyHost = Convert.ToString(piValue); return true; }
            // CacheMetadata
            else if (KeyComparer.Compare(piName, "cachemetadata") == 0) 
            { IsForced = Convert.ToBoolean(piValue); return true; }
            // CacheProvider
            else if (KeyComparer.Compare(piName, "cacheprovider") == 0) 
            { Username = Convert.ToString(piValue); return true; }
            // CacheTolerance
            else if (KeyComparer.Compare(piName, "cachetolerance") == 0) 
            { Port = Convert.ToInt32(piValue); return true; }
            // CallbackURL
            else if (KeyComparer.Compare(piName, "callbackurl") == 0) 
            { CertificatePath = Convert.ToString(piValue); return true; }
            // ConnectionLifeTime
            else if (KeyComparer.Compare(piName, "connectionlifetime") == 0) 
            { Timeout = Convert.ToInt32(piValue); return true; }
            // FirewallPassword
            else if (KeyComparer.Compare(piName, "firewallpassword") == 0) 
            { Password = Convert.ToString(piValue); return true; }
            // FirewallPort
            else if (KeyComparer.Compare(piName, "firewallport") == 0) 
            { RetryCount = Convert.ToInt32(piValue); return true; }
            // FirewallServer
            else if (KeyComparer.Compare(piName, "firewallserver") == 0) 
            { DatabaseName = Convert.ToString(piValue); return true; }
            // FirewallType
            else if (KeyComparer.Compare(piName, "firewalltype") == 0) 
            { RemoteUrl = Convert.ToString(piValue); return true; }
            // FirewallUser
            else if (KeyComparer.Compare(piName, "firewalluser") == 0) 
            { UserAgent = Convert.ToString(piValue); return true; }
            // InitiateOAuth
            else if (KeyComparer.Compare(piName, "initiateoauth") == 0) 
            { SessionToken = Convert.ToString(piValue); return true; }
            // Location
            else if (KeyComparer.Compare(piName, "location") == 0) 
            { SchemaName = Convert.ToString(piValue); return true; }
            // LocationId
            else if (KeyComparer.Compare(piName, "locationid") == 0) 
            { FilterExpression = Convert.ToString(piValue); return true; }
            // Logfile
            else if (KeyComparer.Compare(piName, "logfile") == 0) 
            { OrderBy = Convert.ToString(piValue); return true; }
            // LogModules
            else if (KeyComparer.Compare(piName, "logmodules") == 0) 
            { TableName = Convert.ToString(piValue); return true; }
            // MaxLogFileCount
            else if (KeyComparer.Compare(piName, "maxlogfilecount") == 0) 
            { PageSize = Convert.ToInt32(piValue); return true; }
            // MaxLogFileSize
            else if (KeyComparer.Compare(piName, "maxlogfilesize") == 0) 
            { Endpoint = Convert.ToString(piValue); return true; }
            // MaxRows
            else if (KeyComparer.Compare(piName, "maxrows") == 0) 
            { MaxBatchSize = Convert.ToInt32(piValue); return true; }
            // OAuthAccessToken
            else if (KeyComparer.Compare(piName, "oauthaccesstoken") == 0) 
            { ContentType = Convert.ToString(piValue); return true; }
            // OAuthClientId
            else if (KeyComparer.Compare(piName, "oauthclientid") == 0) 
            { Host = Convert.ToString(piValue); return true; }
            // OAuthClientSecret
            else if (KeyComparer.Compare(piName, "oauthclientsecret") == 0) 
            { Location = Convert.ToString(piValue); return true; }
            // OAuthExpiresIn
            else if (KeyComparer.Compare(piName, "oauthexpiresin") == 0) 
            { Origin = Convert.ToString(piValue); return true; }
            // OAuthRefreshToken
            else if (KeyComparer.Compare(piName, "oauthrefreshtoken") == 0) 
            { Realm = Convert.ToString(piValue); return true; }
            // OAuthSettingsLocation
            else if (KeyComparer.Compare(piName, "oauthsettingslocation") == 0) 
            { Identifier = Convert.ToString(piValue); return true; }
            // OAuthTokenTimestamp
            else if (KeyComparer.Compare(piName, "oauthtokentimestamp") == 0) 
            { Title = Convert.ToString(piValue); return true; }
            // OAuthVerifier
            else if (KeyComparer.Compare(piName, "oauthverifier") == 0) 
            { BasePath = Convert.ToString(piValue); return true; }
            // Offline
            else if (KeyComparer.Compare(piName, "offline") == 0) 
            { IsCompressed = Convert.ToBoolean(piValue); return true; }
            // Other
            else if (KeyComparer.Compare(piName, "other") == 0) 
            { QueryText = Convert.ToString(piValue); return true; }
            // PoolIdleTimeout
            else if (KeyComparer.Compare(piName, "poolidletimeout") == 0) 
            { Threshold = Convert.ToInt32(piValue); return true; }
            // PoolMaxSize
            else if (KeyComparer.Compare(piName, "poolmaxsize") == 0) 
            { Flags = Convert.ToInt32(piValue); return true; }
            // PoolMinSize
            else if (KeyComparer.Compare(piName, "poolminsize") == 0) 
            { Revision = Convert.ToInt32(piValue); return true; }
            // PoolWaitTime
            else if (KeyComparer.Compare(piName, "poolwaittime") == 0) 
            { Generation = Convert.ToInt32(piValue); return true; }
            // ProxyAuthScheme
            else if (KeyComparer.Compare(piName, "proxyauthscheme") == 0) 
            { FormatName = Convert.ToString(piValue); return true; }
            // ProxyAutoDetect
            else if (KeyComparer.Compare(piName, "proxyautodetect") == 0) 
            { IsSecure = Convert.ToBoolean(piValue); return true; }
            // ProxyExceptions
            else if (KeyComparer.Compare(piName, "proxyexceptions") == 0) 
            { Zone = Convert.ToString(piValue); return true; }
            // ProxyPassword
            else if (KeyComparer.Compare(piName, "proxypassword") == 0) 
            { NodeLabel = Convert.ToString(piValue); return true; }
            // ProxyPort
            else if (KeyComparer.Compare(piName, "proxyport") == 0) 
            { Attempts = Convert.ToInt32(piValue); return true; }
            // ProxyServer
            else if (KeyComparer.Compare(piName, "proxyserver") == 0) 
            { NamePrefix = Convert.ToString(piValue); return true; }
            // ProxySSLType
            else if (KeyComparer.Compare(piName, "proxyssltype") == 0) 
            { PrefixPath = Convert.ToString(piValue); return true; }
            // ProxyUser
            else if (KeyComparer.Compare(piName, "proxyuser") == 0) 
            { Tag = Convert.ToString(piValue); return true; }
            // PseudoColumns
            else if (KeyComparer.Compare(piName, "pseudocolumns") == 0) 
            { ClientId = Convert.ToString(piValue); return true; }
            // Readonly
            else if (KeyComparer.Compare(piName, "readonly") == 0) 
            { IsVerbose = Convert.ToBoolean(piValue); return true; }
            // RTK
            else if (KeyComparer.Compare(piName, "rtk") == 0) 
            { VersionTag = Convert.ToString(piValue); return true; }
            // Schema
            else if (KeyComparer.Compare(piName, "schema") == 0) 
            { Context = Convert.ToString(piValue); return true; }
            // SSLServerCert
            else if (KeyComparer.Compare(piName, "sslservercert") == 0) 
            { Region = Convert.ToString(piValue); return true; }
            // Tables
            else if (KeyComparer.Compare(piName, "tables") == 0) 
            { Subject = Convert.ToString(piValue); return true; }
            // Timeout
            else if (KeyComparer.Compare(piName, "timeout") == 0) 
            { Counter = Convert.ToInt32(piValue); return true; }
            // UseConnectionPooling
            else if (KeyComparer.Compare(piName, "useconnectionpooling") == 0) 
            { IsActive = Convert.ToBoolean(piValue); return true; }
            // UserDefinedViews
            else if (KeyComparer.Compare(piName, "userdefinedviews") == 0) 
            { KeyName = Convert.ToString(piValue); return true; }
            // UseSandbox
            else if (KeyComparer.Compare(piName, "usesandbox") == 0) 
            { IsStrict = Convert.ToBoolean(piValue); return true; }
            // Verbosity
            else if (KeyComparer.Compare(piName, "verbosity") == 0) 
            { Scope = Convert.ToString(piValue); return true; }
            // Views
            else if (KeyComparer.Compare(piName, "views") == 0) 
            { JoinExpression = Convert.ToString(piValue); return true; }
            // This line is reached only when no compact key matched, and no property has changed.
            // Inside a matched branch the conversion runs before the assignment, so a
            // FormatException or OverflowException from Convert escapes this method with the
            // property still holding its old value.
            return false;
        }
        // returns the display name for a given property name, or an empty string if it is unknown
        public override string GetString(string piPropertyName)
        {
            // AutoCache
            if (KeyComparer.Compare(piPropertyName, "AutoCache")     == 0 
                || KeyComparer.Compare(piPropertyName, "Auto Cache") == 0 
            )
                return "Auto Cache";
            else if  (KeyComparer.Compare(piPropertyName, "BatchSize")     == 0
                || KeyComparer.Compare(piPropertyName, "Batch Size")       == 0
            )
                return "Batch Size";
            else if  (KeyComparer.Compare(piPropertyName, "BrowsableSchemas")     == 0
                || KeyComparer.Compare(piPropertyName, "Browsable Schemas")       == 0
            )
                return "Browsable Schemas";
            else if  (KeyComparer.Compare(piPropertyName, "CacheConnection")     == 0
                || KeyComparer.Compare(piPropertyName, "Cache Connection")       == 0
            )
                return "Cache Connection";
            else if  (KeyComparer.Compare(piPropertyName, "CacheLocation")     == 0
                || KeyComparer.Compare(piPropertyName, "Cache Location")       == 0
            )
                return "Cache Location";
            else if  (KeyComparer.Compare(piPropertyName, "CacheMetadata")     == 0
                || KeyComparer.Compare(piPropertyName, "Cache Metadata")       == 0
            )
                return "Cache Metadata";
            else if  (KeyComparer.Compare(piPropertyName, "CacheProvider")     == 0
                || KeyComparer.Compare(piPropertyName, "Cache Provider")       == 0
            )
                return "Cache Provider";
            else if  (KeyComparer.Compare(piPropertyName, "CacheTolerance")     == 0
                || KeyComparer.Compare(piPropertyName, "Cache Tolerance")       == 0
            )
                return "Cache Tolerance";
            else if  (KeyComparer.Compare(piPropertyName, "CallbackURL")     == 0
                || KeyComparer.Compare(piPropertyName, "Callback URL")       == 0
            )
                return "Callback URL";
            else if  (KeyComparer.Compare(piPropertyName, "ConnectionLifeTime")     == 0
                || KeyComparer.Compare(piPropertyName, "Connection Life Time")       == 0
            )
                return "Connection Life Time";
            else if  (KeyComparer.Compare(piPropertyName, "FirewallPassword")     == 0
                || KeyComparer.Compare(piPropertyName, "Firewall Password")       == 0
            )
                return "Firewall Password";
            else if  (KeyComparer.Compare(piPropertyName, "FirewallPort")     == 0
                || KeyComparer.Compare(piPropertyName, "Firewall Port")       == 0
            )
                return "Firewall Port";
            else if  (KeyComparer.Compare(piPropertyName, "FirewallServer")     == 0
                || KeyComparer.Compare(piPropertyName, "Firewall Server")       == 0
            )
                return "Firewall Server";
            else if  (KeyComparer.Compare(piPropertyName, "FirewallType")     == 0
                || KeyComparer.Compare(piPropertyName, "Firewall Type")       == 0
            )
                return "Firewall Type";
            else if  (KeyComparer.Compare(piPropertyName, "FirewallUser")     == 0
                || KeyComparer.Compare(piPropertyName, "Firewall User")       == 0
            )
                return "Firewall User";
            else if  (KeyComparer.Compare(piPropertyName, "InitiateOAuth")     == 0
                || KeyComparer.Compare(piPropertyName, "Initiate OAuth")       == 0
            )
                return "Initiate OAuth";
            else if  (KeyComparer.Compare(piPropertyName, "Location")     == 0
                || KeyComparer.Compare(piPropertyName, "Location")       == 0
            )
                return "Location";
            else if  (KeyComparer.Compare(piPropertyName, "LocationId")     == 0
                || KeyComparer.Compare(piPropertyName, "Location Id")       == 0
            )
                return "Location Id";
            else if  (KeyComparer.Compare(piPropertyName, "Logfile")     == 0
                || KeyComparer.Compare(piPropertyName, "Logfile")       == 0
            )
                return "Logfile";
            else if  (KeyComparer.Compare(piPropertyName, "LogModules")     == 0
                || KeyComparer.Compare(piPropertyName, "Log Modules")       == 0
            )
                return "Log Modules";
            else if  (KeyComparer.Compare(piPropertyName, "MaxLogFileCount")     == 0
                || KeyComparer.Compare(piPropertyName, "Max Log File Count")       == 0
            )
                return "Max Log File Count";
            else if  (KeyComparer.Compare(piPropertyName, "MaxLogFileSize")     == 0
                || KeyComparer.Compare(piPropertyName, "Max Log File Size")       == 0
            )
                return "Max Log File Size";
            else if  (KeyComparer.Compare(piPropertyName, "MaxRows")     == 0
                || KeyComparer.Compare(piPropertyName, "Max Rows")       == 0
            )
                return "Max Rows";
            else if  (KeyComparer.Compare(piPropertyName, "OAuthAccessToken")     == 0
                || KeyComparer.Compare(piPropertyName, "OAuth Access Token")       == 0
            )
                return "OAuth Access Token";
            else if  (KeyComparer.Compare(piPropertyName, "OAuthClientId")     == 0
                || KeyComparer.Compare(piPropertyName, "OAuth Client Id")       == 0
            )
                return "OAuth Client Id";
            else if  (KeyComparer.Compare(piPropertyName, "OAuthClientSecret")     == 0
                || KeyComparer.Compare(piPropertyName, "OAuth Client Secret")       == 0
            )
                return "OAuth Client Secret";
            else if  (KeyComparer.Compare(piPropertyName, "OAuthExpiresIn")     == 0
                || KeyComparer.Compare(piPropertyName, "OAuth Expires In")       == 0
            )
                return "OAuth Expires In";
            else if  (KeyComparer.Compare(piPropertyName, "OAuthRefreshToken")     == 0
                || KeyComparer.Compare(piPropertyName, "OAuth Refresh Token")       == 0
            )
                return "OAuth Refresh Token";
            else if  (KeyComparer.Compare(piPropertyName, "OAuthSettingsLocation")     == 0
                || KeyComparer.Compare(piPropertyName, "OAuth Settings Location")       == 0
            )
                return "OAuth Settings Location";
            else if  (KeyComparer.Compare(piPropertyName, "OAuthTokenTimestamp")     == 0
                || KeyComparer.Compare(piPropertyName, "OAuth Token Timestamp")       == 0
            )
                return "OAuth Token Timestamp";
            else if  (KeyComparer.Compare(piPropertyName, "OAuthVerifier")     == 0
                || KeyComparer.Compare(piPropertyName, "OAuth Verifier")       == 0
            )
                return "OAuth Verifier";
            else if  (KeyComparer.Compare(piPropertyName, "Offline")     == 0
                || KeyComparer.Compare(piPropertyName, "Offline")       == 0
            )
                return "Offline";
            else if  (KeyComparer.Compare(piPropertyName, "Other")     == 0
                || KeyComparer.Compare(piPropertyName, "Other")       == 0
            )
                return "Other";
            else if  (KeyComparer.Compare(piPropertyName, "PoolIdleTimeout")     == 0
                || KeyComparer.Compare(piPropertyName, "Pool Idle Timeout")       == 0
            )
                return "Pool Idle Timeout";
            else if  (KeyComparer.Compare(piPropertyName, "PoolMaxSize")     == 0
                || KeyComparer.Compare(piPropertyName, "Pool Max Size")       == 0
            )
                return "Pool Max Size";
            else if  (KeyComparer.Compare(piPropertyName, "PoolMinSize")     == 0
                || KeyComparer.Compare(piPropertyName, "Pool Min Size")       == 0
            )
                return "Pool Min Size";
            else if  (KeyComparer.Compare(piPropertyName, "PoolWaitTime")     == 0
                || KeyComparer.Compare(piPropertyName, "Pool Wait Time")       == 0
            )
                return "Pool Wait Time";
            else if  (KeyComparer.Compare(piPropertyName, "ProxyAuthScheme")     == 0
                || KeyComparer.Compare(piPropertyName, "Proxy Auth Scheme")       == 0
            )
                return "Proxy Auth Scheme";
            else if  (KeyComparer.Compare(piPropertyName, "ProxyAutoDetect")     == 0
                || KeyComparer.Compare(piPropertyName, "Proxy Auto Detect")       == 0
            )
                return "Proxy Auto Detect";
            else if  (KeyComparer.Compare(piPropertyName, "ProxyExceptions")     == 0
                || KeyComparer.Compare(piPropertyName, "Proxy Exceptions")       == 0
            )
                return "Proxy Exceptions";
            else if  (KeyComparer.Compare(piPropertyName, "ProxyPassword")     == 0
                || KeyComparer.Compare(piPropertyName, "Proxy Password")       == 0
            )
                return "Proxy Password";
            else if  (KeyComparer.Compare(piPropertyName, "ProxyPort")     == 0
                || KeyComparer.Compare(piPropertyName, "Proxy Port")       == 0
            )
                return "Proxy Port";
            else if  (KeyComparer.Compare(piPropertyName, "ProxyServer")     == 0
                || KeyComparer.Compare(piPropertyName, "Proxy Server")       == 0
            )
                return "Proxy Server";
            else if  (KeyComparer.Compare(piPropertyName, "ProxySSLType")     == 0
                || KeyComparer.Compare(piPropertyName, "Proxy SSL Type")       == 0
            )
                return "Proxy SSL Type";
            else if  (KeyComparer.Compare(piPropertyName, "ProxyUser")     == 0
                || KeyComparer.Compare(piPropertyName, "Proxy User")       == 0
            )
                return "Proxy User";
            else if  (KeyComparer.Compare(piPropertyName, "PseudoColumns")     == 0
                || KeyComparer.Compare(piPropertyName, "Pseudo Columns")       == 0
            )
                return "Pseudo Columns";
            else if  (KeyComparer.Compare(piPropertyName, "Readonly")     == 0
                || KeyComparer.Compare(piPropertyName, "Readonly")       == 0
            )
                return "Readonly";
            else if  (KeyComparer.Compare(piPropertyName, "RTK")     == 0
                || KeyComparer.Compare(piPropertyName, "RTK")       == 0
            )
                return "RTK";
            else if  (KeyComparer.Compare(piPropertyName, "Schema")     == 0
                || KeyComparer.Compare(piPropertyName, "Schema")       == 0
            )
                return "Schema";
            else if  (KeyComparer.Compare(piPropertyName, "SSLServerCert")     == 0
                || KeyComparer.Compare(piPropertyName, "SSL Server Cert")       == 0
            )
                return "SSL Server Cert";
            else if  (KeyComparer.Compare(piPropertyName, "Tables")     == 0
                || KeyComparer.Compare(piPropertyName, "Tables")       == 0
            )
                return "Tables";
            else if  (KeyComparer.Compare(piPropertyName, "Timeout")     == 0
                || KeyComparer.Compare(piPropertyName, "Timeout")       == 0
            )
                return "Timeout";
            else if  (KeyComparer.Compare(piPropertyName, "UseConnectionPooling")     == 0
                || KeyComparer.Compare(piPropertyName, "Use Connection Pooling")       == 0
            )
                return "Use Connection Pooling";
            else if  (KeyComparer.Compare(piPropertyName, "UserDefinedViews")     == 0
                || KeyComparer.Compare(piPropertyName, "User Defined Views")       == 0
            )
                return "User Defined Views";
            else if  (KeyComparer.Compare(piPropertyName, "UseSandbox")     == 0
                || KeyComparer.Compare(piPropertyName, "Use Sandbox")       == 0
            )
                return "Use Sandbox";
            else if  (KeyComparer.Compare(piPropertyName, "Verbosity")     == 0
                || KeyComparer.Compare(piPropertyName, "Verbosity")       == 0
            )
                return "Verbosity";
            else if  (KeyComparer.Compare(piPropertyName, "Views")     == 0
                || KeyComparer.Compare(piPropertyName, "Views")       == 0
            )
                return "Views";
            else
            {
                // An unknown name yields an empty string rather than null, so callers can test the
                // result for length. A known name in either form comes back spaced: "ProxySSLType"
                // and "Proxy SSL Type" both give "Proxy SSL Type", the same text that GetKeys
                // lists.
                return "";
            }
        }
        // Adds the string value of every property that the set does not hold yet
        public override void Publish(SettingsDictionary propertyInternalStringSet)
        {
            // AutoCache
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("AutoCache"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("AutoCache"), IsReadable.ToString()); }

            // BatchSize
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("BatchSize"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("BatchSize"), KeyCount.ToString()); }

            // BrowsableSchemas
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("BrowsableSchemas"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("BrowsableSchemas"), LocalPath.ToString()); }

            // CacheConnection
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("CacheConnection"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("CacheConnection"), NodeName.ToString()); }

            // CacheLocation
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("CacheLocation"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("CacheLocation"), ProxyHost.ToString()); }

            // CacheMetadata
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("CacheMetadata"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("CacheMetadata"), IsForced.ToString()); }

            // CacheProvider
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("CacheProvider"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("CacheProvider"), Username.ToString()); }

            // CacheTolerance
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("CacheTolerance"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("CacheTolerance"), Port.ToString()); }

            // CallbackURL
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("CallbackURL"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("CallbackURL"), CertificatePath.ToString()); }

            // ConnectionLifeTime
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("ConnectionLifeTime"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("ConnectionLifeTime"), Timeout.ToString()); }

            // FirewallPassword
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("FirewallPassword"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("FirewallPassword"), Password.ToString()); }

            // FirewallPort
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("FirewallPort"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("FirewallPort"), RetryCount.ToString()); }

            // FirewallServer
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("FirewallServer"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("FirewallServer"), DatabaseName.ToString()); }

            // FirewallType
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("FirewallType"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("FirewallType"), RemoteUrl.ToString()); }

            // FirewallUser
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("FirewallUser"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("FirewallUser"), UserAgent.ToString()); }

            // InitiateOAuth
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("InitiateOAuth"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("InitiateOAuth"), SessionToken.ToString()); }

            // Location
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("Location"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("Location"), SchemaName.ToString()); }

            // LocationId
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("LocationId"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("LocationId"), FilterExpression.ToString()); }

            // Logfile
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("Logfile"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("Logfile"), OrderBy.ToString()); }

            // LogModules
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("LogModules"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("LogModules"), TableName.ToString()); }

            // MaxLogFileCount
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("MaxLogFileCount"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("MaxLogFileCount"), PageSize.ToString()); }

            // MaxLogFileSize
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("MaxLogFileSize"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("MaxLogFileSize"), Endpoint.ToString()); }

            // MaxRows
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("MaxRows"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("MaxRows"), MaxBatchSize.ToString()); }

            // OAuthAccessToken
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("OAuthAccessToken"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("OAuthAccessToken"), ContentType.ToString()); }

            // OAuthClientId
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("OAuthClientId"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("OAuthClientId"), Host.ToString()); }

            // OAuthClientSecret
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("OAuthClientSecret"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("OAuthClientSecret"), Location.ToString()); }

            // OAuthExpiresIn
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("OAuthExpiresIn"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("OAuthExpiresIn"), Origin.ToString()); }

            // OAuthRefreshToken
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("OAuthRefreshToken"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("OAuthRefreshToken"), Realm.ToString()); }

            // OAuthSettingsLocation
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("OAuthSettingsLocation"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("OAuthSettingsLocation"), Identifier.ToString()); }

            // OAuthTokenTimestamp
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("OAuthTokenTimestamp"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("OAuthTokenTimestamp"), Title.ToString()); }

            // OAuthVerifier
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("OAuthVerifier"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("OAuthVerifier"), BasePath.ToString()); }

            // Offline
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("Offline"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("Offline"), IsCompressed.ToString()); }

            // Other
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("Other"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("Other"), QueryText.ToString()); }

            // PoolIdleTimeout
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("PoolIdleTimeout"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("PoolIdleTimeout"), Threshold.ToString()); }

            // PoolMaxSize
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("PoolMaxSize"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("PoolMaxSize"), Flags.ToString()); }

            // PoolMinSize
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("PoolMinSize"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("PoolMinSize"), Revision.ToString()); }

            // PoolWaitTime
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("PoolWaitTime"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("PoolWaitTime"), Generation.ToString()); }

            // ProxyAuthScheme
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("ProxyAuthScheme"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("ProxyAuthScheme"), FormatName.ToString()); }

            // ProxyAutoDetect
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("ProxyAutoDetect"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("ProxyAutoDetect"), IsSecure.ToString()); }

            // ProxyExceptions
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("ProxyExceptions"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("ProxyExceptions"), Zone.ToString()); }

            // ProxyPassword
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("ProxyPassword"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("ProxyPassword"), NodeLabel.ToString()); }

            // ProxyPort
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("ProxyPort"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("ProxyPort"), Attempts.ToString()); }

            // ProxyServer
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("ProxyServer"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("ProxyServer"), NamePrefix.ToString()); }

            // ProxySSLType
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("ProxySSLType"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("ProxySSLType"), PrefixPath.ToString()); }

            // ProxyUser
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("ProxyUser"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("ProxyUser"), Tag.ToString()); }

            // PseudoColumns
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("PseudoColumns"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("PseudoColumns"), ClientId.ToString()); }

            // Readonly
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("Readonly"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("Readonly"), IsVerbose.ToString()); }

            // RTK
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("RTK"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("RTK"), VersionTag.ToString()); }

            // Schema
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("Schema"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("Schema"), Context.ToString()); }

            // SSLServerCert
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("SSLServerCert"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("SSLServerCert"), Region.ToString()); }

            // Tables
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("Tables"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("Tables"), Subject.ToString()); }

            // Timeout
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("Timeout"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("Timeout"), Counter.ToString()); }

            // UseConnectionPooling
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("UseConnectionPooling"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("UseConnectionPooling"), IsActive.ToString()); }

            // UserDefinedViews
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("UserDefinedViews"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("UserDefinedViews"), KeyName.ToString()); }

            // UseSandbox
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("UseSandbox"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("UseSandbox"), IsStrict.ToString()); }

            // Verbosity
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("Verbosity"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("Verbosity"), Scope.ToString()); }

            // Views
            if (!propertyInternalStringSet.ContainsKey(KeywordRegistry.GetLookupKey("Views"))) { propertyInternalStringSet.AddEntry(KeywordRegistry.GetStorageKey("Views"), JoinExpression.ToString()); }
        }
    }
}
