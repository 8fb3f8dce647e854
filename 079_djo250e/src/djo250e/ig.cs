/*
 * Supplies the built-in script text for a JSON provider, a one-way cancellation flag, and strict
 * parsing of text into int, long and bool. The static constructor fills two static tables once:
 * script texts under the provider key, and a list of string arrays as that provider's extras.
 * ForProvider and GetDefault build a new ScriptResources each call and copy the provider's entries
 * from those tables into its instance fields. GetScript, HasScript, GetScriptNames and GetExtras
 * then read only those instance fields. CancelFlag and ValueParser share no state with the script
 * tables or with each other.
 */
namespace djo250e {
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

/// <summary>
/// Holds the built-in scripts for each provider, keyed by upper-case file name such as
/// "SYS_TABLES.RSD" or "CREATESCHEMA.MIROREL". Instances are handed out by ForProvider and GetDefault;
/// the private constructor stops callers from building one with no provider behind it.
/// </summary>
class ScriptResources
{
  /// <summary>
  /// Static table from an upper-cased provider name to that provider's script table. The static
  /// constructor fills it under the key "JSON". IsProvider and ForProvider read it.
  /// </summary>
  private static QxM<string, QxM<string, string>> scriptsByProvider = new QxM<string, QxM<string, string>>();
  /// <summary>
  /// Static table of each provider's extra string arrays. InitExtras writes it under the key
  /// TextUtil.jh("JSON"), and ForProvider reads it with the upper-cased name it computes.
  /// </summary>
  private static QxM<string, List<string[]>> extrasByProvider = new QxM<string, List<string[]>>();

  /// <summary>
  /// This instance's script table. It starts as a fresh table from this initializer and is replaced
  /// in ForProvider when the provider name is registered. Every script lookup on an instance goes
  /// through this field.
  /// </summary>
  private QxM<string, string> scripts = new QxM<string, string>();
  /// <summary>
  /// This instance's extras. GetExtras returns this list object itself, so a caller that changes
  /// the returned list changes what the instance holds.
  /// </summary>
  private List<string[]> extras = new jjh<string[]>();

  /// <summary>
  /// Builds an instance whose fields keep their initializer values. ForProvider fills them after
  /// construction when the provider is known.
  /// </summary>
  private ScriptResources()
  {
  }

