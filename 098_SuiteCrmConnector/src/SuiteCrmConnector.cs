/*
 * Holds the connector's built-in script definitions, grouped into three catalogs keyed by
 * upper-case name, and hands them out through SchemaRegistry. A registry looks up a script by its
 * upper-cased file name within one catalog chosen by ForCatalog or GetDefault. The same file
 * supplies a thread-visible stop flag, helpers that turn text into int and bool values or throw
 * ConnectorException with the StrFormat code, and the ADO.NET provider factory whose single
 * Instance creates the connector's command, connection, adapter, parameter and builder objects.
 * The static constructor fills the catalog table once, before any registry can be built, and
 * registries only read it.
 */
using System;
using System.Collections.Generic;

namespace SuiteCrmConnector {

  /// <summary>
  /// A read-only view of one catalog's scripts. The constructor is private, so instances come only
  /// from ForCatalog, and from GetDefault through it.
  /// </summary>
  internal class SchemaRegistry
  {

    /// <summary>
    /// Maps an upper-case catalog name to that catalog's own map of upper-case file name to script
    /// text. It is built once in the static constructor and shared by every registry, and
    /// registries hold references to the inner maps, not copies.
    /// </summary>
    private static Dictionary<string, Dictionary<string, string>> catalogs;
    

    /// <summary>
    /// Starts as an empty map and stays that way when ForCatalog is given a catalog that is not in
    /// the table, so lookups on such a registry find nothing instead of failing.
    /// </summary>
    private Dictionary<string, string> schemas = new Dictionary<string, string>();
   
    
    private SchemaRegistry()
    {
    }
    
    
    
    /// <summary>
    /// Returns the script text for a file name, or null when the name is null, empty or not in this
    /// catalog. The name is upper-cased with the invariant culture to match the stored keys, so
    /// 'sys_tables.rsd' and 'Sys_Tables.RSD' both become 'SYS_TABLES.RSD' and find the same entry.
    /// The extension is part of the key, so 'SYS_TABLES' alone returns null.
    /// </summary>
    public string FindSchema(string name)
    {
      string schema = null;
      if (!string.IsNullOrEmpty(name))
      {
        string key = name.ToUpperInvariant();
        // Checking first keeps the indexer below from throwing KeyNotFoundException for names this
        // catalog does not have; such names fall through to the null result.
        if (schemas.ContainsKey(key))
        {
          schema = schemas[key];
        }
      }
      return schema;
    }
    
    
    /// <summary>
    /// Follows FindSchema's rules, so a null or empty name gives false rather than an exception,
    /// and only an exact upper-cased match including the extension gives true.
    /// </summary>
    public bool ContainsSchema(string name)
    {
      return !(FindSchema(name) == null);
    }
    
    /// <summary>
    /// Copies the keys into a new array sized to the current count, in the map's enumeration order.
    /// Callers get the stored upper-case names, such as 'SYS_CONNECT.RSD', and can change the array
    /// without touching the registry. A registry for an unknown catalog yields an empty array.
    /// </summary>
    public string[] GetSchemaNames()
    {
      Dictionary<string, string>.Enumerator enumerator = schemas.GetEnumerator();
      
      string[] names = new string[schemas.Count];
      int index = 0;
      while (enumerator.MoveNext())
      {
        // The index advances once per entry, so after the loop it equals names.Length; changing
        // the map during the loop would make MoveNext throw InvalidOperationException.
        names[index++] = enumerator.Current.Key;
      }
      return names;
    }
    
    
    /// <summary>
    /// Chooses the 'SuiteCRM' catalog. After upper-casing, that is the four-entry catalog holding
    /// only the license, cache-clearing and extension-column scripts, not the versioned table and
    /// schema scripts.
    /// </summary>
    public static SchemaRegistry GetDefault()
    {
      return ForCatalog("SuiteCRM");
    }
    
    
    
