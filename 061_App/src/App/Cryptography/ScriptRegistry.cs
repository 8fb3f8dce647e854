/*
 * Holds a fixed, process-wide catalogue of script texts grouped by schema and hands out per-schema
 * registries for lookup. The static constructor runs once and files every script's XML under an
 * upper-cased file name. ForTable or GetDefault then return a new registry bound to one schema's
 * table. FindScript, HasScript and GetScriptNames read only that table. The constructor is
 * private, so those two factories are the only way to get an instance, and no member changes a
 * schema after the static constructor ends.
 */
using System;

namespace App.Cryptography {
    /// <summary>
    /// Instances hold no state beyond the script table chosen by ForTable, so two registries for
    /// the same schema give the same answer to every lookup.
    /// </summary>
    internal class ScriptRegistry {

        /// <summary>
        /// The outer key is an upper-cased schema name and the inner key an upper-cased script file
        /// name such as SYS_TABLES.RSD; the inner value is the script XML. It is filled only in the
        /// static constructor.
        /// </summary>
        private static NamedDictionary<String, NamedDictionary<String, String>> schemas = new NamedDictionary<String, NamedDictionary<String, String>>();

        /// <summary>
        /// Starts as an empty table of its own, so a registry for an unknown schema name still
        /// answers lookups but never finds anything. ForTable replaces it when the schema exists.
        /// </summary>
        private NamedDictionary<String, String> scripts = new NamedDictionary<String, String>();

        private ScriptRegistry() { }