  /// <summary>
  /// Runs once, before the class is first used. The static field initializers above run before this
  /// body, so both tables already exist when InitExtras and the registrations below write into
  /// them.
  /// </summary>
  static ScriptResources()
  {
    // Registers the JSON extras before any script is added. Neither registration reads the other,
    // so their order here has no effect on lookups.
    InitExtras();
    // The script table is registered under the provider key first and filled by the calls that
    // follow.
    QxM<string, string> jsonScripts = new QxM<string, string>();
    // The key is "JSON" upper-cased with the invariant culture. IsProvider and ForProvider
    // upper-case their argument the same way, so "json" or "Json" finds this entry.
    scriptsByProvider.w("JSON".ToUpperInvariant(),jsonScripts);

    // Script names are stored upper-case because GetScript upper-cases the requested name before
    // looking it up. A name added here in mixed case could never be found. Names ending in .RSD
    // define tables and names ending in .MIROREL define procedures.
    jsonScripts.w("SYS_CALL.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"sys_call\" description=\"This is a system table which allows you call a stored procedure. Normally you do not use this table directly.\"><input name=\"*\" description=\"The query we want to execute.\" /><output name=\"*\" description=\"The query result.\" /></mirorel:info><mirorel:set attr=\"operationName\" value=\"CallProcedure\" /><mirorel:push op=\"utiladoFileBasedOperationCaller\" /></mirorel:script>");
    // The connection-test table has no inputs. It calls the provider's test-connection operation
    // and returns that operation's output.
    jsonScripts.w("SYS_CONNECT.RSD", "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\"><api:info title=\"sys_connect\" desc=\"This is a system table that allows you to test a connection.\"></api:info><api:call op=\"jsonproviderTestConnection\" out=\"toout\" /></api:script>");
    // This table script branches on the request method. GET sets the method attribute and calls
    // the provider's get operation. POST, MERGE and DELETE each throw with code 500, so inserts,
    // updates and deletes through this table need custom scripts.
    jsonScripts.w("SYS_DATA.RSD", "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\"><api:info title=\"sys_data\" desc=\"This is a system table that provides data from an JSON Document. Normally you do not use this table directly. It is used when you access data from JSON services.\"><input name=\"*\" desc=\"Input varies depending on the table.\" /><input name=\"TableName\" desc=\"The name of the table.\" /></api:info><api:script method=\"GET\"><api:set attr=\"method\" value=\"GET\" /><api:call op=\"jsonproviderGet\"><api:push /></api:call></api:script><api:script method=\"POST\"><api:throw code=\"500\" desc=\"Inserts are currently only supported using custom scripts. To add support for INSERT, please see the Modeling JSON Data -> Customizing Schemas -> INSERT Execution page within the product documentation for further information and examples.\" /></api:script><api:script method=\"MERGE\"><api:throw code=\"500\" desc=\"Updates are currently only supported using custom scripts. To add support for UPDATE, please see the Modeling JSON Data -> Customizing Schemas -> UPDATE Execution page within the product documentation for further information and examples.\" /></api:script><api:script method=\"DELETE\"><api:throw code=\"500\" desc=\"Deletes are currently only supported using custom scripts. To add support for DELETE, please see the Modeling JSON Data -> Customizing Schemas -> UPDATE Execution page within the product documentation for further information and examples.\" /></api:script></api:script>");
    jsonScripts.w("SYS_DISCONNECT.RSD", "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\"><api:info title=\"Sys_Disconnect\" desc=\"This is a system table that allows you to disconnect a connection.\"></api:info><api:call op=\"jsonproviderDisconnect\" input=\"_input\"><api:push /></api:call></api:script>");
    // Lists the index columns declared here, such as IsUnique and IsPrimary as booleans, for the
    // TableName given as input.
    jsonScripts.w("SYS_INDEXES.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"Sys_Indexes\" description=\"This is a system table that lists the indexes of the table.\"><attr name=\"IndexName\" desc=\"The name of the index.\" /><attr name=\"ColumnName\" desc=\"The name of the column.\" /><attr name=\"CatalogName\" desc=\"The name of the catalog.\" /><attr name=\"SchemaName\" desc=\"The name of the schema.\" /><attr name=\"TableName\" desc=\"The name of the table.\" /><attr name=\"IsUnique\" xs:type=\"boolean\" desc=\"Indicates whether the index value is unique.\" /><attr name=\"IsPrimary\" xs:type=\"boolean\" desc=\"Indicates whether the column is primary key.\" /><attr name=\"Type\" desc=\"The type of the column.\" /><attr name=\"SortOrder\" desc=\"The order used in the collation of the index.\" /><input name=\"TableName\" desc=\"The name of the table to list indexes for.\" /></mirorel:info><mirorel:push op=\"coreListIndexes\" /></mirorel:script>");
    jsonScripts.w("SYS_SPPARAMS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"Sys_ProcedureParameters\" description=\"This is a system table that provides a list of available parameters for a specified procedure.\"></mirorel:info><mirorel:set attr=\"operationName\" value=\"ListProcedureParams\" /><mirorel:push op=\"utiladoFileBasedOperationCaller\" /></mirorel:script>");
    jsonScripts.w("SYS_SPS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"sys_sps\" description=\"This lists the available procedures.\"><input name=\"procedureName\" description=\"The name of procedures\" /><output name=\"*\" description=\"The parameter of procedures.\" /></mirorel:info><mirorel:set attr=\"operationName\" value=\"ListProcedures\" /><mirorel:push op=\"utiladoFileBasedOperationCaller\" /></mirorel:script>");
    // Pushes one row per column item returned by the provider's column operation. TableName is the
    // input that selects the table.
    jsonScripts.w("SYS_TABLECOLUMNS.RSD", "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\"><api:info title=\"sys_tablecolumns\" desc=\"This scripts lists the table columns.\"><attr name=\"ColumnName\" desc=\"The name of the column.\" /><attr name=\"IsKey\" xs:type=\"boolean\" desc=\"Whether or not the column is a key.\" /><attr name=\"SystemDataType\" desc=\"The datatype of the column.\" /><attr name=\"IsReadOnly\" xs:type=\"boolean\" desc=\"Whether or not the column is read-only.\" /><attr name=\"Description\" desc=\"The description of the column.\" /><input name=\"TableName\" desc=\"The name of the table to describe.\" /></api:info><api:call op=\"jsonproviderSysTableColumns\" out=\"column\"><api:push item=\"column\" /></api:call></api:script>");
    // Pushes one row per table item returned by the provider's table-list operation, with the
    // attributes declared in its info block.
    jsonScripts.w("SYS_TABLES.RSD", "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\"><api:info title=\"sys_tables\" desc=\"This lists the available tables.\"><attr name=\"Id\" /><attr name=\"SchemaName\" /><attr name=\"CatalogName\" /><attr name=\"TableType#\" /><attr name=\"TableName\" desc=\"The name of the table.\" /></api:info><api:call op=\"jsonproviderSysTables\" out=\"table\"><api:push item=\"table\" /></api:call></api:script>");
    // TableName is the only input marked required, and Method defaults to GET. The script passes
    // all inputs through to the provider's create-schema operation.
    jsonScripts.w("CREATESCHEMA.MIROREL", "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\"><api:info title=\"CreateSchema\" desc=\"Generates a schema file that defines the structure of a JSON table, including field names and data types.\"><input name=\"TableName\" required=\"True\" desc=\"Specifies the name of the JSON table for which the schema file will be created.\" /><input name=\"URI\" desc=\"Specifies the Uniform Resource Identifier (URI) of the JSON resource from which the schema will be generated.\" /><input name=\"JSONFormat\" desc=\"Defines the format of the JSON document. Depending on how the data is structured, valid values may be JSON, JSONRows, or LDJSON.\" /><input name=\"JSONPath\" desc=\"Specifies the JSONPath expression pointing to a repeating element at the same hierarchy level in the JSON document. This path determines how the document is split into multiple rows.\" /><input name=\"WriteToFile\" desc=\"Indicates whether the generated schema should be written directly to a file. The default value is 'true'. To write the schema to FileStream or FileData instead, set to 'false'.\" /><input name=\"FileName\" desc=\"Specifies the full name and path of the schema file to be generated.\" other:ispath=\"true\" /><input name=\"FileStream\" streamoutput=\"true\" desc=\"Provides an output stream for writing the generated schema. Used only if WriteToFile is set to 'false'.\" /><input name=\"Method\" default=\"GET\" desc=\"Defines the HTTP method used to retrieve the JSON data, such as GET or POST.\" /><input name=\"ContentType\" desc=\"Specifies the Content-Type header included in the request, particularly when sending data through the PostData field.\" /><input name=\"Data\" desc=\"When applicable, contains the data payload to be sent in the body of the HTTP request.\" /><output name=\"Result\" desc=\"Indicates whether the operation was successful or failed.\" /><output name=\"FileData\" desc=\"Returns the generated schema content encoded in base64. This output is provided only when WriteToFile is set to 'false' and FileStream is not used.\" /></api:info><api:call op=\"jsonproviderCreateSchema\"><api:push /></api:call></api:script>");
    // Each api:check copies an input into an OAuthParam attribute only when that input is present,
    // so absent inputs add no parameter. The operation attribute is then set before the OAuth
    // call, whose output items are pushed.
    jsonScripts.w("GETOAUTHACCESSTOKEN.MIROREL", "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\"><api:info title=\"GetOAuthAccessToken\" desc=\"Obtains the OAuth access token to be used for authentication with data sources using OAuth.\"><input name=\"Other_Options\" desc=\"Other options to control behavior of OAuth.\" /><input name=\"Cert\" desc=\"Path for a personal certificate .pfx file. Only available for OAuth 1.0.\" /><input name=\"Cert_Password\" desc=\"Personal certificate password. Only available for OAuth 1.0.\" /><input name=\"AuthToken\" desc=\"The request token returned by GetOAuthAuthorizationUrl. Available only for OAuth 1.0.\" /><input name=\"AuthKey\" desc=\"The request secret key returned by GetOAuthAuthorizationUrl. Available only for OAuth 1.0.\" /><input name=\"AuthSecret\" desc=\"The legacy name for AuthKey, included for compatibility.\" /><input name=\"Sign_Method\" values=\"HMAC-SHA1,PLAINTEXT\" default=\"HMAC-SHA1\" desc=\"The signature method used to calculate the signature for OAuth 1.0.\" /><input name=\"GrantType\" values=\"CODE,PASSWORD,CLIENT,REFRESH\" desc=\"Authorization grant type. Only available for OAuth 2.0.\" /><input name=\"Post_Data\" desc=\"The post data to submit, if any.\" /><input name=\"AuthMode\" values=\"APP, WEB\" default=\"WEB\" desc=\"The type of authentication mode to use.\" /><input name=\"Verifier\" desc=\"The verifier code returned by the data source after permission for the app to connect has been granted.  WEB AuthMode only.\" /><input name=\"Scope\" desc=\"The scope of access to the APIs.  By default, access to all APIs used by this data provider will be specified.\" /><input name=\"CallbackURL\" desc=\"This field determines where the response is sent. \" /><input name=\"Prompt\" desc=\"This field indicates the prompt to present the user. It accepts one of the following values: NONE, CONSENT, SELECT ACCOUNT. The default is SELECT_ACCOUNT, so a given user will be prompted to select the account to connect to. If it is set to CONSENT, the user will see a consent page every time, even if they have previously given consent to the application for a given set of scopes. Lastly, if it is set to NONE, no authentication or consent screens will be displayed to the user.\" default=\"SELECT_ACCOUNT\" /><input name=\"AccessType\" desc=\"This field indicates if your application needs to access a Google API when the user is not present at the browser. This parameter defaults to ONLINE. If your application needs to refresh access tokens when the user is not present at the browser, then use OFFLINE. This will result in your application obtaining a refresh token the first time your application exchanges an authorization code for a user.\" /><input name=\"State\" desc=\"This field indicates any state that may be useful to your application upon receipt of the response. Your application receives the same value it sent, as this parameter makes a round-trip to Google authorization server and back. Uses include redirecting the user to the correct resource in your site, using nonces, and mitigating cross-site request forgery.\" /><input name=\"*\" /><output name=\"OAuthAccessToken\" desc=\"The authentication token returned from Google. This can be used in subsequent calls to other operations for this particular service.\" /><output name=\"OAuthAccessTokenSecret\" desc=\"The OAuth access token secret.\" /><output name=\"OAuthRefreshToken\" desc=\"A token that may be used to obtain a new access token.\" /><output name=\"ExpiresIn\" desc=\"The remaining lifetime on the access token.\" /><output name=\"*\" desc=\"Other outputs that may be returned by the data source.\" /></api:info><api:check attr=\"_input.AccessType\"><api:set attr=\"OAuthParam:access_type\" value=\"[_input.AccessType]\" /></api:check><api:check attr=\"_input.Scope\"><api:set attr=\"OAuthParam:scope\" value=\"[_input.Scope]\" /></api:check><api:check attr=\"_input.AccessToken\"><api:set attr=\"OAuthParam:access_token\" value=\"[_input.AccessToken]\" /></api:check><api:set attr=\"operation\" value=\"GetOAuthAccessToken\" /><api:call op=\"utiladoCloudOAuth\" out=\"toout\" ignoreprefix=\"ggl\"><api:push item=\"toout\" /></api:call></api:script>");
    // Sets response_type to CODE and Operation to the authorization-URL operation before the
    // shared OAuth call. AccessType and Scope are copied only when present, as in the access-token
    // script.
    jsonScripts.w("GETOAUTHAUTHORIZATIONURL.MIROREL", "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\"><api:info title=\"GetOAuthAuthorizationURL\" desc=\"Obtains the OAuth authorization URL used for authentication with data sources using OAuth.\"><input name=\"Cert\" desc=\"Path for a personal certificate .pfx file. Only available for OAuth 1.0.\" /><input name=\"Cert_Password\" desc=\"Personal certificate password. Only available for OAuth 1.0.\" /><input name=\"Sign_Method\" values=\"HMAC-SHA1,PLAINTEXT\" default=\"HMAC-SHA1\" desc=\"The signature method used to calculate the signature for OAuth 1.0.\" /><input name=\"Scope\" desc=\"The scope of access to the APIs.  By default, access to all APIs used by this data provider will be specified.\" /><input name=\"CallbackURL\" desc=\"The URL the user will be redirected to after authorizing your application.\" /><input name=\"Prompt\" desc=\"This field indicates the prompt to present the user. It accepts one of the following values: NONE, CONSENT, SELECT ACCOUNT. The default is SELECT_ACCOUNT, so a given user will be prompted to select the account to connect to. If it is set to CONSENT, the user will see a consent page every time, even if they have previously given consent to the application for a given set of scopes. Lastly, if it is set to NONE, no authentication or consent screens will be displayed to the user.\" default=\"SELECT_ACCOUNT\" /><input name=\"AccessType\" desc=\"This field indicates if your application needs to access a Google API when the user is not present at the browser. This parameter defaults to ONLINE. If your application needs to refresh access tokens when the user is not present at the browser, then use OFFLINE. This will result in your application obtaining a refresh token the first time your application exchanges an authorization code for a user.\" /><input name=\"State\" desc=\"This field indicates any state that may be useful to your application upon receipt of the response. Your application receives the same value it sent, as this parameter makes a round-trip to the Google authorization server and back. Possible uses include redirecting the user to the correct resource in your site, using nonces, and mitigating cross-site request forgery.\" /><input name=\"Other_Options\" desc=\"Other options to control the behavior of OAuth.\" /><input name=\"*\" /><output name=\"AuthToken\" desc=\"The authorization token, passed into the GetOAuthAccessToken stored procedure.\" /><output name=\"AuthKey\" desc=\"The authorization secret token, passed into the GetOAuthAccessToken stored procedure.\" /><output name=\"AuthSecret\" desc=\"A legacy name used for AuthKey, accepted for compatibility.\" /><output name=\"URL\" desc=\"The URL to complete user authentication.\" /></api:info><api:check attr=\"_input.AccessType\"><api:set attr=\"OAuthParam:access_type\" value=\"[_input.AccessType]\" /></api:check><api:check attr=\"_input.Scope\"><api:set attr=\"OAuthParam:scope\" value=\"[_input.Scope]\" /></api:check><api:set attr=\"response_type\" value=\"CODE\" /><api:set attr=\"Operation\" value=\"GetOAuthAuthorizationURL\" /><api:call op=\"utiladoCloudOAuth\" out=\"toout\" ignoreprefix=\"ggl\"><api:push item=\"toout\" /></api:call></api:script>");
    jsonScripts.w("LISTFILES.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"ListFiles\" desc=\"Lists all available JSON files within a specified local or cloud-based directory, including file names and paths.\"><input name=\"Mask\" xs:type=\"string\" desc=\"Specifies a filter mask to limit which files are listed. To include only JSON files, use '*.json'.\" /><input name=\"Path\" xs:type=\"string\" desc=\"Specifies the directory path from which files will be listed, relative to the Uniform Resource Identifier (URI) defined in the connection.\" /><output name=\"FileName\" xs:type=\"string\" desc=\"Returns the name of each file found within the specified directory.\" /><output name=\"LastModified\" xs:type=\"long\" desc=\"Returns the Unix timestamp representing the date and time when the file was last modified.\" /><output name=\"CreatedAt\" xs:type=\"long\" desc=\"Returns the Unix timestamp representing when the file was originally created. A value of -1 indicates that the storage system does not support this information.\" /><output name=\"URI\" xs:type=\"string\" desc=\"Returns the URI of the listed file.\" /></mirorel:info><mirorel:push op=\"utiladoListFiles\" /></mirorel:script>");
    // Fixes grant_type to REFRESH and authmode to WEB. It reuses the access-token operation name,
    // so a refresh goes through the same OAuth call as a first token request, with only the
    // refresh token required.
    jsonScripts.w("REFRESHOAUTHACCESSTOKEN.MIROREL", "<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.evdefen.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\"><api:info title=\"RefreshOAuthAccessToken\" desc=\"Exchanges a refresh token for a new access token.\"><input name=\"OAuthRefreshToken\" required=\"true\" desc=\"The refresh token returned from the original authorization code exchange.\" /><input name=\"*\" /><output name=\"OAuthAccessToken\" desc=\"The authentication token returned from the data source. This can be used in subsequent calls to other operations for this particular service.\" /><output name=\"OAuthAccessTokenSecret\" desc=\"The new OAuthAccessTokenSecret returned from the service.\" /><output name=\"OAuthRefreshToken\" desc=\"The authentication token returned from the data source. This can be used in subsequent calls to other operations for this particular service.\" /><output name=\"ExpiresIn\" desc=\"The remaining lifetime on the access token.\" /></api:info><api:set attr=\"grant_type\" value=\"REFRESH\" /><api:set attr=\"authmode\" value=\"WEB\" /><api:set attr=\"Operation\" value=\"GetOAuthAccessToken\" /><api:call op=\"utiladoCloudOAuth\" out=\"toout\" ignoreprefix=\"ggl\"><api:push item=\"toout\" /></api:call></api:script>");
    // Marked hidden in its info block. It requires both ProductKey and FileLocation before pushing
    // the license-install operation.
    jsonScripts.w("SYS_ACTIVATELICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"SYS_ACTIVATELICENSE\" description=\"\" other:ishidden=\"true\"><input name=\"ProductKey\" required=\"true\" desc=\"The product key to be activated.\" /><input name=\"FileLocation\" required=\"true\" desc=\"The location to store the license file.\" /></mirorel:info><mirorel:push op=\"coreInstallLicense\" /></mirorel:script>");
    // CacheType limits the clearing to one of the listed cache kinds, and Name narrows it to one
    // table or procedure.
    jsonScripts.w("SYS_CLEARMETADATACACHE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"SYS_CLEARMETADATACACHE\" description=\"\" other:ishidden=\"true\"><input name=\"CacheType\" desc=\"The cache type.\" values=\"All,Tables,Views,TableColumns,Procedures,ProcedureParameters\" /><input name=\"Name\" desc=\"The table or procedure name.\" /></mirorel:info><mirorel:push op=\"coreClearMetadataCache\" /></mirorel:script>");
    // Hidden like the activation script, and it pushes the same install operation. It differs only
    // in its required inputs: Name, Email and FileLocation.
    jsonScripts.w("SYS_INSTALLTRIALLICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"SYS_INSTALLTRIALLICENSE\" description=\"\" other:ishidden=\"true\"><input name=\"Name\" required=\"true\" desc=\"The user name.\" /><input name=\"Email\" required=\"true\" desc=\"The user email address.\" /><input name=\"FileLocation\" required=\"true\" desc=\"The location to store the license file.\" /></mirorel:info><mirorel:push op=\"coreInstallLicense\" /></mirorel:script>");
    // Declares a single internal extension column and calls no operation. It defines column
    // metadata only and produces no rows of its own.
    jsonScripts.w("SYS_EXTENSIONCOLUMNS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"><mirorel:info title=\"sys_extensionColumns\" description=\"A list of extension columns\" other:isinternal=\"true\"><attr name=\"NextPageToken\" xs:type=\"string\" columnsize=\"255\" description=\"The token of the next page data.\" other:extension=\"api_call\" /></mirorel:info></mirorel:script>");
  }