    /// <summary>
    /// Builds a new registry on every call, pointing at the named catalog's map. The name is
    /// upper-cased with the current culture, so 'suitecrmv8' selects the SUITECRMV8 entry. An
    /// unknown name leaves the registry empty, and a null name throws NullReferenceException at
    /// ToUpper before any registry is made.
    /// </summary>
    public static SchemaRegistry ForCatalog(string catalog)
    {
      string key = catalog.ToUpper();
      SchemaRegistry registry = new SchemaRegistry();
      if (catalogs.ContainsKey(key))
      {
        // Assigns the shared inner map by reference, so every registry for the same catalog sees
        // the same entries.
        registry.schemas = catalogs[key];
      }
      return registry;
    }
    
    
    /// <summary>
    /// Runs once, before the type is first used, and fills three catalogs: SUITECRM with 4 scripts,
    /// SUITECRMV4 with 10 and SUITECRMV8 with 11. The variable c gets a fresh map before each
    /// catalog, which lets catalogs repeat a file name such as SYS_ACTIVATELICENSE.MIROREL.
    /// Repeating a name inside one map would make Add throw, and every later use of SchemaRegistry
    /// would then throw TypeInitializationException.
    /// </summary>
    static SchemaRegistry()
    {
      catalogs = new Dictionary<string, Dictionary<string, string>>();
      Dictionary<string, string> c = new Dictionary<string, string>();
      // The first catalog is registered before it is filled. Because the table holds the same map
      // object, the Add calls that follow still land in it.
      catalogs.Add("SuiteCRM".ToUpper(), c);
      // Each value is a script document. Its info block declares the inputs or attributes the
      // script exposes, and a push or call element names the operation it runs; here that is the
      // core license installer.
      c.Add("SYS_ACTIVATELICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_ACTIVATELICENSE\" description=\"\" other:ishidden=\"true\">    <input name=\"ProductKey\"   required =\"true\"     desc=\"The product key to be activated.\"/>    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>  </mirorel:info>  <mirorel:push op=\"coreInstallLicense\"/></mirorel:script>");
      c.Add("SYS_CLEARMETADATACACHE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_CLEARMETADATACACHE\" description=\"\" other:ishidden=\"true\">    <input name=\"CacheType\" desc=\"The cache type.\" values=\"All,Tables,Views,TableColumns,Procedures,ProcedureParameters\" />    <input name=\"Name\" desc=\"The table or procedure name.\"/>  </mirorel:info>  <mirorel:push op=\"coreClearMetadataCache\"/></mirorel:script>");
      c.Add("SYS_INSTALLTRIALLICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_INSTALLTRIALLICENSE\" description=\"\" other:ishidden=\"true\">    <input name=\"Name\"         required =\"true\"     desc=\"The user name.\"/>    <input name=\"Email\"        required =\"true\"     desc=\"The user email address.\"/>    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>  </mirorel:info>  <mirorel:push op=\"coreInstallLicense\"/></mirorel:script>");
  // This entry has no operation element. It only declares NextPageToken as a 255-character
  // extension column.
  c.Add("SYS_EXTENSIONCOLUMNS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"sys_extensionColumns\" description=\"A list of extension columns\" other:isinternal=\"true\">    <attr name=\"NextPageToken\" xs:type=\"string\" columnsize=\"255\" description=\"The token of the next page data.\" other:extension=\"api_call\" />  </mirorel:info></mirorel:script>");
      // A fresh map for the v4 catalog. Reusing the previous one would merge the two catalogs, and
      // the repeated license keys would make Add throw.
      c = new Dictionary<string, string>();
      c.Add("SYS_CONNECT.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_Connect\" description=\"This is a system table that allows you to test a connection.\">  </mirorel:info>    <mirorel:call op=\"suitecrmv4adoTestConnection\">    <mirorel:push />  </mirorel:call></mirorel:script>");
      // Routes each request method to an operation: GET selects, POST inserts, MERGE updates and
      // DELETE deletes, and each one passes the caller's _input through.
      c.Add("SYS_DATA.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_Data\" description=\"This is a system table that provides data from the specified SharePoint List. Normally you do not use this table directly. It is used when you access data from custom lists.\">    <input name=\"*\" desc=\"Input varies depending on the table.\" />    <input name=\"Table\" desc=\"The name of the table.\" required=\"true\" />  </mirorel:info>    <mirorel:script method=\"GET\">    <mirorel:push op=\"suitecrmv4adoSelect\" input=\"_input\"/>  </mirorel:script>  <mirorel:script method=\"POST\">    <mirorel:push op=\"suitecrmv4adoInsert\" input=\"_input\"/>  </mirorel:script>  <mirorel:script method=\"MERGE\">    <mirorel:push op=\"suitecrmv4adoUpdate\" input=\"_input\"/>  </mirorel:script>    <mirorel:script method=\"DELETE\">    <mirorel:push op=\"suitecrmv4adoDelete\" input=\"_input\"/>  </mirorel:script>  </mirorel:script>");
      c.Add("SYS_INDEXES.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_Indexes\" description=\"This is a system table that lists the indexes of the table.\">    <attr name=\"IndexName\"                    desc=\"The name of the index.\" />    <attr name=\"ColumnName\"                   desc=\"The name of the column.\" />    <attr name=\"CatalogName\"                  desc=\"The name of the catalog.\" />    <attr name=\"SchemaName\"                   desc=\"The name of the schema.\" />    <attr name=\"TableName\"                    desc=\"The name of the table.\" />    <attr name=\"IsUnique\"   xs:type=\"boolean\" desc=\"Indicates whether the index value is unique.\"/>    <attr name=\"IsPrimary\"  xs:type=\"boolean\" desc=\"Indicates whether the column is primary key.\"  />    <attr name=\"Type\"                         desc=\"The type of the column.\" />    <attr name=\"SortOrder\"                    desc=\"The order used in the collation of the index.\" />        <input name=\"TableName\" desc=\"The name of the table to list indexes for.\" />  </mirorel:info>  <mirorel:push op=\"coreListIndexes\" /></mirorel:script>");
      c.Add("SYS_TABLECOLUMNS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_TableColumns\" description=\"This is a system table that lists the metadata of the table columns.\">    <attr name=\"ColumnName\"     desc=\"The name of the column.\" />    <attr name=\"IsKey\"          desc=\"Whether or not the column is a key.\" xs:type=\"boolean\" />    <attr name=\"SystemDataType\" desc=\"The data type of the column.\" />    <attr name=\"IsReadOnly\"     desc=\"Whether or not the column is read-only.\" xs:type=\"boolean\" />    <attr name=\"IsNullable\"     desc=\"Whether or not the column is nullable.\" xs:type=\"boolean\" />    <attr name=\"IsDBGenerated\"  desc=\"Whether or not the column will have a default value in SuiteCRM.\" xs:type=\"string\" />    <attr name=\"Description\"    desc=\"The description of the column.\" />    <input name=\"TableName\"     desc=\"The name of the table to describe.\" />  </mirorel:info>    <mirorel:call op=\"suitecrmv4adoListColumns\">    <mirorel:push/>   </mirorel:call></mirorel:script>");
      c.Add("SYS_TABLES.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_Tables\" description=\"This is a system table that provides a list of tables.\">    <attr name=\"Id\"          desc=\"The id of the column.\" />    <attr name=\"SchemaName\"  desc=\"The name of the Schema.\" />    <attr name=\"CatalogName\" desc=\"The name of the Catalogue.\" />    <attr name=\"Type\"        desc=\"type of columns\"  />      <attr name=\"TableName\"   desc=\"The name of the table.\" />    <attr name=\"TableType#\"  desc=\"The types of the table.\" />  </mirorel:info>    <mirorel:call op=\"suitecrmv4adoListTables\" >    <mirorel:push />  </mirorel:call></mirorel:script>");
      // Before calling the core schema writer, it stores the v4 select, update, insert and delete
      // operation names in _input, so a generated schema file names this catalog's operations.
      c.Add("CREATESCHEMA.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"CreateSchema\" desc=\"Creates a schema file for the specified table or view.\">    <input name=\"TableName\"       desc=\"The name of the table or view.\" required=\"True\"/>    <input name=\"FileName\"        desc=\"The full file path and name of the schema to generate. Begin by choosing a parent directory (this parent directory should be set in the Location property). Complete the filepath by adding a directory corresponding to the schema used (suitecrmv4), followed by a .rsd file with a name corresponding to the desired table name. For example : 'C:\\\\Users\\\\User\\\\Desktop\\\\SuiteCRM\\\\suitecrmv4\\\\table.rsd'\" required=\"True\"/>    <output name=\"Result\"         desc=\"Returns Success or Failure.\"/>  </mirorel:info>  <mirorel:set attr=\"_input.getop\" value=\"suitecrmv4adoSelect\"/>  <mirorel:set attr=\"_input.mergeop\" value=\"suitecrmv4adoUpdate\"/>  <mirorel:set attr=\"_input.postop\" value=\"suitecrmv4adoInsert\"/>  <mirorel:set attr=\"_input.deleteop\" value=\"suitecrmv4adoDelete\"/>      <mirorel:call op=\"coreCreateSchema\">    <mirorel:push/>  </mirorel:call></mirorel:script>");
      c.Add("SYS_ACTIVATELICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_ACTIVATELICENSE\" description=\"\" other:ishidden=\"true\">    <input name=\"ProductKey\"   required =\"true\"     desc=\"The product key to be activated.\"/>    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>  </mirorel:info>  <mirorel:push op=\"coreInstallLicense\"/></mirorel:script>");
      c.Add("SYS_CLEARMETADATACACHE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_CLEARMETADATACACHE\" description=\"\" other:ishidden=\"true\">    <input name=\"CacheType\" desc=\"The cache type.\" values=\"All,Tables,Views,TableColumns,Procedures,ProcedureParameters\" />    <input name=\"Name\" desc=\"The table or procedure name.\"/>  </mirorel:info>  <mirorel:push op=\"coreClearMetadataCache\"/></mirorel:script>");
      c.Add("SYS_INSTALLTRIALLICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_INSTALLTRIALLICENSE\" description=\"\" other:ishidden=\"true\">    <input name=\"Name\"         required =\"true\"     desc=\"The user name.\"/>    <input name=\"Email\"        required =\"true\"     desc=\"The user email address.\"/>    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>  </mirorel:info>  <mirorel:push op=\"coreInstallLicense\"/></mirorel:script>");
      c.Add("SYS_EXTENSIONCOLUMNS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"sys_extensionColumns\" description=\"A list of extension columns\" other:isinternal=\"true\">    <attr name=\"NextPageToken\" xs:type=\"string\" columnsize=\"255\" description=\"The token of the next page data.\" other:extension=\"api_call\" />  </mirorel:info></mirorel:script>");
      // Registered after filling, unlike the first catalog. Either order works because the table
      // keeps a reference to the map.
      catalogs.Add("SUITECRMV4", c);
      c = new Dictionary<string, string>();
      c.Add("SYS_CONNECT.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_Connect\" description=\"This is a system table that allows you to test a connection.\">  </mirorel:info>    <mirorel:call op=\"suitecrmv8adoTestConnection\">    <mirorel:push />  </mirorel:call></mirorel:script>");
      // Unlike v4, POST and MERGE both go to the single InsertUpdate operation here.
      c.Add("SYS_DATA.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_Data\" description=\"This is a system table that provides data from the specified SharePoint List. Normally you do not use this table directly. It is used when you access data from custom lists.\">    <input name=\"*\" desc=\"Input varies depending on the table.\" />    <input name=\"Table\" desc=\"The name of the table.\" required=\"true\" />  </mirorel:info>    <mirorel:script method=\"GET\">    <mirorel:push op=\"suitecrmv8adoSelect\" input=\"_input\"/>  </mirorel:script>  <mirorel:script method=\"POST\">    <mirorel:push op=\"suitecrmv8adoInsertUpdate\" input=\"_input\"/>  </mirorel:script>  <mirorel:script method=\"MERGE\">    <mirorel:push op=\"suitecrmv8adoInsertUpdate\" input=\"_input\"/>  </mirorel:script>    <mirorel:script method=\"DELETE\">    <mirorel:push op=\"suitecrmv8adoDelete\" input=\"_input\"/>  </mirorel:script>  </mirorel:script>");
      c.Add("SYS_INDEXES.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_Indexes\" description=\"This is a system table that lists the indexes of the table.\">    <attr name=\"IndexName\"                    desc=\"The name of the index.\" />    <attr name=\"ColumnName\"                   desc=\"The name of the column.\" />    <attr name=\"CatalogName\"                  desc=\"The name of the catalog.\" />    <attr name=\"SchemaName\"                   desc=\"The name of the schema.\" />    <attr name=\"TableName\"                    desc=\"The name of the table.\" />    <attr name=\"IsUnique\"   xs:type=\"boolean\" desc=\"Indicates whether the index value is unique.\"/>    <attr name=\"IsPrimary\"  xs:type=\"boolean\" desc=\"Indicates whether the column is primary key.\"  />    <attr name=\"Type\"                         desc=\"The type of the column.\" />    <attr name=\"SortOrder\"                    desc=\"The order used in the collation of the index.\" />        <input name=\"TableName\" desc=\"The name of the table to list indexes for.\" />  </mirorel:info>  <mirorel:push op=\"coreListIndexes\" /></mirorel:script>");
      c.Add("SYS_TABLECOLUMNS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_TableColumns\" description=\"This is a system table that lists the metadata of the table columns.\">    <attr name=\"ColumnName\"     desc=\"The name of the column.\" />    <attr name=\"IsKey\"          desc=\"Whether or not the column is a key.\"                              xs:type=\"boolean\" />    <attr name=\"SystemDataType\" desc=\"The data type of the column.\" />    <attr name=\"IsReadOnly\"     desc=\"Whether or not the column is read-only.\"                          xs:type=\"boolean\" />    <attr name=\"IsNullable\"     desc=\"Whether or not the column is nullable.\"                           xs:type=\"boolean\" />    <attr name=\"IsDBGenerated\"  desc=\"Whether or not the column will have a default value in SuiteCRM.\" xs:type=\"string\" />    <attr name=\"Description\"    desc=\"The description of the column.\" />    <input name=\"TableName\"     desc=\"The name of the table to describe.\" />  </mirorel:info>    <mirorel:call op=\"suitecrmv8adoListColumns\">    <mirorel:push/>   </mirorel:call></mirorel:script>");
      c.Add("SYS_TABLES.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_Tables\" description=\"This is a system table that provides a list of tables.\">    <attr name=\"Id\"            desc=\"The id of the column.\" />    <attr name=\"SchemaName\"    desc=\"The name of the Schema.\" />    <attr name=\"CatalogName\"   desc=\"The name of the Catalogue.\" />    <attr name=\"Type\"          desc=\"type of columns\"  />      <attr name=\"TableName\"     desc=\"The name of the table.\" />    <attr name=\"TableType#\"  desc=\"The types of the table.\" />  </mirorel:info>    <mirorel:call op=\"suitecrmv8adoListTables\" >    <mirorel:push />  </mirorel:call></mirorel:script>");
      // Same pattern as the v4 CreateSchema, but mergeop and postop both name the InsertUpdate
      // operation, to match this catalog's Sys_Data routing.
      c.Add("CREATESCHEMA.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"CreateSchema\" desc=\"Creates a schema file for the specified table or view.\">    <input name=\"TableName\"       desc=\"The name of the table or view.\" required=\"True\"/>    <input name=\"FileName\"        desc=\"The full file path and name of the schema to generate. Begin by choosing a parent directory (this parent directory should be set in the Location property). Complete the filepath by adding a directory corresponding to the schema used (suitecrmv8), followed by a .rsd file with a name corresponding to the desired table name. For example : 'C:\\\\Users\\\\User\\\\Desktop\\\\SuiteCRM\\\\suitecrmv8\\\\table.rsd'\" required=\"True\"/>    <output name=\"Result\"         desc=\"Returns Success or Failure.\"/>  </mirorel:info>  <mirorel:set attr=\"_input.getop\" value=\"suitecrmv8adoSelect\"/>  <mirorel:set attr=\"_input.mergeop\" value=\"suitecrmv8adoInsertUpdate\"/>  <mirorel:set attr=\"_input.postop\" value=\"suitecrmv8adoInsertUpdate\"/>  <mirorel:set attr=\"_input.deleteop\" value=\"suitecrmv8adoDelete\"/>      <mirorel:call op=\"coreCreateSchema\">    <mirorel:push/>  </mirorel:call></mirorel:script>");
      // Only the v8 catalog has this script. It sets operationName before calling the generic
      // execute operation and pushes the item that the call writes to toout.
      c.Add("GETOAUTHACCESSTOKEN.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"GetOAuthAccessToken\" description=\"Gets an authentication token from WooCommerce.\">      <input   name=\"AuthMode\"           description=\"The type of authentication mode to use. Select App for getting authentication tokens via a desktop app. Select Web for getting authentication tokens via a Web app.\"       values=\"APP,WEB\"       default=\"APP\"/>    <input   name=\"Scope\"              description=\"A comma-separated list of permissions to request from the user. Please check the WooCommerce API for a list of available permissions.\"   />    <input   name=\"CallbackUrl\"        description=\"The URL the user will be redirected to after authorizing your application. This value must match the Redirect URL you have specified in the WooCommerce app settings. Only needed when the Authmode parameter is Web.\"/>    <input   name=\"Verifier\"           description=\"The verifier returned from WooCommerce after the user has authorized your app to have access to their data. This value will be returned as a parameter to the callback URL.\"/>    <input   name=\"State\"              description=\"Indicates any state which may be useful to your application upon receipt of the response. Your application receives the same value it sent, as this parameter makes a round-trip to the WooCommerce authorization server and back. Uses include redirecting the user to the correct resource in your site, nonces, and cross-site-request-forgery mitigations.\" />            <output name=\"OAuthAccessToken\"    description=\"The access token used for communication with WooCommerce.\"/>    <output  name=\"OAuthRefreshToken\"  desc=\"The OAuth refresh token. This is the same as the access token in the case of WooCommerce.\" />    <output name=\"ExpiresIn\"           description='The remaining lifetime on the access token. A -1 denotes that it will not expire.'/>    </mirorel:info>  <mirorel:set attr=\"operationName\"           value=\"GetOAuthAccessToken\" />    <mirorel:call op=\"suitecrmv8adoExecuteOperation\" out=\"toout\">    <mirorel:push item=\"toout\" />  </mirorel:call></mirorel:script>");
      c.Add("SYS_ACTIVATELICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_ACTIVATELICENSE\" description=\"\" other:ishidden=\"true\">    <input name=\"ProductKey\"   required =\"true\"     desc=\"The product key to be activated.\"/>    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>  </mirorel:info>  <mirorel:push op=\"coreInstallLicense\"/></mirorel:script>");
      c.Add("SYS_CLEARMETADATACACHE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_CLEARMETADATACACHE\" description=\"\" other:ishidden=\"true\">    <input name=\"CacheType\" desc=\"The cache type.\" values=\"All,Tables,Views,TableColumns,Procedures,ProcedureParameters\" />    <input name=\"Name\" desc=\"The table or procedure name.\"/>  </mirorel:info>  <mirorel:push op=\"coreClearMetadataCache\"/></mirorel:script>");
      c.Add("SYS_INSTALLTRIALLICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_INSTALLTRIALLICENSE\" description=\"\" other:ishidden=\"true\">    <input name=\"Name\"         required =\"true\"     desc=\"The user name.\"/>    <input name=\"Email\"        required =\"true\"     desc=\"The user email address.\"/>    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>  </mirorel:info>  <mirorel:push op=\"coreInstallLicense\"/></mirorel:script>");
      c.Add("SYS_EXTENSIONCOLUMNS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"sys_extensionColumns\" description=\"A list of extension columns\" other:isinternal=\"true\">    <attr name=\"NextPageToken\" xs:type=\"string\" columnsize=\"255\" description=\"The token of the next page data.\" other:extension=\"api_call\" />  </mirorel:info></mirorel:script>");
      catalogs.Add("SUITECRMV8", c);
    }
  }
  

