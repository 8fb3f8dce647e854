/*
 * Holds ADO.NET connection settings for a data provider, kept in step across three stores. The
 * typed properties read and write a platform-specific settings manager from the rxo240o namespace.
 * The base DbConnectionStringBuilder dictionary is keyed by display names such as "Auth Scheme". A
 * user-input map is keyed by whitespace-free lowercase names such as "authscheme". Keywords the
 * manager rejects but that appear in a fixed list of extra names go into a separate string
 * dictionary instead. Assigning ConnectionString picks the manager's platform from the CDataApp
 * key before the base class re-parses the string through the overridden Clear and indexer, and
 * reading it writes out the manager's keywords followed by any stored extra names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Security;
using System.ComponentModel.Design;
using System.IO;
using System.Text.RegularExpressions;
#pragma warning disable 1591

namespace System.Data.CData.Excel {
  /// <summary>
  /// DefaultProperty makes a property grid select AuthScheme first. When the class-level
  /// TypeConverter supports property lists, a grid takes the set and order of properties shown from
  /// that converter rather than from the order in which they are declared here.
  /// </summary>
  [TypeConverter(typeof(ExcelConnectionStringBuilderPropertySorter))]
  [DefaultProperty("AuthScheme")]
  public class ExcelConnectionStringBuilder : DbConnectionStringBuilder {
    
    /// <summary>
    /// Chaining with an empty string sends construction through the ConnectionString setter's empty
    /// branch, so a new builder starts from the base class's cleared state. During that reset the
    /// overridden Clear reaches PropertyManagerInternal, which creates the manager lazily with a
    /// null platform.
    /// </summary>
    public ExcelConnectionStringBuilder() : this("")
    {
    }

    /// <summary>
    /// Field initializers such as _validKeyWords have already run when this body executes, so the
    /// setter can rely on them. A non-empty string picks a platform and is parsed; null or empty
    /// takes only the base-class path.
    /// </summary>
    public ExcelConnectionStringBuilder(string connString)
    {
      // An unknown keyword in connString surfaces here as the ArgumentException built by
      // InvalidKeyword, because the base parser assigns each pair through the overridden indexer,
      // and a rejected key throws from there.
      this.ConnectionString = connString;
    }

    /// <summary>
    /// Settings object behind every typed property. It is replaced wholesale whenever a non-empty
    /// ConnectionString is assigned, so values set through properties before that assignment do not
    /// carry over into the new object. Otherwise it is created on first use with a null platform.
    /// </summary>
    private rxo240o.ConnectionSettings _platPropertyManager;
    /// <summary>
    /// Values for keywords in the extra-name list, keyed by their whitespace-free lowercase form
    /// and held as strings. Created on first use and dropped by Clear. They are not mirrored in the
    /// base dictionary, which is why the ConnectionString getter appends them itself.
    /// </summary>
    private Dictionary<string, string> _undocumentedProperties;
    /// <summary>
    /// Receives each write that passes through SetValue, under the normalized key and with the
    /// original, unconverted value. Created lazily and dropped by Clear, so it holds only what was
    /// set since the last reset.
    /// </summary>
    private rxo240o.SettingsMap _userInputProperties;
    /// <summary>
    /// Per-instance copy of the extra-name list, built on first use from
    /// GetDefaultUndocumentedPropertyList. Clear leaves it in place, because the list depends on
    /// nothing the builder stores.
    /// </summary>
    private List<string> _providerUndocumentedPropertyList;

    /// <summary>
    /// Lets code in the assembly reach the manager before any connection string has been assigned.
    /// The ConnectionString setter does not use this getter; it assigns the field directly with the
    /// platform it parsed.
    /// </summary>
    [Browsable(false)]
    internal rxo240o.ConnectionSettings PropertyManagerInternal
    {
      get
      {
        // ForPlatform(null) is passed here, while GetPlatform returns "ado" for strings without a
        // CDataApp key. The platform a builder ends up with therefore depends on whether the
        // manager was first created here or by the setter.
        if (this._platPropertyManager == null)
          this._platPropertyManager = rxo240o.ConnectionSettings.ForPlatform(null);
        return this._platPropertyManager;
      }
    }

    /// <summary>
    /// Declared without override, so it hides DbConnectionStringBuilder.ConnectionString. Calls
    /// made through a base-class reference read and write the base string directly and skip the
    /// platform selection and the extra-name output below.
    /// </summary>
    public string ConnectionString
    {
      get
      {
        // The string is rebuilt from scratch on every read. First come the manager keywords that
        // pass both checks below, then the extra-name keywords that have a stored value. Whatever
        // the writer's a call returns is the result.
        rxo240o.ConnectionStringWriter mwGcs = new rxo240o.ConnectionStringWriter();
        // Keys comes from the cached manager setting names, not from the base dictionary. So only
        // keywords the manager lists are considered by this loop, and every one of them is tried
        // whether or not it was ever assigned.
        foreach (string text1 in (IEnumerable) this.Keys)
        {
          // Lowercased with the invariant culture, so the lookups below see the same form whatever
          // the machine's locale. For example, a name "AuthScheme" becomes "authscheme".
          string str1 = text1.ToLowerInvariant();
          object obj;
          // ShouldSerialize is the base class's check and is not overridden here. TryGetValue also
          // strips whitespace, so a keyword is written only when both agree it is present. The out
          // value is discarded; the indexer below reads the value again.
          if (this.ShouldSerialize(str1) && this.TryGetValue(str1, out obj))
          {
            // Formats with the invariant culture, so a bool set to true is written as "True" and
            // an int such as 600 as "600" on any machine. A null value is passed on as null
            // instead of being converted to an empty string.
            string str2 = this[str1] == null ? (string) null : Convert.ToString(this[str1], (IFormatProvider) CultureInfo.InvariantCulture);
            mwGcs.t(str1, str2);
          }
        }
        // Extra-name keywords follow the manager keywords. Iterating the list instead of the
        // dictionary fixes their output order to the list's alphabetical order, and leaves out any
        // dictionary key that is not in the list.
        foreach (string text2 in this.ProviderUndocumentedPropertyList)
        {
          string lowerInvariant = text2.ToLowerInvariant();
          // Listed names that were never assigned are skipped, so a builder with no extra names
          // set adds nothing from this loop.
          if (this.UndocumentedProperties.ContainsKey(lowerInvariant))
            mwGcs.t(lowerInvariant, this.UndocumentedProperties[lowerInvariant]);
        }
        return mwGcs.a();
      }
      set
      {
        // Assigning null or an empty string takes the base path, which clears the builder through
        // the overridden Clear. The manager keeps its current platform and has only its values
        // reset.
        if (string.IsNullOrEmpty(value))
        {
          base.ConnectionString = value;
        }
        else
        {
          // The platform is picked before parsing, so the manager that later accepts or rejects
          // each keyword matches the CDataApp value in the same string. For example,
          // "CDataApp=abc;User=u" yields a manager built for "abc", and a string without that key
          // yields one built for "ado".
          this._platPropertyManager = rxo240o.ConnectionSettings.ForPlatform(ExcelConnectionStringBuilder.GetPlatform(value));
          // The text is read by the rxo240o reader and written again through the writer, and only
          // that rewritten text reaches the base class. Pairs come from the reader's F calls until
          // one returns null.
          rxo240o.ConnectionStringReader frJ = new rxo240o.ConnectionStringReader(value);
          rxo240o.ConnectionStringWriter mwGcs = new rxo240o.ConnectionStringWriter();
          rxo240o.ConnectionStringPair pair;
          while ((pair = frJ.F()) != null)
          {
            string str = pair.C;
            object obj = pair.P;
            // Each pair's C and P members go to the writer's t member in the order read. Nothing
            // is checked here; an unknown keyword is rejected later, when the base parser hands it
            // to the indexer.
            mwGcs.t(str, obj);
          }
          // The base setter clears the builder through the overridden Clear, which resets the
          // manager created just above. It then assigns each parsed pair through the overridden
          // indexer, so every keyword goes through TrySetValue and updates the manager, the base
          // dictionary and the user-input map together. An unknown keyword throws from this line.
          base.ConnectionString = mwGcs.a();
        }
      }
    }

    /// <summary>
    /// Every typed property follows this pattern: the getter reads only the manager member, and the
    /// setter writes that member first and then calls SetValue with the display name. SetValue
    /// stores the string form in the base dictionary under "Access Key" and the raw value in the
    /// user-input map under "accesskey". DefaultValue only informs designers; the value returned
    /// before any assignment is whatever the manager holds.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Access Key")]
    [Description("Your account access key. This value is accessible from your security credentials page.")]
    [Category("Authentication")]
    [DefaultValue("")]
    public string AccessKey { get { return this.PropertyManagerInternal.U; } set { this.PropertyManagerInternal.U = value; this.SetValue("Access Key", (object) value); } }
    
    /// <summary>
    /// For bool properties, SetValue converts with the current culture, so setting true stores
    /// "True" in the base dictionary under "Aggregate Files". The user-input map receives the boxed
    /// bool under "aggregatefiles".
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("Data")]
    [DefaultValue(false)]
    [DisplayName("Aggregate Files")]
    [Description("Allows URI to be set to a local directory instead of a single file. Aggregates the contents of all identically structured files in the directory to one table per sheet.")]
    public bool AggregateFiles { get { return this.PropertyManagerInternal.f; } set { this.PropertyManagerInternal.f = value; SetValue("Aggregate Files", (object)value); } }

    /// <summary>
    /// The attribute default here is true, unlike most bool properties in this class, so a designer
    /// marks false as a changed value. The actual starting value still comes from the manager's B
    /// member.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("Data")]
    [DefaultValue(true)]
    [DisplayName("Allow Formula")]
    [Description("Whether or not to treat values starting with an equals (=) sign as formulas during INSERTs and updates.")]
    public bool AllowFormula { get { return this.PropertyManagerInternal.B; } set { this.PropertyManagerInternal.B = value; SetValue("Allow Formula", (object)value); } }

    /// <summary>
    /// Whitespace removal maps the display name "Auth Key" to the keyword "authkey". builder["Auth
    /// Key"], builder["authkey"] and builder["AUTH KEY"] therefore all normalize to the same string
    /// before they reach the manager.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("")]
    [DisplayName("Auth Key")]
    [Description("The authentication secret used to request and obtain the OAuth Access Token.")]
    public string AuthKey { get { return this.PropertyManagerInternal.J; } set { this.PropertyManagerInternal.J = value; SetValue("Auth Key", (object)value); } }

    /// <summary>
    /// The candidate list is one comma-separated string read by
    /// ExcelConnectionStringBuilderConverter. The setter itself does no checking, so a value
    /// outside the list is passed to the manager as given. RefreshProperties.All, used on every
    /// property in this class, makes a grid re-query all properties after this one changes.
    /// </summary>
    [TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
    [CandidateValue(@"AwsRootKeys,AwsEC2Roles,AwsIAMRoles,ADFS,Okta,PingFederate,AwsTempCredentials,AwsCredentialsFile,AzureAD,AzureMSI,AzureServicePrincipal,AzureServicePrincipalCert,AccessKey,AzureStorageSAS,HMAC,OAuth,Basic,OneLogin,SFTP,None,Negotiate,OAuthClient,OAuthJWT,OAuthPKCE,GCPInstanceAccount,Digest,OAuthPassword,")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [DisplayName("Auth Scheme")]
    [Category("Authentication")]
    [Description("The type of authentication to use when connecting to remote services.")]
    public string AuthScheme { get { return this.PropertyManagerInternal.F; } set { this.PropertyManagerInternal.F = value; SetValue("Auth Scheme", (object)value); } }

    /// <summary>
    /// A null assignment passes null to the base indexer through SetValue, while the user-input map
    /// still receives null under "authtoken".
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("")]
    [DisplayName("Auth Token")]
    [Description("The authentication token used to request and obtain the OAuth Access Token.")]
    public string AuthToken { get { return this.PropertyManagerInternal.L; } set { this.PropertyManagerInternal.L = value; SetValue("Auth Token", (object)value); } }

    /// <summary>
    /// Writes through the indexer, such as builder["autocache"] = "true", reach the manager's
    /// TrySetSetting with the string unchanged. Any conversion from "true" to the bool read back
    /// here therefore happens in the manager, not in this class.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("Caching")]
    [DefaultValue(false)]
    [DisplayName("Auto Cache")]
    [Description("Specifies whether the content of tables targeted by SELECT queries is automatically cached to the specified cache database.")]
    public bool AutoCache { get { return this.PropertyManagerInternal.M; } set { this.PropertyManagerInternal.M = value; SetValue("Auto Cache", (object)value); } }

    /// <summary>
    /// The keyword form drops the spaces and lowercases the whole name, so "AWS Access Key" becomes
    /// "awsaccesskey". The property name AWSAccessKey normalizes to the same string, so either
    /// spelling works in the indexer.
    /// </summary>
    [MyBrowsable]
    [RefreshProperties(RefreshProperties.All)]
    [Category("AWS Authentication")]
    [DefaultValue("")]
    [DisplayName("AWS Access Key")]
    [Description("Specifies your AWS account access key. This value is accessible from your AWS security credentials page.")]
    public string AWSAccessKey { get { return this.PropertyManagerInternal.g; } set { this.PropertyManagerInternal.g = value; SetValue("AWS Access Key", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("AWS Authentication")]
    [MyBrowsable]
    [DefaultValue("")]
    [DisplayName("AWS External Id")]
    [Description("A unique identifier that might be required when you assume a role in another account.")]
    public string AWSExternalId { get { return this.PropertyManagerInternal.a; } set { this.PropertyManagerInternal.a = value; SetValue("AWS External Id", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("AWS Authentication")]
    [DefaultValue("")]
    [DisplayName("AWS Principal ARN")]
    [Description("The ARN of the SAML Identity provider in your AWS account.")]
    public string AWSPrincipalARN { get { return this.PropertyManagerInternal.w; } set { this.PropertyManagerInternal.w = value; SetValue("AWS Principal ARN", (object)value); } }

    /// <summary>
    /// The attribute default "NORTHERNVIRGINIA" is one of the listed candidates. Nothing in this
    /// setter checks an assigned value against the list, so AWSRegion = "x" is stored in all three
    /// places exactly as given.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
    [CandidateValue(@"OHIO,NORTHERNVIRGINIA,NORTHERNCALIFORNIA,OREGON,CAPETOWN,HONGKONG,HYDERABAD,JAKARTA,MALAYSIA,MELBOURNE,MUMBAI,OSAKA,SEOUL,SINGAPORE,SYDNEY,TOKYO,CENTRAL,CALGARY,BEIJING,NINGXIA,FRANKFURT,IRELAND,LONDON,MILAN,PARIS,SPAIN,STOCKHOLM,ZURICH,TELAVIV,BAHRAIN,UAE,SAOPAULO,GOVCLOUDEAST,GOVCLOUDWEST,ISOLATEDUSEAST,ISOLATEDUSEASTB,ISOLATEDUSWEST,ISOLATEDEUWEST")]
    [Category("AWS Authentication")]
    [DefaultValue("NORTHERNVIRGINIA")]
    [DisplayName("AWS Region")]
    [Description("The hosting region for your Amazon Web Services.")]
    [MyBrowsable]
    public string AWSRegion { get { return this.PropertyManagerInternal.R; } set { this.PropertyManagerInternal.R = value; SetValue("AWS Region", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("AWS Authentication")]
    [DefaultValue("")]
    [DisplayName("AWS Role ARN")]
    [MyBrowsable]
    [Description("The Amazon Resource Name of the role to use when authenticating.")]
    public string AWSRoleARN { get { return this.PropertyManagerInternal.V; } set { this.PropertyManagerInternal.V = value; SetValue("AWS Role ARN", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("AWS Authentication")]
    [DefaultValue("")]
    [DisplayName("AWS Secret Key")]
    [Description("Your AWS account secret key. This value is accessible from your AWS security credentials page.")]
    [MyBrowsable]
    public string AWSSecretKey { get { return this.PropertyManagerInternal.b; } set { this.PropertyManagerInternal.b = value; SetValue("AWS Secret Key", (object)value); } }
    
    [RefreshProperties(RefreshProperties.All)]
    [Category("AWS Authentication")]
    [DefaultValue("")]
    [DisplayName("AWS Session Token")]
    [Description("Your AWS session token.")]
    public string AWSSessionToken { get { return this.PropertyManagerInternal.t; } set { this.PropertyManagerInternal.t = value; SetValue("AWS Session Token", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("AWS Authentication")]
    [DefaultValue("")]
    [DisplayName("AWS Web Identity Token")]
    [Description("The OAuth 2.0 access token or OpenID Connect ID token that is provided by an identity provider.")]
    public string AWSWebIdentityToken { get { return this.PropertyManagerInternal.s; } set { this.PropertyManagerInternal.s = value; SetValue("AWS Web Identity Token", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Azure Authentication")]
    [DefaultValue("")]
    [DisplayName("Azure Access Key")]
    [Description("The storage key associated with your Azure account.")]
    [MyBrowsable]
    public string AzureAccessKey { get { return this.PropertyManagerInternal.o; } set { this.PropertyManagerInternal.o = value; SetValue("Azure Access Key", (object)value); } }

    /// <summary>
    /// The default "GLOBAL" is the first of the four candidates. The value is kept exactly as
    /// assigned, so a lowercase "global" is left for the manager to interpret.
    /// </summary>
    [TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
    [CandidateValue(@"GLOBAL,CHINA,USGOVT,USGOVTDOD")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Azure Authentication")]
    [DefaultValue("GLOBAL")]
    [DisplayName("Azure Environment")]
    [Description("Specifies the Azure network environment to which you will connect. Must be the same network to which your Azure account was added.")]
    public string AzureEnvironment { get { return this.PropertyManagerInternal.lcz; } set { this.PropertyManagerInternal.lcz = value; SetValue("Azure Environment", (object)value); } }

    [MyBrowsable]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Azure Authentication")]
    [DefaultValue("")]
    [DisplayName("Azure Shared Access Signature")]
    [Description("A shared access key signature that may be used for authentication.")]
    public string AzureSharedAccessSignature { get { return this.PropertyManagerInternal.d; } set { this.PropertyManagerInternal.d = value; SetValue("Azure Shared Access Signature", (object)value); } }

    [MyBrowsable]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Azure Authentication")]
    [DefaultValue("")]
    [DisplayName("Azure Storage Account")]
    [Description("The name of your Azure storage account.")]
    public string AzureStorageAccount { get { return this.PropertyManagerInternal.h; } set { this.PropertyManagerInternal.h = value; SetValue("Azure Storage Account", (object)value); } }

    [MyBrowsable]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Azure Authentication")]
    [DefaultValue("")]
    [DisplayName("Azure Tenant")]
    [Description("Identifies the Microsoft Excel tenant being used to access data, either by name (for example, contoso.omnicrosoft.com) or ID. (Conditional).")]
    public string AzureTenant { get { return this.PropertyManagerInternal.X; } set { this.PropertyManagerInternal.X = value; SetValue("Azure Tenant", (object)value); } }

    /// <summary>
    /// Int properties box the value for SetValue. For example, BatchSize = 500 stores "500" in the
    /// base dictionary under "Batch Size" and the boxed 500 in the user-input map under
    /// "batchsize".
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue(0)]
    [DisplayName("Batch Size")]
    [Description("Specifies the maximum number of rows included in each batch operation. Set to 0 to submit the entire batch as a single request.")]
    public int BatchSize { get { return this.PropertyManagerInternal.lda; } set { this.PropertyManagerInternal.lda = value; SetValue("Batch Size", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Schema")]
    [DefaultValue("")]
    [DisplayName("Browsable Schemas")]
    [Description("Optional setting that restricts the schemas reported to a subset of all available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC .")]
    public string BrowsableSchemas { get { return this.PropertyManagerInternal.i; } set { this.PropertyManagerInternal.i = value; SetValue("Browsable Schemas", (object)value); } }
    
    [RefreshProperties(RefreshProperties.All)]
    [Category("Connection")]
    [DefaultValue(true)]
    [DisplayName("Buffer Changes")]
    [Description("Indicates whether to hold changes to the data in memory until the connection is closed.")]
    public bool BufferChanges { get { return this.PropertyManagerInternal.ldb; } set { this.PropertyManagerInternal.ldb = value; SetValue("Buffer Changes", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Caching")]
    [DefaultValue("")]
    [DisplayName("Cache Connection")]
    [Description("The connection string for the specified cache database.")]
    public string CacheConnection { get { return this.PropertyManagerInternal.C; } set { this.PropertyManagerInternal.C = value; SetValue("Cache Connection", (object)value); } }

    /// <summary>
    /// The default path holds the %APPDATA% token unexpanded. This class stores and returns it as
    /// plain text and never expands environment variables itself.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("%APPDATA%\\CData\\Excel Data Provider")]
    [DisplayName("Cache Location")]
    [Description("Specifies the path to the cache when caching to a file.")]
    [Editor(typeof(FolderSelector), typeof(UITypeEditor))]
    [Category("Caching")]
    public string CacheLocation { get { return this.PropertyManagerInternal.E; } set { this.PropertyManagerInternal.E = value; SetValue("Cache Location", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Caching")]
    [DefaultValue(false)]
    [DisplayName("Cache Metadata")]
    [Description("Determines whether the provider caches table metadata to a file-based cache database.")]
    public bool CacheMetadata { get { return this.PropertyManagerInternal.ldc; } set { this.PropertyManagerInternal.ldc = value; SetValue("Cache Metadata", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [DisplayName("Cache Provider")]
    [Description("The namespace of an ADO.NET provider. The specified provider is used as the target database for all caching operations.")]
    [Category("Caching")]
    public string CacheProvider { get { return this.PropertyManagerInternal.Q; } set { this.PropertyManagerInternal.Q = value; SetValue("Cache Provider", (object)value); } }

    /// <summary>
    /// With CacheTolerance = 600, the ConnectionString getter writes "600" using invariant
    /// formatting, while the base dictionary holds the current-culture string from SetValue. For
    /// positive integers the two texts match.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(600)]
    [DisplayName("Cache Tolerance")]
    [Description("The tolerance, in seconds, for stale data in the specified cache database.")]
    [Category("Caching")]
    public int CacheTolerance { get { return this.PropertyManagerInternal.ldd; } set { this.PropertyManagerInternal.ldd = value; SetValue("Cache Tolerance", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("")]
    [DisplayName("Callback URL")]
    [Description("The URL users return to after authenticating to Microsoft Excel via OAuth.")]
    public string CallbackURL { get { return this.PropertyManagerInternal.p; } set { this.PropertyManagerInternal.p = value; SetValue("Callback URL", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue("UTF-8")]
    [DisplayName("Charset")]
    [Description("Specifies the session character set for encoding and decoding character data transferred to and from the Microsoft Excel file. The default value is UTF-8.")]
    public string Charset { get { return this.PropertyManagerInternal.K; } set { this.PropertyManagerInternal.K = value; SetValue("Charset", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue("")]
    [DisplayName("Client Culture")]
    [Description("This property can be used to specify the format of data (e.g., currency values) that is accepted by the client application.  This property can be used when the client application does not support the machine's culture settings. For example, Microsoft Access requires 'en-US'.")]
    public string ClientCulture { get { return this.PropertyManagerInternal.y; } set { this.PropertyManagerInternal.y = value; SetValue("Client Culture", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue(0)]
    [DisplayName("Connection Life Time")]
    [Description("Specifies the maximum lifetime of a connection in seconds. When the specified time elapses, the provider closes the connection. Set to 0 or leave empty for no time limit.")]
    public int ConnectionLifeTime { get { return this.PropertyManagerInternal.lde; } set { this.PropertyManagerInternal.lde = value; SetValue("Connection Life Time", (object)value); } }

    /// <summary>
    /// Candidate names such as "Amazon S3" contain spaces. The regex normalizes only keys, never
    /// values, so spaces inside a value are kept as written.
    /// </summary>
    [TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
    [CandidateValue(@"Local,Amazon S3,Azure Blob Storage,Azure Data Lake Storage Gen1,Azure Data Lake Storage Gen2,Azure Data Lake Storage Gen2 SSL,Azure Files,Box,Dropbox,FTP,FTPS,Google Cloud Storage,Google Drive,HDFS,HDFS Secure,HTTP,HTTPS,IBM Object Storage Source,OneDrive,OneLake,Oracle Cloud Storage,SFTP,SharePoint REST,SharePoint SOAP,Custom Stream")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Connection")]
    [DefaultValue("Local")]
    [DisplayName("Connection Type")]
    [Description("Specifies the file storage service, server, or file access protocol through which your Microsoft Excel files are stored and retreived.")]
    public string ConnectionType { get { return this.PropertyManagerInternal.N; } set { this.PropertyManagerInternal.N = value; SetValue("Connection Type", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("AWS Authentication")]
    [DefaultValue("%APPDATA%\\CData\\Excel Data Provider\\CredentialsFile.txt")]
    [DisplayName("Credentials Location")]
    [Description("The location of the settings file where MFA credentials are saved.")]
    [Editor(typeof(FileSelector), typeof(UITypeEditor))]
    public string CredentialsLocation { get { return this.PropertyManagerInternal.z; } set { this.PropertyManagerInternal.z = value; SetValue("Credentials Location", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue("")]
    [DisplayName("Culture")]
    [Description("This setting can be used to specify culture settings that determine how the provider interprets certain data types that are passed into the provider. For example, setting Culture='de-DE' will output German formats even on an American machine.")]
    public string Culture { get { return this.PropertyManagerInternal.JU; } set { this.PropertyManagerInternal.JU = value; SetValue("Culture", (object)value); } }

    /// <summary>
    /// MultilineStringEditor lets a grid user enter line breaks. The value is stored with them
    /// unchanged, and any quoting is left to the ConnectionStringWriter when the string is rebuilt.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue("")]
    [DisplayName("Custom Headers")]
    [Description("Specifies additional HTTP headers to append to the request headers created from other properties, such as ContentType and From. Use this property to customize requests for specialized or nonstandard APIs.")]
    [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
    public string CustomHeaders { get { return this.PropertyManagerInternal.JJ; } set { this.PropertyManagerInternal.JJ = value; SetValue("Custom Headers", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue("")]
    [DisplayName("Custom Url Params")]
    [Description("A string of custom URL parameters to be included with the HTTP request, in the form field1=value1&field2=value2&field3=value3.")]
    public string CustomUrlParams { get { return this.PropertyManagerInternal.JF; } set { this.PropertyManagerInternal.JF = value; SetValue("Custom Url Params", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Connection")]
    [DefaultValue("")]
    [DisplayName("Define Tables")]
    [Description("Map Excel ranges to table names.")]
    public string DefineTables { get { return this.PropertyManagerInternal.JL; } set { this.PropertyManagerInternal.JL = value; SetValue("Define Tables", (object)value); } }

    /// <summary>
    /// Typed as string although the default "-1" is numeric. Through the indexer, "-1" and the int
    /// -1 reach the manager's TrySetSetting as different types, while this property always returns
    /// the manager's string member.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue("-1")]
    [DisplayName("Directory Retrieval Depth")]
    [Description("Limit the subfolders recursively scanned when IncludeSubdirectories is enabled.")]
    public string DirectoryRetrievalDepth { get { return this.PropertyManagerInternal.Jg; } set { this.PropertyManagerInternal.Jg = value; SetValue("Directory Retrieval Depth", (object)value); } }

    /// <summary>
    /// EmptyValueMode and NullValueMode list the same two candidates in opposite order and have
    /// opposite defaults. They are separate manager members, so setting one does not change the
    /// other.
    /// </summary>
    [TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
    [CandidateValue(@"ReadAsEmpty,ReadAsNull")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Data")]
    [DefaultValue("ReadAsEmpty")]
    [DisplayName("Empty Value Mode")]
    [Description("Indicates whether to read the empty values as empty or as null.")]
    public string EmptyValueMode { get { return this.PropertyManagerInternal.Ja; } set { this.PropertyManagerInternal.Ja = value; SetValue("Empty Value Mode", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Data")]
    [DefaultValue(false)]
    [DisplayName("Enable Ole Db Compatibility")]
    [Description("Indicates whether to read the data with the same behavior as the Microsoft OleDB driver.")]
    public bool EnableOleDbCompatibility { get { return this.PropertyManagerInternal.T; } set { this.PropertyManagerInternal.T = value; SetValue("Enable Ole Db Compatibility", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Connection")]
    [DefaultValue("")]
    [DisplayName("Excel File")]
    [Description("The location of an Excel file.")]
    [Editor(typeof(FileSelector), typeof(UITypeEditor))]
    public string ExcelFile { get { return this.PropertyManagerInternal.Jw; } set { this.PropertyManagerInternal.Jw = value; SetValue("Excel File", (object)value); } }

    /// <summary>
    /// PasswordPropertyText only masks the text in a property grid. The value is still stored in
    /// both stores and emitted by the ConnectionString getter like any other setting.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("Firewall")]
    [DefaultValue("")]
    [DisplayName("Firewall Password")]
    [Description("Specifies the password of the user account authenticating to a proxy-based firewall.")]
    [PasswordPropertyText(true)]
    public string FirewallPassword { get { return this.PropertyManagerInternal.JR; } set { this.PropertyManagerInternal.JR = value; SetValue("Firewall Password", (object)value); } }

    /// <summary>
    /// The attribute default 0 is an int. An indexer write such as builder["Firewall Port"] =
    /// "8080" reaches the manager as a string, and the conversion to the int read back here is the
    /// manager's.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("Firewall")]
    [DefaultValue(0)]
    [DisplayName("Firewall Port")]
    [Description("Specifies the TCP port to be used for a proxy-based firewall.")]
    public int FirewallPort { get { return this.PropertyManagerInternal.ldf; } set { this.PropertyManagerInternal.ldf = value; SetValue("Firewall Port", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Firewall")]
    [DefaultValue("")]
    [DisplayName("Firewall Server")]
    [Description("Identifies the IP address, DNS name, or host name of a proxy used to traverse a firewall and relay user queries to network resources.")]
    public string FirewallServer { get { return this.PropertyManagerInternal.JV; } set { this.PropertyManagerInternal.JV = value; SetValue("Firewall Server", (object)value); } }

    [TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
    [CandidateValue(@"NONE,TUNNEL,SOCKS4,SOCKS5")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Firewall")]
    [DefaultValue("NONE")]
    [DisplayName("Firewall Type")]
    [Description("Specifies the protocol the provider uses to tunnel traffic through a proxy-based firewall.")]
    public string FirewallType { get { return this.PropertyManagerInternal.Jb; } set { this.PropertyManagerInternal.Jb = value; SetValue("Firewall Type", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Firewall")]
    [DefaultValue("")]
    [DisplayName("Firewall User")]
    [Description("Identifies the user ID of the account authenticating to a proxy-based firewall.")]
    public string FirewallUser { get { return this.PropertyManagerInternal.Jt; } set { this.PropertyManagerInternal.Jt = value; SetValue("Firewall User", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue("")]
    [DisplayName("Folder Id")]
    [Description("The ID of a folder in Google Drive. If set, the resource location specified by the URI is relative to the Folder ID for all operations.")]
    public string FolderId { get { return this.PropertyManagerInternal.Js; } set { this.PropertyManagerInternal.Js = value; SetValue("Folder Id", (object)value); } }

    [TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
    [CandidateValue(@"Never,OnUse,OnStart,OnCreate")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue("Never")]
    [DisplayName("Generate Schema Files")]
    [Description("Indicates the user preference as to when schemas should be generated and saved.")]
    public string GenerateSchemaFiles { get { return this.PropertyManagerInternal.Jo; } set { this.PropertyManagerInternal.Jo = value; SetValue("Generate Schema Files", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Data")]
    [DefaultValue(false)]
    [DisplayName("Has Cross Sheet References")]
    [Description("Indicates how cross sheet references are handled.")]
    public bool HasCrossSheetReferences { get { return this.PropertyManagerInternal.ldg; } set { this.PropertyManagerInternal.ldg = value; SetValue("Has Cross Sheet References", (object)value); } }

    /// <summary>
    /// Header is a string property whose default is the text "true", not a bool. Assigning a bool
    /// through the indexer hands the manager a bool, while this getter returns the manager's JM
    /// member as a string.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("Connection")]
    [DefaultValue("true")]
    [DisplayName("Header")]
    [Description("Indicates whether the first row should be used as a column header.")]
    public string Header { get { return this.PropertyManagerInternal.JM; } set { this.PropertyManagerInternal.JM = value; SetValue("Header", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Data")]
    [DefaultValue(false)]
    [DisplayName("Ignore Calc Error")]
    [Description("Indicates whether to ignore errors that occurred during the calculation.")]
    public bool IgnoreCalcError { get { return this.PropertyManagerInternal.ldh; } set { this.PropertyManagerInternal.ldh = value; SetValue("Ignore Calc Error", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Data")]
    [DefaultValue(true)]
    [DisplayName("Include Custom Names")]
    [Description("Indicates whether or not the defined names should be pushed.")]
    public bool IncludeCustomNames { get { return this.PropertyManagerInternal.P; } set { this.PropertyManagerInternal.P = value; SetValue("Include Custom Names", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue(false)]
    [DisplayName("Include Dropbox Team Resources")]
    [Description("Indicates if you want to include Dropbox team files and folders.")]
    public bool IncludeDropboxTeamResources { get { return this.PropertyManagerInternal.u; } set { this.PropertyManagerInternal.u = value; SetValue("Include Dropbox Team Resources", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue(false)]
    [DisplayName("Include Items From All Drives")]
    [Description("Whether Google Drive shared drive items should be included in results. If not present or set to false, then shared drive items are not returned.")]
    public bool IncludeItemsFromAllDrives { get { return this.PropertyManagerInternal.D; } set { this.PropertyManagerInternal.D = value; SetValue("Include Items From All Drives", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Data")]
    [DefaultValue(false)]
    [DisplayName("Include Subdirectories")]
    [Description("Indicates whether to include files in subdirectories when listing files.")]
    public bool IncludeSubdirectories { get { return this.PropertyManagerInternal.ldi; } set { this.PropertyManagerInternal.ldi = value; SetValue("Include Subdirectories", (object)value); } }

    /// <summary>
    /// The candidates "OFF", "REFRESH" and "GETANDREFRESH" are upper case. The setter does not
    /// change case, so "off" is passed on as typed.
    /// </summary>
    [TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
    [CandidateValue(@"OFF,REFRESH,GETANDREFRESH")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("OFF")]
    [DisplayName("Initiate OAuth")]
    [Description("Specifies the process for obtaining or refreshing the OAuth access token, which maintains user access while an authenticated, authorized user is working.")]
    public string InitiateOAuth { get { return this.PropertyManagerInternal.Jd; } set { this.PropertyManagerInternal.Jd = value; SetValue("Initiate OAuth", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Kerberos")]
    [DefaultValue("")]
    [DisplayName("Kerberos KDC")]
    [Description("The Kerberos Key Distribution Center (KDC) service used to authenticate the user.")]
    public string KerberosKDC { get { return this.PropertyManagerInternal.Jh; } set { this.PropertyManagerInternal.Jh = value; SetValue("Kerberos KDC", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Kerberos")]
    [DefaultValue("")]
    [DisplayName("Kerberos Keytab File")]
    [Description("The Keytab file containing your pairs of Kerberos principals and encrypted keys.")]
    public string KerberosKeytabFile { get { return this.PropertyManagerInternal.JX; } set { this.PropertyManagerInternal.JX = value; SetValue("Kerberos Keytab File", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Kerberos")]
    [DefaultValue("")]
    [DisplayName("Kerberos Realm")]
    [Description("The Kerberos Realm used to authenticate the user.")]
    public string KerberosRealm { get { return this.PropertyManagerInternal.Ji; } set { this.PropertyManagerInternal.Ji = value; SetValue("Kerberos Realm", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Kerberos")]
    [DefaultValue("")]
    [DisplayName("Kerberos Service KDC")]
    [Description("The Kerberos KDC of the service.")]
    public string KerberosServiceKDC { get { return this.PropertyManagerInternal.JC; } set { this.PropertyManagerInternal.JC = value; SetValue("Kerberos Service KDC", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Kerberos")]
    [DefaultValue("")]
    [DisplayName("Kerberos Service Realm")]
    [Description("The Kerberos realm of the service.")]
    public string KerberosServiceRealm { get { return this.PropertyManagerInternal.JE; } set { this.PropertyManagerInternal.JE = value; SetValue("Kerberos Service Realm", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Kerberos")]
    [DefaultValue("")]
    [DisplayName("Kerberos SPN")]
    [Description("The service principal name (SPN) for the Kerberos Domain Controller.")]
    public string KerberosSPN { get { return this.PropertyManagerInternal.JQ; } set { this.PropertyManagerInternal.JQ = value; SetValue("Kerberos SPN", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Kerberos")]
    [DefaultValue("")]
    [DisplayName("Kerberos Ticket Cache")]
    [Description("The full file path to an MIT Kerberos credential cache file.")]
    public string KerberosTicketCache { get { return this.PropertyManagerInternal.Jp; } set { this.PropertyManagerInternal.Jp = value; SetValue("Kerberos Ticket Cache", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Kerberos")]
    [DefaultValue("")]
    [DisplayName("Kerberos User")]
    [Description("The principal name for the Kerberos Domain Controller. Used in the format host/user@realm.")]
    public string KerberosUser { get { return this.PropertyManagerInternal.JK; } set { this.PropertyManagerInternal.JK = value; SetValue("Kerberos User", (object)value); } }

    /// <summary>
    /// Like CacheLocation, the default keeps %APPDATA% as literal text. FolderSelector is the
    /// editor a property grid opens for this value.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("Schema")]
    [DefaultValue("%APPDATA%\\CData\\Excel Data Provider\\Schema")]
    [DisplayName("Location")]
    [Description("Specifies the location of a directory containing schema files that define tables, views, and stored procedures. Depending on your service's requirements, this may be expressed as either an absolute path or a relative path.")]
    [Editor(typeof(FolderSelector), typeof(UITypeEditor))]
    public string Location { get { return this.PropertyManagerInternal.Jy; } set { this.PropertyManagerInternal.Jy = value; SetValue("Location", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Logging")]
    [DefaultValue("")]
    [DisplayName("Logfile")]
    [Description("Specifes the file path to the log file where the provider records its activities, such as authentication, query execution, and connection details.")]
    [Editor(typeof(FileSelector), typeof(UITypeEditor))]
    public string Logfile { get { return this.PropertyManagerInternal.JN; } set { this.PropertyManagerInternal.JN = value; SetValue("Logfile", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Logging")]
    [DefaultValue("")]
    [DisplayName("Log Modules")]
    [Description("Specifies the core modules to include in the log file. Use a semicolon-separated list of module names. By default, all modules are logged.")]
    public string LogModules { get { return this.PropertyManagerInternal.Jz; } set { this.PropertyManagerInternal.Jz = value; SetValue("Log Modules", (object)value); } }

    /// <summary>
    /// A negative default is stored like any other int. SetValue's current-culture conversion
    /// writes -1 as "-1" in cultures whose negative sign is the ASCII hyphen, whereas the
    /// ConnectionString getter always uses the invariant "-1".
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("Logging")]
    [DefaultValue(-1)]
    [DisplayName("Max Log File Count")]
    [Description("Specifies the maximum number of log files the provider retains. When the limit is reached, the oldest log file is deleted to make space for a new one.")]
    public int MaxLogFileCount { get { return this.PropertyManagerInternal.ldj; } set { this.PropertyManagerInternal.ldj = value; SetValue("Max Log File Count", (object)value); } }

    /// <summary>
    /// The size is a string such as "100MB". No unit parsing happens in this class; the text goes
    /// to the manager unchanged.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("Logging")]
    [DefaultValue("100MB")]
    [DisplayName("Max Log File Size")]
    [Description("Specifies the maximum size of a single log file in bytes. For example, '10 MB'. When the file reaches the limit, the provider creates a new log file with the date and time appended to the name.")]
    public string MaxLogFileSize { get { return this.PropertyManagerInternal.FU; } set { this.PropertyManagerInternal.FU = value; SetValue("Max Log File Size", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue(-1)]
    [DisplayName("Max Rows")]
    [Description("Specifies the maximum rows returned for queries without aggregation or GROUP BY.")]
    public int MaxRows { get { return this.PropertyManagerInternal.ldk; } set { this.PropertyManagerInternal.ldk = value; SetValue("Max Rows", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Data")]
    [DefaultValue("")]
    [DisplayName("Metadata Discovery URI")]
    [Description("Indicates which file is considered the metadata document when the AggregateFiles is set to true.")]
    public string MetadataDiscoveryURI { get { return this.PropertyManagerInternal.FJ; } set { this.PropertyManagerInternal.FJ = value; SetValue("Metadata Discovery URI", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("AWS Authentication")]
    [DefaultValue("")]
    [DisplayName("MFA Serial Number")]
    [Description("The serial number of the MFA device if one is being used.")]
    public string MFASerialNumber { get { return this.PropertyManagerInternal.FF; } set { this.PropertyManagerInternal.FF = value; SetValue("MFA Serial Number", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("AWS Authentication")]
    [DefaultValue("")]
    [DisplayName("MFA Token")]
    [Description("The temporary token available from your MFA device.")]
    public string MFAToken { get { return this.PropertyManagerInternal.FL; } set { this.PropertyManagerInternal.FL = value; SetValue("MFA Token", (object)value); } }

    /// <summary>
    /// The default "ReadAsNull" is the first listed candidate here, whereas in EmptyValueMode the
    /// default "ReadAsEmpty" comes first.
    /// </summary>
    [TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
    [CandidateValue(@"ReadAsNull,ReadAsEmpty")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Data")]
    [DefaultValue("ReadAsNull")]
    [DisplayName("Null Value Mode")]
    [Description("Indicates whether to read empty cells as null or as empty.")]
    public string NullValueMode { get { return this.PropertyManagerInternal.Fg; } set { this.PropertyManagerInternal.Fg = value; SetValue("Null Value Mode", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Data")]
    [DefaultValue("")]
    [DisplayName("Null Values")]
    [Description("A comma separated list which will be replaced with nulls if there are found in the CSV file.")]
    public string NullValues { get { return this.PropertyManagerInternal.Fa; } set { this.PropertyManagerInternal.Fa = value; SetValue("Null Values", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("")]
    [DisplayName("OAuth Access Token")]
    [Description("A token received after authentication to the OAuth network, granting the user access.  The access token is used in place of the user's login ID and password, which stay on the server.")]
    public string OAuthAccessToken { get { return this.PropertyManagerInternal.Fw; } set { this.PropertyManagerInternal.Fw = value; SetValue("OAuth Access Token", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("")]
    [DisplayName("OAuth Access Token Secret")]
    [Description("The OAuth access token secret for connecting using OAuth.")]
    public string OAuthAccessTokenSecret { get { return this.PropertyManagerInternal.FR; } set { this.PropertyManagerInternal.FR = value; SetValue("OAuth Access Token Secret", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("")]
    [DisplayName("OAuth Access Token URL")]
    [Description("The URL to retrieve the OAuth access token from.")]
    public string OAuthAccessTokenURL { get { return this.PropertyManagerInternal.FV; } set { this.PropertyManagerInternal.FV = value; SetValue("OAuth Access Token URL", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("")]
    [DisplayName("OAuth Authorization URL")]
    [Description("The authorization URL for the OAuth service.")]
    public string OAuthAuthorizationURL { get { return this.PropertyManagerInternal.Fb; } set { this.PropertyManagerInternal.Fb = value; SetValue("OAuth Authorization URL", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("")]
    [DisplayName("OAuth Client Id")]
    [Description("Specifies the client Id that was assigned the custom OAuth application was created. (Also known as the consumer key.) This ID registers the custom application with the OAuth authorization server.")]
    public string OAuthClientId { get { return this.PropertyManagerInternal.Ft; } set { this.PropertyManagerInternal.Ft = value; SetValue("OAuth Client Id", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("")]
    [DisplayName("OAuth Client Secret")]
    [Description("Specifies the client secret that was assigned when the custom OAuth application was created. (Also known as the consumer secret ). This secret registers the custom application with the OAuth authorization server.")]
    public string OAuthClientSecret { get { return this.PropertyManagerInternal.Fs; } set { this.PropertyManagerInternal.Fs = value; SetValue("OAuth Client Secret", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("")]
    [DisplayName("OAuth Expires In")]
    [Description("Specifies the duration in seconds, of an OAuth Access Token's lifetime. The token can be reissued to keep access alive as long as the user keeps working.")]
    public string OAuthExpiresIn { get { return this.PropertyManagerInternal.Fo; } set { this.PropertyManagerInternal.Fo = value; SetValue("OAuth Expires In", (object)value); } }

    /// <summary>
    /// The default "CODE" is one of three candidates. Like other enumerated properties, the value
    /// is not checked against the list before it reaches the manager.
    /// </summary>
    [TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
    [CandidateValue(@"CODE,CLIENT,PASSWORD")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("CODE")]
    [DisplayName("OAuth Grant Type")]
    [Description("Specifies the grant type for the chosen OAuth flow.  This value should be the same as the grant_type that was set during OAuth custom application creation.")]
    public string OAuthGrantType { get { return this.PropertyManagerInternal.FM; } set { this.PropertyManagerInternal.FM = value; SetValue("OAuth Grant Type", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue(true)]
    [DisplayName("OAuth Include Callback URL")]
    [Description("Whether to include the callback URL in an access token request.")]
    public bool OAuthIncludeCallbackURL { get { return this.PropertyManagerInternal.ldl; } set { this.PropertyManagerInternal.ldl = value; SetValue("OAuth Include Callback URL", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("JWT OAuth")]
    [DefaultValue("")]
    [DisplayName("OAuth JWT Cert")]
    [Description("The JWT Certificate store.")]
    [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
    public string OAuthJWTCert { get { return this.PropertyManagerInternal.Fd; } set { this.PropertyManagerInternal.Fd = value; SetValue("OAuth JWT Cert", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("JWT OAuth")]
    [DefaultValue("")]
    [DisplayName("OAuth JWT Cert Password")]
    [Description("The password for the OAuth JWT certificate used to access a certificate store that requires a password. If the certificate store does not require a password, leave this property blank.")]
    [PasswordPropertyText(true)]
    public string OAuthJWTCertPassword { get { return this.PropertyManagerInternal.Fh; } set { this.PropertyManagerInternal.Fh = value; SetValue("OAuth JWT Cert Password", (object)value); } }

    /// <summary>
    /// The default "*" is stored as a single literal character. Any wildcard meaning is applied
    /// outside this class when the subject is used.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("JWT OAuth")]
    [DefaultValue("*")]
    [DisplayName("OAuth JWT Cert Subject")]
    [Description("The subject of the OAuth JWT certificate used to locate a matching certificate in the store. Supports partial matches and the wildcard '*' to select the first certificate.")]
    public string OAuthJWTCertSubject { get { return this.PropertyManagerInternal.FX; } set { this.PropertyManagerInternal.FX = value; SetValue("OAuth JWT Cert Subject", (object)value); } }

    /// <summary>
    /// The candidate list includes every entry of SSLClientCertType's list, plus GOOGLEJSON,
    /// GOOGLEJSONBLOB, BOXJSON and BOXJSONBLOB. The default is "USER" for both.
    /// </summary>
    [TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
    [CandidateValue(@"USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB,BCFKSFILE,BCFKSBLOB,GOOGLEJSON,GOOGLEJSONBLOB,BOXJSON,BOXJSONBLOB")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("JWT OAuth")]
    [DefaultValue("USER")]
    [DisplayName("OAuth JWT Cert Type")]
    [Description("The type of key store containing the JWT Certificate.")]
    public string OAuthJWTCertType { get { return this.PropertyManagerInternal.Fi; } set { this.PropertyManagerInternal.Fi = value; SetValue("OAuth JWT Cert Type", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("JWT OAuth")]
    [DefaultValue("")]
    [DisplayName("OAuth JWT Issuer")]
    [Description("The issuer of the Java Web Token.")]
    public string OAuthJWTIssuer { get { return this.PropertyManagerInternal.FC; } set { this.PropertyManagerInternal.FC = value; SetValue("OAuth JWT Issuer", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("JWT OAuth")]
    [DefaultValue("")]
    [DisplayName("OAuth JWT Subject")]
    [Description("The user subject for which the application is requesting delegated access.")]
    public string OAuthJWTSubject { get { return this.PropertyManagerInternal.FE; } set { this.PropertyManagerInternal.FE = value; SetValue("OAuth JWT Subject", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("")]
    [DisplayName("OAuth Params")]
    [Description("A comma-separated list of other parameters to submit in the request for the OAuth access token in the format paramname=value.")]
    public string OAuthParams { get { return this.PropertyManagerInternal.FQ; } set { this.PropertyManagerInternal.FQ = value; SetValue("OAuth Params", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [CandidateValue(@"Post,Basic")]
    [TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
    [Category("OAuth")]
    [DefaultValue("Post")]
    [DisplayName("OAuth Password Grant Mode")]
    [Description("Specifies how the OAuth Client Id and Client Secret should be passed. Supported options: BASIC and POST.")]
    public string OAuthPasswordGrantMode { get { return this.PropertyManagerInternal.Fp; } set { this.PropertyManagerInternal.Fp = value; SetValue("OAuth Password Grant Mode", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("")]
    [DisplayName("OAuth Refresh Token")]
    [Description("Gets and refreshes the currently-active OAuth Access Token.")]
    public string OAuthRefreshToken { get { return this.PropertyManagerInternal.FK; } set { this.PropertyManagerInternal.FK = value; SetValue("OAuth Refresh Token", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("")]
    [DisplayName("OAuth Refresh Token URL")]
    [Description("The URL to refresh the OAuth token from.")]
    public string OAuthRefreshTokenURL { get { return this.PropertyManagerInternal.Fy; } set { this.PropertyManagerInternal.Fy = value; SetValue("OAuth Refresh Token URL", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("")]
    [DisplayName("OAuth Request Token URL")]
    [Description("The URL the service provides to retrieve request tokens from. This is required in OAuth 1.0.")]
    public string OAuthRequestTokenURL { get { return this.PropertyManagerInternal.FN; } set { this.PropertyManagerInternal.FN = value; SetValue("OAuth Request Token URL", (object)value); } }

    /// <summary>
    /// The default settings-file path keeps %APPDATA% unexpanded. FileSelector is the grid editor
    /// used to pick a file.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("%APPDATA%\\CData\\Excel Data Provider\\OAuthSettings.txt")]
    [DisplayName("OAuth Settings Location")]
    [Description("Specifies the location of the settings file where OAuth values are saved. Storing OAuth settings in a central location avoids the need for users to enter OAuth connection properties manually each time they log in. It also enables credentials to be shared across connections or processes.")]
    [Editor(typeof(FileSelector), typeof(UITypeEditor))]
    public string OAuthSettingsLocation { get { return this.PropertyManagerInternal.Fz; } set { this.PropertyManagerInternal.Fz = value; SetValue("OAuth Settings Location", (object)value); } }

    /// <summary>
    /// Kept as a string rather than a number, so a timestamp assigned through the indexer as a long
    /// reaches the manager as a long, while this getter returns the manager's string member.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("")]
    [DisplayName("OAuth Token Timestamp")]
    [Description("Displays a Unix epoch timestamp in milliseconds that shows how long ago the current Access Token was created.")]
    public string OAuthTokenTimestamp { get { return this.PropertyManagerInternal.LU; } set { this.PropertyManagerInternal.LU = value; SetValue("OAuth Token Timestamp", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("")]
    [DisplayName("OAuth Verifier")]
    [Description("Specifies a verifier code returned from the OAuthAuthorizationURL . Used when authenticating to OAuth on a headless server, where a browser can't be launched. Requires both OAuthSettingsLocation and OAuthVerifier to be set.")]
    public string OAuthVerifier {
      // Written out in block form, but it behaves like the one-line properties above.
      get
      {
        return this.PropertyManagerInternal.LJ;
      }
      set
      {
        // The manager member is written before SetValue. If assigning LJ throws, the base
        // dictionary and the user-input map keep their previous entries.
        this.PropertyManagerInternal.LJ = value;
        this.SetValue("OAuth Verifier", (object) value);
      }
    }

    /// <summary>
    /// Only two candidates, "1.0" and "2.0". The default "2.0" is a string, so it is compared and
    /// stored as text, never as a number.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [CandidateValue("1.0,2.0")]
    [TypeConverter(typeof (ExcelConnectionStringBuilderConverter))]
    [DefaultValue("2.0")]
    [DisplayName("OAuth Version")]
    [Description("The version of OAuth being used.")]
    public string OAuthVersion
    {
      get
      {
        return this.PropertyManagerInternal.LF;
      }
      set
      {
        // Same order as the other setters: the manager first, then the base dictionary and the
        // user-input map under "oauthversion".
        this.PropertyManagerInternal.LF = value;
        this.SetValue("OAuth Version", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Caching")]
    [DefaultValue(false)]
    [DisplayName("Offline")]
    [Description("Get the data from the specified cache database instead of live Microsoft Excel data.")]
    public bool Offline
    {
      // Reads only the manager's O member. A value written straight into the base dictionary would
      // not show up here.
      get
      {
        return this.PropertyManagerInternal.O;
      }
      set
      {
        this.PropertyManagerInternal.O = value;
        this.SetValue("Offline", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Connection")]
    [DefaultValue("")]
    [DisplayName("Oracle Namespace")]
    [Description("The Oracle Cloud Object Storage namespace to use.")]
    public string OracleNamespace
    {
      get
      {
        return this.PropertyManagerInternal.LL;
      }
      set
      {
        this.PropertyManagerInternal.LL = value;
        this.SetValue("Oracle Namespace", (object) value);
      }
    }

    /// <summary>
    /// The default "Vertical" is the second candidate. Values are stored with the case the caller
    /// used.
    /// </summary>
    [TypeConverter(typeof (ExcelConnectionStringBuilderConverter))]
    [CandidateValue("Horizontal,Vertical")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Connection")]
    [DefaultValue("Vertical")]
    [DisplayName("Orientation")]
    [Description("Indicates whether the data in Excel is laid out horizontally or vertically.")]
    public string Orientation
    {
      get
      {
        return this.PropertyManagerInternal.Lg;
      }
      set
      {
        this.PropertyManagerInternal.Lg = value;
        this.SetValue("Orientation", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue("")]
    [DisplayName("Other")]
    [Description("Specifies additional hidden properties for specific use cases. These are not required for typical provider functionality. Use a semicolon-separated list to define multiple properties.")]
    public string Other
    {
      // The whole value is one string for this class, even when it holds several
      // semicolon-separated entries. It is stored under "Other" and "other" without being split.
      get
      {
        return this.PropertyManagerInternal.La;
      }
      set
      {
        this.PropertyManagerInternal.La = value;
        this.SetValue("Other", (object) value);
      }
    }

    /// <summary>
    /// The extra-name list also contains "pwd", "uid" and "username". Those reach the extra
    /// dictionary only when the manager's TrySetSetting rejects them, and in that case they do not
    /// change this property.
    /// </summary>
    [MyBrowsable]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Authentication")]
    [DefaultValue("")]
    [DisplayName("Password")]
    [Description("The password used to authenticate the user.")]
    [PasswordPropertyText(true)]
    public string Password
    {
      get
      {
        return this.PropertyManagerInternal.Lw;
      }
      set
      {
        this.PropertyManagerInternal.Lw = value;
        this.SetValue("Password", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Data")]
    [DefaultValue("_")]
    [DisplayName("Path Separator")]
    [Description("Determines the character which will be used to replace the file separator.")]
    public string PathSeparator
    {
      // The default "_" is a single character, but the property accepts any string. Length is not
      // checked here.
      get
      {
        return this.PropertyManagerInternal.LR;
      }
      set
      {
        this.PropertyManagerInternal.LR = value;
        this.SetValue("Path Separator", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue(60)]
    [DisplayName("Pool Idle Timeout")]
    [Description("Specifies the maximum idle time, in seconds, that a connection can remain in the pool before being closed.")]
    public int PoolIdleTimeout
    {
      get
      {
        return this.PropertyManagerInternal.ldm;
      }
      set
      {
        this.PropertyManagerInternal.ldm = value;
        this.SetValue("Pool Idle Timeout", (object) value);
      }
    }

    /// <summary>
    /// The pool sizes are independent settings. Nothing in this class keeps PoolMinSize, default 1,
    /// at or below PoolMaxSize, default 100.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue(100)]
    [DisplayName("Pool Max Size")]
    [Description("Specifies the maximum number of connections allowed in the connection pool. The default value is 100. Set to 0 or a negative value to disable pooling.")]
    public int PoolMaxSize
    {
      get
      {
        return this.PropertyManagerInternal.ldn;
      }
      set
      {
        this.PropertyManagerInternal.ldn = value;
        this.SetValue("Pool Max Size", (object) value);
      }
    }

    /// <summary>
    /// An assignment stores, for example, "5" under "Pool Min Size" and the boxed 5 under
    /// "poolminsize". The manager's ldo member holds the int.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue(1)]
    [DisplayName("Pool Min Size")]
    [Description("Specifies the minimum number of connections maintained in the connection pool. The default value is 1.")]
    public int PoolMinSize
    {
      get
      {
        return this.PropertyManagerInternal.ldo;
      }
      set
      {
        this.PropertyManagerInternal.ldo = value;
        this.SetValue("Pool Min Size", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue(60)]
    [DisplayName("Pool Wait Time")]
    [Description("Specifies the maximum number of seconds a connection request waits for an available connection in the pool. If the wait exceeds this time, an error is returned. The default is 60 seconds.")]
    public int PoolWaitTime
    {
      get
      {
        return this.PropertyManagerInternal.ldp;
      }
      set
      {
        this.PropertyManagerInternal.ldp = value;
        this.SetValue("Pool Wait Time", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Connection")]
    [DefaultValue("")]
    [DisplayName("Project Id")]
    [Description("The Id of the project where your Google Cloud Storage instance resides.")]
    public string ProjectId
    {
      get
      {
        return this.PropertyManagerInternal.LV;
      }
      set
      {
        this.PropertyManagerInternal.LV = value;
        this.SetValue("Project Id", (object) value);
      }
    }

    /// <summary>
    /// The default "BASIC" is upper case, as are all six candidates. The converter, not this
    /// setter, offers them as choices.
    /// </summary>
    [TypeConverter(typeof (ExcelConnectionStringBuilderConverter))]
    [CandidateValue("BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Proxy")]
    [DefaultValue("BASIC")]
    [DisplayName("Proxy Auth Scheme")]
    [Description("Specifies the authentication method the provider uses when authenticating to the proxy server specified in the ProxyServer connection property.")]
    public string ProxyAuthScheme
    {
      get
      {
        return this.PropertyManagerInternal.Lb;
      }
      set
      {
        this.PropertyManagerInternal.Lb = value;
        this.SetValue("Proxy Auth Scheme", (object) value);
      }
    }

    /// <summary>
    /// One of the few bool properties whose attribute default is true. The value read before any
    /// set still comes from the manager's ldq member.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("Proxy")]
    [DefaultValue(true)]
    [DisplayName("Proxy Auto Detect")]
    [Description("Specifies whether the provider checks your system proxy settings for existing proxy server configurations, rather than using a manually specified proxy server.")]
    public bool ProxyAutoDetect
    {
      get
      {
        return this.PropertyManagerInternal.ldq;
      }
      set
      {
        this.PropertyManagerInternal.ldq = value;
        this.SetValue("Proxy Auto Detect", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Proxy")]
    [DefaultValue("")]
    [DisplayName("Proxy Exceptions")]
    [Description("A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the proxy server set in the ProxyServer connection property.")]
    public string ProxyExceptions
    {
      get
      {
        return this.PropertyManagerInternal.Lt;
      }
      set
      {
        this.PropertyManagerInternal.Lt = value;
        this.SetValue("Proxy Exceptions", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Proxy")]
    [DefaultValue("")]
    [DisplayName("Proxy Password")]
    [Description("The password associated with the user specified in the ProxyUser connection property.")]
    [PasswordPropertyText(true)]
    public string ProxyPassword
    {
      get
      {
        return this.PropertyManagerInternal.Ls;
      }
      set
      {
        this.PropertyManagerInternal.Ls = value;
        this.SetValue("Proxy Password", (object) value);
      }
    }

    /// <summary>
    /// The attribute default 80 is an int. The base dictionary receives "80" through SetValue only
    /// after an explicit assignment, not at construction.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("Proxy")]
    [DefaultValue(80)]
    [DisplayName("Proxy Port")]
    [Description("The TCP port on your specified proxy server (set in the ProxyServer connection property) that has been reserved for routing HTTP traffic to and from the client.")]
    public int ProxyPort
    {
      get
      {
        return this.PropertyManagerInternal.ldr;
      }
      set
      {
        this.PropertyManagerInternal.ldr = value;
        this.SetValue("Proxy Port", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Proxy")]
    [DefaultValue("")]
    [DisplayName("Proxy Server")]
    [Description("The hostname or IP address of the proxy server that you want to route HTTP traffic through.")]
    public string ProxyServer
    {
      get
      {
        return this.PropertyManagerInternal.Lo;
      }
      set
      {
        this.PropertyManagerInternal.Lo = value;
        this.SetValue("Proxy Server", (object) value);
      }
    }

    /// <summary>
    /// Candidates "AUTO", "ALWAYS", "NEVER" and "TUNNEL". "TUNNEL" also appears among
    /// FirewallType's candidates, but the two settings are stored in separate manager members.
    /// </summary>
    [TypeConverter(typeof (ExcelConnectionStringBuilderConverter))]
    [CandidateValue("AUTO,ALWAYS,NEVER,TUNNEL")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Proxy")]
    [DefaultValue("AUTO")]
    [DisplayName("Proxy SSL Type")]
    [Description("The SSL type to use when connecting to the proxy server specified in the ProxyServer connection property.")]
    public string ProxySSLType
    {
      get
      {
        return this.PropertyManagerInternal.LM;
      }
      set
      {
        this.PropertyManagerInternal.LM = value;
        this.SetValue("Proxy SSL Type", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Proxy")]
    [DefaultValue("")]
    [DisplayName("Proxy User")]
    [Description("The username of a user account registered with the proxy server specified in the ProxyServer connection property.")]
    public string ProxyUser
    {
      get
      {
        return this.PropertyManagerInternal.Ld;
      }
      set
      {
        this.PropertyManagerInternal.Ld = value;
        this.SetValue("Proxy User", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue("")]
    [DisplayName("Pseudo Columns")]
    [Description("Specifies the pseudocolumns to expose as table columns. Use the format 'TableName=ColumnName;TableName=ColumnName'. The default is an empty string, which disables this property.")]
    public string PseudoColumns
    {
      get
      {
        return this.PropertyManagerInternal.Lh;
      }
      set
      {
        this.PropertyManagerInternal.Lh = value;
        this.SetValue("Pseudo Columns", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue(false)]
    [DisplayName("Readonly")]
    [Description("Toggles read-only access to Microsoft Excel from the provider.")]
    public bool Readonly
    {
      // Reads the manager's n member. Setting it through the indexer as builder["readonly"] = true
      // takes the TrySetValue path and ends in the same SetValue call as this setter.
      get
      {
        return this.PropertyManagerInternal.n;
      }
      set
      {
        this.PropertyManagerInternal.n = value;
        this.SetValue("Readonly", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Data")]
    [DefaultValue(true)]
    [DisplayName("Recalculate")]
    [Description("Indicates whether to recalculate all formulas when data is read.")]
    public bool Recalculate
    {
      get
      {
        return this.PropertyManagerInternal.lds;
      }
      set
      {
        this.PropertyManagerInternal.lds = value;
        this.SetValue("Recalculate", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Connection")]
    [DefaultValue("")]
    [DisplayName("Region")]
    [Description("The hosting region for your S3-like Web Services.")]
    public string Region
    {
      get
      {
        return this.PropertyManagerInternal.LX;
      }
      set
      {
        this.PropertyManagerInternal.LX = value;
        this.SetValue("Region", (object) value);
      }
    }

    /// <summary>
    /// The default 15 is an int. Through the ConnectionString getter it is written as "15" only
    /// when the base class reports the key as set.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue(15)]
    [DisplayName("Row Scan Depth")]
    [Description("The maximum number of rows to scan to look for the columns available in a table.")]
    public int RowScanDepth
    {
      get
      {
        return this.PropertyManagerInternal.ldt;
      }
      set
      {
        this.PropertyManagerInternal.ldt = value;
        this.SetValue("Row Scan Depth", (object) value);
      }
    }

    /// <summary>
    /// Like every string setting, the value is kept in plain form in both stores and the manager.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue("")]
    [DisplayName("RTK")]
    [Description("Specifies the runtime key for licensing the provider. If unset or invalid, the provider defaults to the standard licensing method. Use this property only in environments where the standard licensing method is unsupported or requires a runtime key.")]
    public string RTK
    {
      get
      {
        return this.PropertyManagerInternal.Li;
      }
      set
      {
        this.PropertyManagerInternal.Li = value;
        this.SetValue("RTK", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("")]
    [DisplayName("Scope")]
    [Description("Specifies the scope of the authenticating user's access to the application.  Generally specified at the time the custom OAuth application is created (if necessary), so that the authenticating user can obtain the the level of access appropriate to their credentials.")]
    public string Scope
    {
      get
      {
        return this.PropertyManagerInternal.LC;
      }
      set
      {
        this.PropertyManagerInternal.LC = value;
        this.SetValue("Scope", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Authentication")]
    [DefaultValue("")]
    [DisplayName("Secret Key")]
    [Description("Your account secret key. This value is accessible from your security credentials page.")]
    public string SecretKey
    {
      get
      {
        return this.PropertyManagerInternal.LE;
      }
      set
      {
        this.PropertyManagerInternal.LE = value;
        this.SetValue("Secret Key", (object) value);
      }
    }

    /// <summary>
    /// The two candidates contain no spaces, so "SharePointOnline" is stored and emitted as one
    /// word. Only the key "Share Point Edition" is normalized, to "sharepointedition".
    /// </summary>
    [MyBrowsable]
    [TypeConverter(typeof (ExcelConnectionStringBuilderConverter))]
    [CandidateValue("SharePointOnline,SharePointOnPremise")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Authentication")]
    [DefaultValue("SharePointOnline")]
    [DisplayName("Share Point Edition")]
    [Description("The edition of SharePoint being used. Set either SharePointOnline or SharePointOnPremise.")]
    public string SharePointEdition
    {
      get
      {
        return this.PropertyManagerInternal.LQ;
      }
      set
      {
        this.PropertyManagerInternal.LQ = value;
        this.SetValue("Share Point Edition", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Data")]
    [DefaultValue(false)]
    [DisplayName("Show Empty Rows")]
    [Description("Indicates whether or not the empty rows should be pushed.")]
    public bool ShowEmptyRows
    {
      get
      {
        return this.PropertyManagerInternal.ldu;
      }
      set
      {
        this.PropertyManagerInternal.ldu = value;
        this.SetValue("Show Empty Rows", (object) value);
      }
    }

    /// <summary>
    /// The default 0 is an int, and the value is passed to the manager unchanged. Any check on
    /// negative input is outside this class.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("Data")]
    [DefaultValue(0)]
    [DisplayName("Skip Top")]
    [Description("Skips the number of rows specified starting from the top.")]
    public int SkipTop
    {
      get
      {
        return this.PropertyManagerInternal.ldv;
      }
      set
      {
        this.PropertyManagerInternal.ldv = value;
        this.SetValue("Skip Top", (object) value);
      }
    }

    /// <summary>
    /// The default "Password" is the middle of three candidates. It is unrelated to the Password
    /// property except that both names normalize to keywords with different spellings:
    /// "sshauthmode" versus "password".
    /// </summary>
    [TypeConverter(typeof (ExcelConnectionStringBuilderConverter))]
    [CandidateValue("None,Password,Public_Key")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("SSH")]
    [DefaultValue("Password")]
    [DisplayName("SSH Auth Mode")]
    [Description("The authentication method used when establishing an SSH Tunnel to the service.")]
    public string SSHAuthMode
    {
      get
      {
        return this.PropertyManagerInternal.Lp;
      }
      set
      {
        this.PropertyManagerInternal.Lp = value;
        this.SetValue("SSH Auth Mode", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("SSH")]
    [DefaultValue("")]
    [DisplayName("SSH Client Cert")]
    [Description("A certificate to be used for authenticating the SSHUser.")]
    [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
    public string SSHClientCert
    {
      get
      {
        return this.PropertyManagerInternal.LK;
      }
      set
      {
        this.PropertyManagerInternal.LK = value;
        this.SetValue("SSH Client Cert", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("SSH")]
    [DefaultValue("")]
    [DisplayName("SSH Client Cert Password")]
    [Description("The password of the SSHClientCert key if it has one.")]
    [PasswordPropertyText(true)]
    public string SSHClientCertPassword
    {
      get
      {
        return this.PropertyManagerInternal.Ly;
      }
      set
      {
        this.PropertyManagerInternal.Ly = value;
        this.SetValue("SSH Client Cert Password", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("SSH")]
    [DefaultValue("*")]
    [DisplayName("SSH Client Cert Subject")]
    [Description("The subject of the SSH client certificate.")]
    public string SSHClientCertSubject
    {
      get
      {
        return this.PropertyManagerInternal.LN;
      }
      set
      {
        this.PropertyManagerInternal.LN = value;
        this.SetValue("SSH Client Cert Subject", (object) value);
      }
    }

    /// <summary>
    /// The candidate list differs from the SSL one: it adds PPKBLOB and leaves out the PUBLIC_KEY,
    /// SSHPUBLIC_KEY, P7B and BCFKS types. The default here is "PEMKEY_FILE".
    /// </summary>
    [TypeConverter(typeof (ExcelConnectionStringBuilderConverter))]
    [CandidateValue("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PPKFILE,PPKBLOB,XMLFILE,XMLBLOB")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("SSH")]
    [DefaultValue("PEMKEY_FILE")]
    [DisplayName("SSH Client Cert Type")]
    [Description("The type of SSHClientCert private key.")]
    public string SSHClientCertType
    {
      get
      {
        return this.PropertyManagerInternal.Lz;
      }
      set
      {
        this.PropertyManagerInternal.Lz = value;
        this.SetValue("SSH Client Cert Type", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("SSH")]
    [DefaultValue("")]
    [DisplayName("SSH Password")]
    [Description("The SSH password.")]
    [PasswordPropertyText(true)]
    public string SSHPassword
    {
      // Reads the manager's gU member. Assigning null stores null there and passes null on to
      // SetValue.
      get
      {
        return this.PropertyManagerInternal.gU;
      }
      set
      {
        this.PropertyManagerInternal.gU = value;
        this.SetValue("SSH Password", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("SSH")]
    [DefaultValue("")]
    [DisplayName("SSH User")]
    [Description("The SSH user.")]
    public string SSHUser
    {
      get
      {
        return this.PropertyManagerInternal.gJ;
      }
      set
      {
        this.PropertyManagerInternal.gJ = value;
        this.SetValue("SSH User", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("SSL")]
    [DefaultValue("")]
    [DisplayName("SSL Client Cert")]
    [Description("Specifies the TLS/SSL client certificate store for SSL Client Authentication (2-way SSL). This property works in conjunction with other SSL-related properties to establish a secure connection.")]
    [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
    public string SSLClientCert
    {
      get
      {
        return this.PropertyManagerInternal.gF;
      }
      set
      {
        this.PropertyManagerInternal.gF = value;
        this.SetValue("SSL Client Cert", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("SSL")]
    [DefaultValue("")]
    [DisplayName("SSL Client Cert Password")]
    [Description("Specifes the password required to access the TLS/SSL client certificate store. Use this property if the selected certificate store type requires a password for access.")]
    [PasswordPropertyText(true)]
    public string SSLClientCertPassword
    {
      get
      {
        return this.PropertyManagerInternal.gL;
      }
      set
      {
        this.PropertyManagerInternal.gL = value;
        this.SetValue("SSL Client Cert Password", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("SSL")]
    [DefaultValue("*")]
    [DisplayName("SSL Client Cert Subject")]
    [Description("Specifes the subject of the TLS/SSL client certificate to locate it in the certificate store.  Use a comma-separated list of distinguished name fields, such as CN=www.server.com, C=US. The wildcard * selects the first certificate in the store.")]
    public string SSLClientCertSubject
    {
      get
      {
        return this.PropertyManagerInternal.gg;
      }
      set
      {
        this.PropertyManagerInternal.gg = value;
        this.SetValue("SSL Client Cert Subject", (object) value);
      }
    }

    /// <summary>
    /// The default "USER" is the first candidate. Type names with underscores, such as
    /// "PEMKEY_FILE", keep them, because the key regex affects only whitespace and only in keys.
    /// </summary>
    [TypeConverter(typeof (ExcelConnectionStringBuilderConverter))]
    [CandidateValue("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB,BCFKSFILE,BCFKSBLOB")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("SSL")]
    [DefaultValue("USER")]
    [DisplayName("SSL Client Cert Type")]
    [Description("Specifies the type of key store containing the TLS/SSL client certificate for SSL Client Authentication. Choose from a variety of key store formats depending on your platform and certificate source.")]
    public string SSLClientCertType
    {
      get
      {
        return this.PropertyManagerInternal.ga;
      }
      set
      {
        this.PropertyManagerInternal.ga = value;
        this.SetValue("SSL Client Cert Type", (object) value);
      }
    }

    /// <summary>
    /// The default "AUTOMATIC" is the first candidate. As with all enumerated values here, the
    /// comparison against candidates is left to the converter and the manager.
    /// </summary>
    [TypeConverter(typeof (ExcelConnectionStringBuilderConverter))]
    [CandidateValue("AUTOMATIC,NONE,IMPLICIT,EXPLICIT")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("SSL")]
    [DefaultValue("AUTOMATIC")]
    [DisplayName("SSL Mode")]
    [Description("The authentication mechanism to be used when connecting to the FTP or FTPS server.")]
    [MyBrowsable]
    public string SSLMode
    {
      get
      {
        return this.PropertyManagerInternal.gw;
      }
      set
      {
        this.PropertyManagerInternal.gw = value;
        this.SetValue("SSL Mode", (object) value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("SSL")]
    [DefaultValue("")]
    [DisplayName("SSL Server Cert")]
    [Description("Specifies the certificate to be accepted from the server when connecting using TLS/SSL.")]
    [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
    public string SSLServerCert
    {
      get
      {
        return this.PropertyManagerInternal.gR;
      }
      set
      {
        this.PropertyManagerInternal.gR = value;
        this.SetValue("SSL Server Cert", (object) value);
      }
    }

    /// <summary>
    /// The extra-name list has "ssopassword", "ssoprovider" and "ssouser" but no typed properties
    /// for them. Those names are stored only in the extra dictionary when the manager rejects them.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("SSO")]
    [DefaultValue("")]
    [DisplayName("SSO Exchange Url")]
    [Description("The URL used for consuming the SAML response and exchanging it for service specific credentials.")]
    public string SSOExchangeUrl { get { return this.PropertyManagerInternal.gV; } set { this.PropertyManagerInternal.gV = value; SetValue("SSO Exchange Url", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("SSO")]
    [DefaultValue("")]
    [DisplayName("SSO Login URL")]
    [Description("The identity provider's login URL.")]
    public string SSOLoginURL { get { return this.PropertyManagerInternal.gb; } set { this.PropertyManagerInternal.gb = value; SetValue("SSO Login URL", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("SSO")]
    [DefaultValue("")]
    [DisplayName("SSO Properties")]
    [Description("Additional properties required to connect to the identity provider, formatted as a semicolon-separated list.")]
    public string SSOProperties { get { return this.PropertyManagerInternal.gt; } set { this.PropertyManagerInternal.gt = value; SetValue("SSO Properties", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Connection")]
    [DefaultValue("")]
    [DisplayName("Storage Base URL")]
    [Description("The URL of a cloud storage service provider.")]
    public string StorageBaseURL { get { return this.PropertyManagerInternal.gs; } set { this.PropertyManagerInternal.gs = value; SetValue("Storage Base URL", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue(false)]
    [DisplayName("String Decode")]
    [Description("Indicates whether to decode hexadecimal characters.")]
    public bool StringDecode { get { return this.PropertyManagerInternal.S; } set { this.PropertyManagerInternal.S = value; SetValue("String Decode", (object)value); } }

    /// <summary>
    /// Stored as one comma-separated string. This class does not split it into table names.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("Schema")]
    [DefaultValue("")]
    [DisplayName("Tables")]
    [Description("Optional setting that restricts the tables reported to a subset of all available tables. For example, Tables=TableA,TableB,TableC .")]
    public string Tables { get { return this.PropertyManagerInternal.go; } set { this.PropertyManagerInternal.go = value; SetValue("Tables", (object)value); } }

    /// <summary>
    /// Typed as string with the text default "3600". An int assigned through the indexer reaches
    /// the manager as an int.
    /// </summary>
    [MyBrowsable]
    [RefreshProperties(RefreshProperties.All)]
    [Category("AWS Authentication")]
    [DefaultValue("3600")]
    [DisplayName("Temporary Token Duration")]
    [Description("The amount of time (in seconds) a temporary token will last.")]
    public string TemporaryTokenDuration { get { return this.PropertyManagerInternal.gM; } set { this.PropertyManagerInternal.gM = value; SetValue("Temporary Token Duration", (object)value); } }

    /// <summary>
    /// The default 60 is an int. "Timeout" has no spaces, so its normalized keyword is simply
    /// "timeout".
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue(60)]
    [DisplayName("Timeout")]
    [Description("Specifies the maximum time, in seconds, that the provider waits for a server response before throwing a timeout error. The default is 60 seconds. Set to 0 to disable the timeout.")]
    public int Timeout { get { return this.PropertyManagerInternal.ldw; } set { this.PropertyManagerInternal.ldw = value; SetValue("Timeout", (object)value); } }

    /// <summary>
    /// The default "ColumnFormat" is the third of four candidates. None of them contain spaces.
    /// </summary>
    [TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
    [CandidateValue(@"None,RowScan,ColumnFormat,ColumnStyle")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Data")]
    [DefaultValue("ColumnFormat")]
    [DisplayName("Type Detection Scheme")]
    [Description("Determines how the provider detects the data types of columns.")]
    public string TypeDetectionScheme { get { return this.PropertyManagerInternal.gd; } set { this.PropertyManagerInternal.gd = value; SetValue("Type Detection Scheme", (object)value); } }

    /// <summary>
    /// The normalized keyword is "uri". The extra-name list separately contains "url", which is a
    /// different keyword and never updates this property.
    /// </summary>
    [MyBrowsable]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Connection")]
    [DefaultValue("")]
    [DisplayName("URI")]
    [Description("The Uniform Resource Identifier (URI) for the Excel resource location.")]
    [Editor(typeof(FileSelector), typeof(UITypeEditor))]
    public string URI { get { return this.PropertyManagerInternal.gh; } set { this.PropertyManagerInternal.gh = value; SetValue("URI", (object)value); } }

    /// <summary>
    /// The default is false even though PoolMaxSize, PoolMinSize, PoolIdleTimeout and PoolWaitTime
    /// have non-zero defaults. Those pool settings are stored independently of this flag.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue(false)]
    [DisplayName("Use Connection Pooling")]
    [Description("Enables the connection pooling feature, which allows the provider to reuse existing connections instead of creating new ones for each request.")]
    public bool UseConnectionPooling { get { return this.PropertyManagerInternal.ldx; } set { this.PropertyManagerInternal.ldx = value; SetValue("Use Connection Pooling", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Data")]
    [DefaultValue(false)]
    [DisplayName("Use Fast Insert")]
    [Description("Indicates whether to use the fastInsert when executing INSERT Statement.")]
    public bool UseFastInsert { get { return this.PropertyManagerInternal.ldy; } set { this.PropertyManagerInternal.ldy = value; SetValue("Use Fast Insert", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Connection")]
    [DefaultValue(false)]
    [DisplayName("Use Lake Formation")]
    [Description("When this property is set to true, AWSLakeFormation service will be used to retrieve temporary credentials, which enforce access policies against the user based on the configured IAM role. The service can be used when authenticating through OKTA, ADFS, AzureAD, PingFederate, while providing a SAML assertion.")]
    public bool UseLakeFormation { get { return this.PropertyManagerInternal.j; } set { this.PropertyManagerInternal.j = value; SetValue("Use Lake Formation", (object)value); } }

    /// <summary>
    /// The normalized keyword is "user". The extra-name list holds "uid", "username" and
    /// "userviewsschemaname", which are separate keywords.
    /// </summary>
    [MyBrowsable]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Authentication")]
    [DefaultValue("")]
    [DisplayName("User")]
    [Description("The user account used to authenticate.")]
    public string User { get { return this.PropertyManagerInternal.gX; } set { this.PropertyManagerInternal.gX = value; SetValue("User", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue("")]
    [DisplayName("User Defined Views")]
    [Description("Specifies a filepath to a JSON configuration file defining custom views. The provider automatically detects and uses the views specified in this file.")]
    public string UserDefinedViews { get { return this.PropertyManagerInternal.gi; } set { this.PropertyManagerInternal.gi = value; SetValue("User Defined Views", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Connection")]
    [DefaultValue(true)]
    [DisplayName("Use Virtual Hosting")]
    [Description("If true (default), buckets will be referenced in the request using the hosted-style request: http://yourbucket.s3.amazonaws.com/yourobject. If set to false, the bean will use the path-style request: http://s3.amazonaws.com/yourbucket/yourobject. Note that this property will be set to false, in case of an S3 based custom service when the CustomURL is specified.")]
    public bool UseVirtualHosting { get { return this.PropertyManagerInternal.H; } set { this.PropertyManagerInternal.H = value; SetValue("Use Virtual Hosting", (object)value); } }

    /// <summary>
    /// Typed as string with the text default "1". Nothing here limits the value to a range.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("Logging")]
    [DefaultValue("1")]
    [DisplayName("Verbosity")]
    [Description("Specifies the verbosity level of the log file, which controls the amount of detail logged. Supported values range from 1 to 5.")]
    public string Verbosity { get { return this.PropertyManagerInternal.gC; } set { this.PropertyManagerInternal.gC = value; SetValue("Verbosity", (object)value); } }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Schema")]
    [DefaultValue("")]
    [DisplayName("Views")]
    [Description("Optional setting that restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC .")]
    public string Views { get { return this.PropertyManagerInternal.gE; } set { this.PropertyManagerInternal.gE = value; SetValue("Views", (object)value); } }

    /// <summary>
    /// Overrides the base indexer so both reads and writes go through this class's normalization. A
    /// read asks TryGetValue and a write asks TrySetValue, and either one failing throws the
    /// ArgumentException from InvalidKeyword.
    /// </summary>
    public override object this[string key]
    {
      get
      {
        object obj;
        // TryGetValue also succeeds, returning null, for listed extra names that were never set
        // and for any "_persist_" key. So builder["_persist_x"] returns null instead of throwing.
        if (this.TryGetValue(key, out obj))
          return obj;
        throw this.InvalidKeyword(key);
      }
      set
      {
        // A keyword that the manager rejects and that is not in the extra-name list throws. For
        // example, builder["nosuchkey"] = 1 fails, while builder["Fetch Size"] = 100 normalizes to
        // "fetchsize" and stores "100" in the extra dictionary if the manager declines it.
        if (!this.TrySetValue(key, value))
          throw this.InvalidKeyword(key);
      }
    }

    /// <summary>
    /// Resets the manager's values and drops both lazy dictionaries, which are rebuilt empty on
    /// next use. The manager itself is kept, so the platform it was built with survives. The base
    /// dictionary is cleared as well, but the cached keyword list is not reset.
    /// </summary>
    public override void Clear()
    {
      // base.Clear runs first. When it is called from the base ConnectionString setter, this
      // empties the dictionary before the new pairs are assigned.
      base.Clear();
      // Goes through PropertyManagerInternal, so on a builder whose manager was never created,
      // this call first creates one with a null platform.
      this.PropertyManagerInternal.ResetDefaults();
      // Dropping the references is enough, because both lazy getters recreate their stores empty
      // on the next access.
      this._undocumentedProperties = (Dictionary<string, string>) null;
      this._userInputProperties = (rxo240o.SettingsMap) null;
    }

    /// <summary>
    /// Cache of the manager's setting names, filled on the first Keys read and then reused for the
    /// builder's lifetime. A later platform change through ConnectionString does not rebuild it.
    /// </summary>
    private ReadOnlyCollection<string> _validKeyWords = (ReadOnlyCollection<string>) null;
    
    /// <summary>
    /// Overrides the base Keys, so callers enumerating keywords see the manager's setting-name list
    /// whether or not a value was set, instead of only the keys held in the base dictionary.
    /// Extra-name keywords are not included.
    /// </summary>
    public override ICollection Keys
    {
      get
      {
        if (this._validKeyWords == null)
        {
          // The names are copied into an array, so later changes to the list the manager returned
          // do not show through the read-only wrapper.
          List<string> settingNames = this.PropertyManagerInternal.GetSettingNames();
          this._validKeyWords = new ReadOnlyCollection<string>(settingNames.ToArray());
        }
        return (ICollection) this._validKeyWords;
      }
    }

    /// <summary>
    /// Returns true only when both stores remove the key. The base removal runs first, and the
    /// manager is always asked as well, even when the base had no such key.
    /// </summary>
    public override bool Remove(string key)
    {
      // The key goes to both calls as given, without the whitespace removal that TrySetValue
      // applies. Extra-name values are left alone: after Remove("fetchsize"), any stored value
      // remains in UndocumentedProperties and is still written by the ConnectionString getter.
      if (base.Remove(key) & this.PropertyManagerInternal.ResetSetting(key))
        return true;
      else
        return false;
    }

    /// <summary>
    /// Checks the manager first, then the base dictionary, using the keyword exactly as passed. It
    /// does not consult the extra-name list or the "_persist_" rule that TryGetValue applies.
    /// </summary>
    public override bool ContainsKey(string keyword)
    {
      if (this.PropertyManagerInternal.IsSetting(keyword))
        return true;
      return base.ContainsKey(keyword);
    }

    private StringComparer _comparer = StringComparer.OrdinalIgnoreCase;

    /// <summary>
    /// Extracts the value of a CDataApp key from the raw string, or returns "ado". Only the first
    /// occurrence is examined, using the culture-sensitive string overload of IndexOf. Example: for
    /// "CDataApp=abc;User=u", startIndex is 0 and length is 8. The character at 8 is '=', the
    /// semicolon is at 12, the slice is "CDataApp=abc", and '=' sits at 8, so "abc" is returned.
    /// </summary>
    private static string GetPlatform(string connString)
    {
      string empty = "ado";
      int startIndex = connString.IndexOf("CDataApp");
      int length = "CDataApp".Length;
      // If the match ends the string, as in "x;CDataApp", startIndex plus length equals Length and
      // the default stays. "CDataAppX=1" also keeps the default, and a later, real occurrence is
      // not searched for.
      if (startIndex > -1 && startIndex + length < connString.Length && (connString[startIndex + length] == ' ' || connString[startIndex + length] == '='))
      {
        // The slice ends at the first semicolon after the match, or at the end of the string.
        // Quotes are not recognized, so a semicolon inside a quoted value ends the slice as well.
        int num = connString.IndexOf(";", startIndex);
        string str = string.Empty;
        if (num > -1)
          str = connString.Substring(startIndex, num - startIndex);
        else
          str = connString.Substring(startIndex);
        int num1 = str.IndexOf("=");
        // A space after the name is accepted and kept: "CDataApp = abc" yields " abc" with a
        // leading space. An '=' that is the slice's last character, as in "CDataApp=;User=u",
        // fails the length test, so "ado" is kept instead of an empty platform.
        if (num1 > -1 && num1 + 1 < str.Length)
          empty = str.Substring(num1 + 1);
      }
      return empty;
    }

    /// <summary>
    /// Returns the exception instead of throwing it, so each call site holds the throw statement
    /// itself. The message template and keyword are handed to MessageFormatter.F.
    /// </summary>
    private Exception InvalidKeyword(string keyword)
    {
      return (Exception) new ArgumentException(rxo240o.MessageFormatter.F("Keyword not supported: '{0}'", keyword));
    }

    /// <summary>
    /// Writes one accepted value to two stores under two key forms. The base dictionary gets the
    /// display name as given and the value as a string; the user-input map gets the whitespace-free
    /// lowercase key and the original object.
    /// </summary>
    private void SetValue(string key, object value)
    {
      // Convert.ToString without a provider uses the current culture, unlike the ConnectionString
      // getter. For ints and bools the text is usually the same, for example "True" or "600".
      // Writing through base[key] calls the base indexer directly, bypassing the overridden one
      // and its keyword check.
      base[key] = (object) (value == null ? (string) null : Convert.ToString(value));
      // Example: "OAuth JWT Cert Type" becomes "oauthjwtcerttype". This is the same form
      // TryGetValue and TrySetValue produce, so all three agree on key spelling.
      string key1 = regex.Replace(key, string.Empty).ToLowerInvariant();
      // The map receives the value before any string conversion, so a bool stays a bool and an int
      // stays an int there.
      this.UserInputProperties.j(key1, value);
    }

    /// <summary>
    /// Resolves a keyword in three steps after normalizing it: the manager's settings, then the
    /// fixed extra-name list, then any key starting with "_persist_". It returns false only when
    /// all three miss. For "Fetch Size", the manager is asked first, and if it declines, the list
    /// match returns true with the stored string or null.
    /// </summary>
    public override bool TryGetValue(string key, out object value)
    {
      // Whitespace is removed everywhere, not just at the ends, so "Auth Scheme", " authscheme "
      // and "AUTH  SCHEME" all become "authscheme".
      key = regex.Replace(key, string.Empty).ToLowerInvariant();
      value = (object) null;
      if (this.PropertyManagerInternal.TryGetSetting(key, out value))
        return true;
      // A listed name succeeds even if it was never assigned, with a null value. Reading
      // builder["fetchsize"] on a fresh builder therefore returns null instead of throwing.
      if (this.ProviderUndocumentedPropertyList.Contains(key))
      {
        if (this.UndocumentedProperties.ContainsKey(key))
          value = this.UndocumentedProperties[key];
        else
          value = (object) null;
        return true;
      }
      // The prefix test runs after lowercasing, so "_PERSIST_x" matches as well.
      if (!key.StartsWith("_persist_"))
        return false;
      // A "_persist_" key already present returns its stored value; otherwise value stays null.
      if (this.UndocumentedProperties.ContainsKey(key))
        value = this.UndocumentedProperties[key];
      // TrySetValue adds only listed names, so a "_persist_" entry exists only when something
      // writes UndocumentedProperties directly through that internal property. Otherwise the call
      // succeeds with null.
      return true;
    }

    /// <summary>
    /// Uses the default case-sensitive comparer, so entries must already be in the lowercase,
    /// whitespace-free form that TryGetValue and TrySetValue produce. Merely reading this property
    /// allocates the dictionary.
    /// </summary>
    internal Dictionary<string, string> UndocumentedProperties
    {
      get
      {
        if (this._undocumentedProperties == null)
          this._undocumentedProperties = new Dictionary<string, string>();
        return this._undocumentedProperties;
      }
    }

    /// <summary>
    /// Created lazily like the dictionary above. After Clear it starts empty again on the next
    /// SetValue.
    /// </summary>
    internal rxo240o.SettingsMap UserInputProperties
    {
      get
      {
        if (this._userInputProperties == null)
          this._userInputProperties = new rxo240o.SettingsMap();
        return this._userInputProperties;
      }
    }

    /// <summary>
    /// List.Contains compares with ordinal equality, so lookups must use the lowercase form. Every
    /// entry in the default list is lowercase.
    /// </summary>
    private List<string> ProviderUndocumentedPropertyList
    {
      get
      {
        if (this._providerUndocumentedPropertyList == null)
          this._providerUndocumentedPropertyList = ExcelConnectionStringBuilder.GetDefaultUndocumentedPropertyList();
        return this._providerUndocumentedPropertyList;
      }
    }

    /// <summary>
    /// Returns a new list on each call, so each builder owns its copy. Entries are in alphabetical
    /// order, which becomes the output order of extra names in ConnectionString.
    /// "serialization.format" keeps its dot, because key normalization removes only whitespace. The
    /// declared length 139 must equal the number of entries, which C# enforces for sized array
    /// initializers.
    /// </summary>
    private static List<string> GetDefaultUndocumentedPropertyList()
    {
      return new List<string>((IEnumerable<string>) new string[139]
      {
        "accept",
        "acceptcontenttype",
        "allownormalizebitasbool",
        "allowreadonlycolumnsinupdate",
        "appendzerosuffixtodecimal",
        "autoreopenfile",
        "azureaccount",
        "booleanasbit",
        "booleancolumnsize",
        "cachecommandtimeout",
        "cachedbhaspoolingenabled",
        "cacheoptions",
        "cacheschema",
        "cachestatusconnection",
        "cachestatusprovider",
        "cachetransactionsize",
        "checkpromptmode",
        "class",
        "connecttimeout",
        "contentbidiformatstr",
        "convertdatetimetogmt",
        "customizeddefaultcatalogname",
        "customizeddefaultschemaname",
        "customizedlog",
        "database",
        "datestringformat",
        "datetimestringformat",
        "dbtable",
        "defaultbinarysize",
        "defaultcolumnsize",
        "defaultdecimalprecision",
        "defaultdecimalscale",
        "defaultlongvarcharcolumnsize",
        "defaulttimestampscale",
        "dimension",
        "disabletelemetry",
        "driver",
        "driverconfigonly",
        "emptydatevalue",
        "enabledscripttypes",
        "enableexecspschemaonlyquery",
        "enableloosecriteriaevaluation",
        "enablemultipesyncs",
        "enablepowerbicriteriamodifier",
        "encalgo",
        "enciv",
        "enckey",
        "enckeylen",
        "encodepostdata",
        "excludeembeddedschemas",
        "executestoredprocforschema",
        "fetchsize",
        "hideconnectionstringinlog",
        "hidecustomerdatainexceptions",
        "hideproperties",
        "identifierquotestring",
        "ignoredimension",
        "ignoredimensionlimit",
        "ignoretypeerrors",
        "includeresourcecolumns",
        "includesynonyms",
        "invariantdecimalstring",
        "jar",
        "javatruststorepassword",
        "javatruststorepath",
        "javatruststoreprovider",
        "javatruststoretype",
        "jdbcdriverclassname",
        "jdbcurl",
        "logprefix",
        "maxbinarysize",
        "maxkeycolumnsize",
        "maxprecision",
        "maxthreads",
        "metadatabidiformatstr",
        "metadatasources",
        "minimumdatetime",
        "oauthencryptkey",
        "oauthrefreshcontext",
        "odadriverclass",
        "odajndiname",
        "odapassword",
        "odapropertyconfigid",
        "odaurl",
        "odauser",
        "oemkey",
        "pli",
        "preferreddateformats",
        "preferredtimeformats",
        "preloaddatalocation",
        "prompt",
        "providerpermissions",
        "pwd",
        "query",
        "querycache",
        "remarksreporting",
        "replaceinvaliddateswithnull",
        "replaceinvalidtypeswithnull",
        "replaceinvalidvalueswithnull",
        "replicateignoredeletederrors",
        "replicateinterval",
        "replicatestartdate",
        "reportmetadataexceptions",
        "returncatalog",
        "returnschema",
        "returnviewsastables",
        "schemacacheduration",
        "selectmethod",
        "serialization.format",
        "setbigstringtryclob",
        "sharepointurl",
        "sqldbmsname",
        "sslcert",
        "ssopassword",
        "ssoprovider",
        "ssouser",
        "supportaccesslinkedmode",
        "supportenhancedsql",
        "supportnativedatatype",
        "supportscatalogsintabledefinitions",
        "supportsschemasintabledefinitions",
        "testpooledconnection",
        "throwskeynotfound",
        "timestringformat",
        "tokenstorecontext",
        "transactionasbatch",
        "uid",
        "url",
        "usecacheinaccesslinkedmode",
        "usecolumnlabelascolumnname",
        "useinternalsecurityapi",
        "useplatformsslvalidator",
        "useragent",
        "username",
        "userviewsschemaname",
        "usesimplenames",
        "usesso",
        "validatestoredprocedureparameters",
        "webservertimeout"
    });
    }

    /// <summary>
    /// The write-side mirror of TryGetValue. It normalizes the key and offers it to the manager; on
    /// acceptance it records the value in the other stores under the manager's display name.
    /// Otherwise a listed extra name is stored as a string, and anything else fails so the indexer
    /// throws.
    /// </summary>
    private bool TrySetValue(string key, object value)
    {
      key = regex.Replace(key, string.Empty).ToLowerInvariant();
      if (this.PropertyManagerInternal.TrySetSetting(key, value))
      {
        // The manager's display name, not the caller's spelling, becomes the base key. So
        // builder["authscheme"] = "None" ends up in the base dictionary under whatever name
        // GetDisplayName returns for that keyword.
        string key1 = this.PropertyManagerInternal.GetDisplayName(key);
        // Checked only after the manager has accepted the value. A true result from PY.FM makes
        // the call return false, and the indexer then throws.
        if (rxo240o.PY.FM(key1))
          return false;
        // SetValue then makes the same base and user-input writes that a typed property setter
        // makes, under the same display name and normalized key.
        this.SetValue(key1, value);
        return true;
      }
      if (this.ProviderUndocumentedPropertyList.Contains(key))
      {
        // An existing entry is overwritten, so assigning the same listed name twice keeps only the
        // last value. Convert.ToString(null) returns an empty string, so null is stored as "".
        // Conversion uses the current culture, so a double 1.5 becomes "1,5" under a German
        // culture.
        if (this.UndocumentedProperties.ContainsKey(key))
          this.UndocumentedProperties[key] = Convert.ToString(value);
        else
          this.UndocumentedProperties.Add(key, Convert.ToString(value));
        return true;
      }
      else
        return false;
    }

    /// <summary>
    /// Shared by all instances; a Regex can be used from several threads at once for matching. \s+
    /// matches runs of any whitespace, including tabs, so "Pool\tMax  Size" becomes "PoolMaxSize"
    /// before lowercasing.
    /// </summary>
    private static Regex regex = new Regex("\\s+");
  }
}