  /// <summary>
  /// Returns the script text for a name, or null. A null or empty name returns null without any
  /// lookup. Any other name is upper-cased with the invariant culture, so "sys_tables.rsd" finds
  /// "SYS_TABLES.RSD". A name missing from this instance's table also returns null.
  /// </summary>
  public string GetScript(string name)
  {
    // Stays null unless the lookup below finds the key, which is what makes every miss come back
    // as null.
    string script = null;
    string key, result;
    if (string.IsNullOrEmpty(name))
    {
      result = script;
    }
    else
    {
      key = name.ToUpperInvariant();
      // The lookup is guarded by ContainsKey, so a missing name leaves script null instead of
      // reaching the read.
      if (scripts.ContainsKey(key))
      {
        script = scripts.N(key);
      }
      result = script;
    }
    return result;
  }

  public List<string[]> GetExtras()
  {
    List<string[]> result = extras;
    return result;
  }

  /// <summary>
  /// True exactly when GetScript returns non-null. A null or empty name therefore gives false
  /// rather than an exception.
  /// </summary>
  public bool HasScript(string name)
  {
    bool result = GetScript(name) != null;
    return result;
  }

  /// <summary>
  /// Returns this instance's script names as stored, which means upper-case, in the order the key
  /// sequence yields them.
  /// </summary>
  public string[] GetScriptNames()
  {
    QzQ keys = scripts.P();
    // The array length comes from scripts.k(), and the loop fills it from index 0 upward.
    string[] names = new string[scripts.k()];
    int index = 0;
    // Writes one name per pass and stops when keys.Uh() returns false.
    while (keys.Uh())
    {
      names[index++] = (string)keys.UG();
    }
    string[] result;
    result = names;
    return result;
  }