  /// <summary>
  /// A one-way flag that starts false; RequestStop can only set it to true, and nothing here clears
  /// it again.
  /// </summary>
  internal class StopFlag
  {
    
    public void RequestStop()
    {
      stopRequested = true;
    }
    
    /// <summary>
    /// Marked volatile so that a write made on one thread through RequestStop is seen by reads on
    /// other threads without a lock.
    /// </summary>
    private volatile bool stopRequested = false;
    

    
    public StopFlag()
    {
    }
  }

  /// <summary>
  /// Turns text into int and bool values. Null becomes the type's default, and unreadable text is
  /// reported as ConnectorException with code 'mirorel:StrFormat'.
  /// </summary>
  internal class ValueParser
  {
    /// <summary>
    /// Null gives 0. Otherwise surrounding whitespace is trimmed before int.Parse, so ' 42 ' gives
    /// 42 and '-7' gives -7. Empty or blank text, decimals such as '4.2' and values past the int
    /// range such as '3000000000' all make Parse throw, and that is replaced by ConnectorException
    /// quoting the untrimmed input.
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
        try
        {
          result = int.Parse(value.Trim());
        }
        catch (System.Exception)
        {
          // Catching Exception covers both FormatException and OverflowException, so callers deal
          // with one error type whatever went wrong.
          throw new ConnectorException("mirorel:StrFormat", "Error parsing integer value [" + value + "]");
        }
      }
      return result;
    }
    
    /// <summary>
    /// Null gives false. Otherwise the trimmed text is compared after lower-casing: '1', 'yes' and
    /// 'true' give true, and '0', 'no' and 'false' give false, so ' TRUE ' is true. Anything else,
    /// including an empty string or '2', throws ConnectorException.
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
        // Trimming reassigns value, so the error message below quotes the trimmed text, whereas
        // ParseInt quotes its input untrimmed.
        value = value.Trim();
        if (value.Equals("1") || value.ToLower().Equals("yes") || value.ToLower().Equals("true"))
        {
          result = true;
        }
        else if (value.Equals("0") || value.ToLower().Equals("no") || value.ToLower().Equals("false"))
        {
          result = false;
        }
        else
        {
          throw new ConnectorException("mirorel:StrFormat", "Error parsing boolean value [" + value + "]");
        }
      }
      return result;
    }
    
  }
  
    
  /// <summary>
  /// Lets code written against DbProviderFactory create this connector's objects. Each Create
  /// method returns a new object on every call, and the factory sets nothing on it.
  /// </summary>
  internal class SuiteCrmProviderFactory : System.Data.Common.DbProviderFactory
  {
    /// <summary>
    /// Set during type initialization. With the constructor private, this is the only instance the
    /// type creates itself.
    /// </summary>
    public static SuiteCrmProviderFactory Instance;
    /// <summary>
    /// A public lock object, created before Instance and taken by the static constructor while it
    /// assigns Instance.
    /// </summary>
    public static object SyncRoot;
    
    
    private SuiteCrmProviderFactory()
    {
    }
    
    
    /// <summary>
    /// The runtime runs a static constructor once per type, so Instance is already set by the time
    /// any static member is read. The lock and null check run within that single pass.
    /// </summary>
    static SuiteCrmProviderFactory()
    {
      Instance = null;
      SyncRoot = new object();
      lock (SyncRoot)
      {
        if (Instance == null)
        {
          Instance = new SuiteCrmProviderFactory();
        }
      }
    }
    
    
    public override System.Data.Common.DbCommand CreateCommand()
    {
      return new SuiteCrmCommand();
    }
    
    public override System.Data.Common.DbCommandBuilder CreateCommandBuilder()
    {
      return new SuiteCrmCommandBuilder();
    }
    
    public override System.Data.Common.DbConnection CreateConnection()
    {
      return new SuiteCrmConnection();
    }
    
    public override System.Data.Common.DbDataAdapter CreateDataAdapter()
    {
      return new SuiteCrmDataAdapter();
    }
    
    
    /// <summary>
    /// Returns a new enumerator even though CanCreateDataSourceEnumerator reports false. Code that
    /// checks the property first will not call this, but a direct call still gets an object.
    /// </summary>
    public override System.Data.Common.DbDataSourceEnumerator CreateDataSourceEnumerator()
    {
      return new SuiteCrmDataSourceEnumerator();
    }
    
    public override System.Data.Common.DbParameter CreateParameter()
    {
      return new SuiteCrmParameter();
    }
    
    public override System.Data.Common.DbConnectionStringBuilder CreateConnectionStringBuilder()
    {
      return new SuiteCrmConnectionStringBuilder();
    }
    
    
    /// <summary>
    /// Always false, so callers that honour this property will not ask the factory for a data
    /// source enumerator.
    /// </summary>
    public override bool CanCreateDataSourceEnumerator
    {
      get
      {
        return false;
      }
    }
  }
}