        /// <summary>
        /// Runs once, before the class is first used, so every schema is complete before any
        /// factory method reads it.
        /// </summary>
        static ScriptRegistry() {

			NamedDictionary<String, String> schema;

            //SCHEMA AzureTables
            schema = new NamedDictionary<String, String>();
            // The key becomes AZURETABLES, the same string GetDefault looks up. The schema table
            // is registered here while still empty and is filled through the local variable below.
            schemas.R(("AzureTables").ToUpper(), schema);

        // The .RSD entries describe tables through attr and input elements, and the .MIROREL
        // entries describe operations through input and output elements. Every key is upper-cased,
        // and lookups upper-case their argument too, so the caller's casing does not matter.
        schema.R(("SYS_CONNECT.RSD").ToUpper(), "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_Connect\" description=\"This is a system table that allows you to test a connection.\">  </mirorel:info>  <mirorel:call op=\"azureadoTestConnection\"/></mirorel:script>");

           // One script serves four request methods: GET, POST, MERGE and DELETE each map to their
           // own operation call, and each call pushes its output item.
           schema.R(("SYS_DATA.RSD").ToUpper(), "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_Data\" description=\"This is a system table which provides data from the specified table. Normally you do not use this table directly. It is used when you access data from custom lists.\">    <input name=\"*\" desc=\"Input varies depending on the table.\" />    <input name=\"Table\" desc=\"The name of the table.\" required=\"true\" />  </mirorel:info>      \t<mirorel:script method=\"GET\">\t\t<mirorel:call op=\"azureadoSelect\" output=\"out\">\t\t\t<mirorel:push item=\"out\"/>\t\t</mirorel:call>\t</mirorel:script>  <mirorel:script method=\"POST\">\t\t<mirorel:call op=\"azureadoInsert\" output=\"out\">\t\t\t<mirorel:push item=\"out\"/>      <mirorel:push />    </mirorel:call>  </mirorel:script>  <mirorel:script method=\"MERGE\">\t\t<mirorel:call op=\"azureadoUpdate\" output=\"out\">\t\t\t<mirorel:push item=\"out\"/>      <mirorel:push />    </mirorel:call>  </mirorel:script>  <mirorel:script method=\"DELETE\">  \t\t<mirorel:call op=\"azureadoDelete\" output=\"out\">\t\t\t<mirorel:push item=\"out\"/>      <mirorel:push />    </mirorel:call>  </mirorel:script></mirorel:script>");

           schema.R(("SYS_INDEXES.RSD").ToUpper(), "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_Indexes\" description=\"This is a system table that lists the indexes of the table.\">    <attr name=\"IndexName\"                    desc=\"The name of the index.\" />    <attr name=\"ColumnName\"                   desc=\"The name of the column.\" />    <attr name=\"CatalogName\"                  desc=\"The name of the catalog.\" />    <attr name=\"SchemaName\"                   desc=\"The name of the schema.\" />    <attr name=\"TableName\"                    desc=\"The name of the table.\" />    <attr name=\"IsUnique\"   xs:type=\"boolean\" desc=\"Indicates whether the index value is unique.\"/>    <attr name=\"IsPrimary\"  xs:type=\"boolean\" desc=\"Indicates whether the column is primary key.\"  />    <attr name=\"Type\"                         desc=\"The type of the column.\" />    <attr name=\"SortOrder\"                    desc=\"The order used in the collation of the index.\" />        <input name=\"TableName\" desc=\"The name of the table to list indexes for.\" />  </mirorel:info>  <mirorel:push op=\"coreListIndexes\" /></mirorel:script>");

           schema.R(("SYS_TABLECOLUMNS.RSD").ToUpper(), "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_TableColumns\" description=\"This is a system table which lists the metadata of the table columns.\">    <attr name=\"ColumnName\" desc=\"The name of the column.\" />    <attr name=\"IsKey\" desc=\"Whether or not the column is a key.\" xs:type=\"boolean\" />    <attr name=\"SystemDataType\" desc=\"The datatype of the column.\" />    <attr name=\"IsReadOnly\" desc=\"Whether or not the column is read-only.\" xs:type=\"boolean\" />    <input name=\"TableName\" desc=\"The name of the table to describe.\" />  </mirorel:info>    <mirorel:call op=\"azureadoListColumns\" output=\"column\" >    <mirorel:push item=column />  </mirorel:call></mirorel:script>");

           // If the connection supplies a Tables value, its comma-separated names are pushed as
           // rows and the listing operation is never called. For example, a value of A,B yields
           // two rows with TableName A and B.
           schema.R(("SYS_TABLES.RSD").ToUpper(), "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"Sys_Tables\" description=\"This is a system table which provides a list of tables.\">    <attr name=\"TableName\" desc=\"The name of the table.\" />    <attr name=\"TableType#\" desc=\"The type of table.\" />  </mirorel:info>    <mirorel:check attr=\"_connection.Tables\">    <mirorel:enum list=\"[_connection.Tables]\" sep=\",\">      <mirorel:set attr=\"table.TableName\" value=\"[_value]\" />      <mirorel:push item=\"table\" />    </mirorel:enum>    <mirorel:else>      <mirorel:call op=\"azureadoListTables\"  input=\"_input\" output=\"table\" >        <mirorel:push item=\"table\" />      </mirorel:call>    </mirorel:else>  </mirorel:check></mirorel:script>");

           // The property name, type and value inputs are arrays matched by position. The script
           // sets the operation name before the shared execute call, the same pattern that
           // CreateTable and DropTable follow.
           schema.R(("CREATEENTITYWITHTYPES.MIROREL").ToUpper(), "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"CreateEntityWithTypes\" description=\"Creates a new record with the given data types.  If a column is not found on an existing entity, you will need to use this procedure  to set the type of the property to something other than string.\">    <input name=\"TableName\"             desc=\"The name of the table.\" required='true' />    <input name=\"PartitionKey\"          desc=\"The partition key for the new entity.\" />    <input name=\"RowKey\"                desc=\"The row key for the new entity.\" />    <input name=\"PropertyName#\"         desc=\"The name for the property.\" other:isarray=\"true\" />    <input name=\"PropertyType#\"         desc=\"The data type for the property.\" values=\"string,integer,datetime,boolean,double,long,binary\"  other:isarray=\"true\" />    <input name=\"PropertyValue#\"        desc=\"The value for the property.\"  other:isarray=\"true\" />    <output name=\"Success\" desc=\"Returns true if the entity was created and False otherwise\" />  </mirorel:info>    <mirorel:set attr=\"operation\" value=\"azureCreateEntity\" />  <mirorel:call op=\"azureadoExecuteOperation\" >    <mirorel:push />  </mirorel:call></mirorel:script>");

           // Sets the four per-method operation names on the input before the schema generator
           // runs, so the generated file maps GET, MERGE, POST and DELETE to the same operations
           // Sys_Data uses.
           schema.R(("CREATESCHEMA.MIROREL").ToUpper(), "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">   <mirorel:info title=\"CreateSchema\" desc=\"Creates a schema file for the specified table or view.\">     <input   name=\"TableName\"    desc=\"The name of the table or view.\"                                                                                                                  required=\"True\"   />     <input   name=\"FileName\"     desc=\"The full file path and name of the schema to generate. Ex : 'C:\\\\Users\\\\User\\\\Desktop\\\\Azure\\\\NorthwindProducts.rsd'\"                                              />     <input   name=\"FileStream\"   desc=\"An instance of an output stream where file data is written to. Only used if FileName is not set.\"                          streamoutput=\"true\"                     />     <output  name=\"Result\"       desc=\"Returns Success or Failure.\"                                                                                                                                       />     <output  name=\"FileData\"     desc=\"The generated schema encoded in Base64. Only returned if FileName is not set.\"                                                                                     />   </mirorel:info>   <mirorel:set attr=\"_input.getop\" value=\"azureadoSelect\" />   <mirorel:set attr=\"_input.mergeop\" value=\"azureadoUpdate\" />   <mirorel:set attr=\"_input.postop\" value=\"azureadoInsert\" />   <mirorel:set attr=\"_input.deleteop\" value=\"azureadoDelete\" />   <mirorel:call op=\"coreCreateSchema\">     <mirorel:push />   </mirorel:call> </mirorel:script>");

           schema.R(("CREATETABLE.MIROREL").ToUpper(), "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"CreateTable\" description=\"Creates a new table in the Azure system.\">    <input name=\"TableName\" desc=\"The name of the table.\" required='true' />        <output name=\"Success\" desc=\"Returns true if the table was created and False otherwise\" />  </mirorel:info>    <mirorel:set attr=\"operation\" value=\"azureCreateTable\" />  <mirorel:call op=\"azureadoExecuteOperation\" >    <mirorel:push />  </mirorel:call></mirorel:script>");

           schema.R(("DROPTABLE.MIROREL").ToUpper(), "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"DropTable\" description=\"Drops an existing table in the Azure system.\">    <input name=\"TableName\" desc=\"The name of the table.\" required='true' />        <output name=\"Success\" desc=\"Returns true if the table was deleted and False otherwise\" />  </mirorel:info>    <mirorel:set attr=\"operation\" value=\"azureDropTable\" />  <mirorel:call op=\"azureadoExecuteOperation\" >    <mirorel:push />  </mirorel:call></mirorel:script>");

           schema.R(("SYS_ACTIVATELICENSE.MIROREL").ToUpper(), "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_ACTIVATELICENSE\" description=\"\" other:ishidden=\"true\">    <input name=\"ProductKey\"   required =\"true\"     desc=\"The product key to be activated.\"/>    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>  </mirorel:info>  <mirorel:push op=\"coreInstallLicense\"/></mirorel:script>");

           schema.R(("SYS_CLEARMETADATACACHE.MIROREL").ToUpper(), "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_CLEARMETADATACACHE\" description=\"\" other:ishidden=\"true\">    <input name=\"CacheType\" desc=\"The cache type.\" values=\"All,Tables,Views,TableColumns,Procedures,ProcedureParameters\" />    <input name=\"Name\" desc=\"The table or procedure name.\"/>  </mirorel:info>  <mirorel:push op=\"coreClearMetadataCache\"/></mirorel:script>");

           schema.R(("SYS_INSTALLTRIALLICENSE.MIROREL").ToUpper(), "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_INSTALLTRIALLICENSE\" description=\"\" other:ishidden=\"true\">    <input name=\"Name\"         required =\"true\"     desc=\"The user name.\"/>    <input name=\"Email\"        required =\"true\"     desc=\"The user email address.\"/>    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>  </mirorel:info>  <mirorel:push op=\"coreInstallLicense\"/></mirorel:script>");

           schema.R(("SYS_EXTENSIONCOLUMNS.RSD").ToUpper(), "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"sys_extensionColumns\" description=\"A list of extension columns\" other:isinternal=\"true\">    <attr name=\"NextPageToken\" xs:type=\"string\" columnsize=\"255\" description=\"The token of the next page data.\" other:extension=\"api_call\" />  </mirorel:info></mirorel:script>");
        }