  /// <summary>
  /// Same result as ForProvider("JSON"), so each call returns a new instance rather than a shared
  /// one.
  /// </summary>
  public static ScriptResources GetDefault()
  {
    ScriptResources result = ForProvider("JSON");
    return result;
  }

  /// <summary>
  /// Checks only the script table, not the extras table. Upper-casing makes the check
  /// case-insensitive. A null name throws NullReferenceException from ToUpperInvariant before any
  /// lookup.
  /// </summary>
  public static bool IsProvider(string name)
  {
    string key = name.ToUpperInvariant();
    bool result = scriptsByProvider.ContainsKey(key);
    return result;
  }

  /// <summary>
  /// Always returns a new, non-null instance; a null name throws from ToUpperInvariant, as in
  /// IsProvider. For a registered name, both fields are set from the static tables under the
  /// upper-cased key. For any other name, the fields keep their initializer values, so nothing
  /// registered for a provider is reachable through that instance.
  /// </summary>
  public static ScriptResources ForProvider(string name)
  {
    string key = name.ToUpperInvariant();
    // The instance is created before the check, which is why an unknown provider still gets an
    // instance rather than null.
    ScriptResources resources = new ScriptResources();
    ScriptResources result;
    if (scriptsByProvider.ContainsKey(key))
    {
      resources.scripts = scriptsByProvider.N(key);
      resources.extras = extrasByProvider.N(key);
    }
    result = resources;
    return result;
  }