        /// <summary>
        /// Returns the script text for a file name in any case. It returns null when the name is
        /// null, empty or absent, so callers test for null rather than catch an exception.
        /// </summary>
        public String FindScript(String name) {
			string upperName;
			String script = null;
			
		  if (String.IsNullOrEmpty(name)) {
			  return script;
			}	
			
			// Matches how the keys were stored: sys_tables.rsd becomes SYS_TABLES.RSD and finds
			// the Sys_Tables script.
			upperName = name.ToUpperInvariant();
			// The key is checked first, so a missing name leaves script null instead of reaching
			// y.
			if (this.scripts.ContainsKey(upperName)) {
                script = this.scripts.y(upperName);
            }
            return script;
        }

	    /// <summary>
	    /// True only when FindScript finds text, so null, empty and unknown names all give false.
	    /// </summary>
	    public bool HasScript(String name) {
            return FindScript(name) != null;
	    }

        /// <summary>
        /// Lists the upper-cased keys of this registry's table, for example SYS_CONNECT.RSD, in the
        /// order the enumerator yields them.
        /// </summary>
        public String[] GetScriptNames() {
            KeyEnumerator iter = this.scripts.A();
            // The array length comes from n() before the walk starts, and index moves up by one
            // for each key yielded.
            String[] arr = new String[this.scripts.n()];
            int index = 0;
            while (iter.Pe()) {
                arr[index++] = ((String)iter.PB());
            }
            return arr;
        }
		
		/// <summary>
		/// Shortcut for the only schema the static constructor builds.
		/// </summary>
		public static ScriptRegistry GetDefault() {
            return ForTable("AzureTables");
        }
		
        /// <summary>
        /// Always returns a new registry. The schema name is matched without regard to case,
        /// because both sides are upper-cased.
        /// </summary>
        public static ScriptRegistry ForTable(String schemaName) {
			
			string upperName;
			ScriptRegistry registry;

            // A null schemaName throws NullReferenceException here, before any registry is
            // created.
            upperName = schemaName.ToUpper();

            registry = new ScriptRegistry();
            // Without a match the registry keeps its empty table, so every lookup on it returns
            // null and no error is raised.
            if (schemas.ContainsKey(upperName)) {
                registry.scripts = schemas.y(upperName);
            }

			return registry;
        }
    }
}