  /// <summary>
  /// Creates the JSON extras list, registers it in the static extras table under
  /// TextUtil.jh("JSON"), and then hands that same list to AddExtras.
  /// </summary>
  private static void InitExtras()
  {
    List<string[]> jsonExtras = new jjh<string[]>();
    extrasByProvider.w(TextUtil.jh("JSON"), jsonExtras);
    AddExtras(jsonExtras);
  }

  private static void AddExtras(List<string[]> list)
  {
  }
}

/// <summary>
/// A one-way stop signal: once Cancel has run, IsCancelled returns true for the rest of the
/// object's life, and nothing here sets it back.
/// </summary>
class CancelFlag
{
  /// <summary>
  /// Volatile, so a Cancel made on one thread is seen by IsCancelled reads on other threads without
  /// a lock. Only this single flag is shared.
  /// </summary>
  private volatile bool cancelled = false;

  public bool IsCancelled()
  {
    bool result = cancelled;
    return result;
  }

  /// <summary>
  /// Calling this more than once has the same effect as calling it once.
  /// </summary>
  public void Cancel()
  {
    cancelled = true;
  }
}

/// <summary>
/// Strict text parsing. Null becomes the type's default value, while empty or malformed text throws
/// LO with the "mirorel:StrFormat" code and the rejected text in the message.
/// </summary>
class ValueParser
{
  /// <summary>
  /// A null value returns 0 instead of failing. Other text is trimmed and parsed with int.Parse, so
  /// " 42 " gives 42.
  /// </summary>
  public static int ParseInt(string value)
  {
    int result;
    if (value == null)
    {
      result = 0;
    }
    else
    {
      // Any parse failure becomes LO. An empty or all-space value trims to "" and fails format
      // parsing, and "3000000000" overflows int; both throw LO.
      try
      {
        result = int.Parse(value.Trim());
      }
      catch (Exception)
      {
        // The message quotes the value as passed in, untrimmed. For example, " x " gives "Error
        // parsing integer value [ x ]".
        throw new LO("mirorel:StrFormat", "Error parsing integer value [" + value + "]");
      }
    }
    return result;
  }

  /// <summary>
  /// Same rules as ParseInt but with the long range. A null value returns 0, and "3000000000"
  /// parses here even though it overflows int.
  /// </summary>
  public static long ParseLong(string value)
  {
    long result;
    if (value == null)
    {
      result = 0;
    }
    else
    {
      try
      {
        result = long.Parse(value.Trim());
      }
      catch (Exception)
      {
        // As in ParseInt, overflow and format failures both end here, and the message shows the
        // untrimmed input.
        throw new LO("mirorel:StrFormat", "Error parsing long value [" + value + "]");
      }
    }
    return result;
  }

  /// <summary>
  /// A null value returns false. Otherwise the trimmed text must be "1", "yes" or "true" for true,
  /// or "0", "no" or "false" for false. The words are compared after ToLower, so " YES " and
  /// "False" are accepted.
  /// </summary>
  public static bool ParseBool(string value)
  {
    bool result;
    if (value == null)
    {
      result = false;
    }
    else
    {
      // Trimming happens before both the comparisons and the error message, so the exception shows
      // the trimmed text. For example, " 2 " is reported as [2].
      value = value.Trim();
      // "1" and "0" are compared exactly. Other numbers such as "2" or "-1" match neither branch
      // and throw.
      if ((value.Equals("1")) || (value.ToLower().Equals("yes")) || (value.ToLower().Equals("true")))
      {
        result = true;
      }
      else if ((value.Equals("0")) || (value.ToLower().Equals("no")) ||
               (value.ToLower().Equals("false")))
      {
        result = false;
      }
      else
      {
        // Reached for empty text as well as unrecognized words, since "" matches none of the
        // accepted forms.
        throw new LO("mirorel:StrFormat", "Error parsing boolean value [" + value + "]");
      }
    }
    return result;
  }
}
}
