/*
 * Holds built-in script text for data sources, keyed first by upper-case data source name and then
 * by upper-case script name. A static constructor fills the shared registry once, with a single
 * entry for D365BusinessCentral. ForDataSource or GetDefault then hands out a new instance bound
 * to that data source's script map, and GetScript, HasScript and GetScriptNames read only from
 * that instance's map. The constructor is private, so callers must go through the factory methods,
 * and script names match regardless of case because stored keys are upper case and lookups are
 * upper-cased.
 */
using System;

namespace fbo220A {
	class MetadataScripts {
		/// <summary>
		/// Per-instance script map. It starts empty and is replaced in ForDataSource only when the
		/// data source key is found, so an instance made for an unknown key returns null from every
		/// lookup.
		/// </summary>
		private PzE<string, string> scripts = new PzE<string, string>();

		/// <summary>
		/// Registry shared by all instances. It is built once by the static constructor and
		/// afterwards only read, by ForDataSource.
		/// </summary>
		private static PzE<string, PzE<string, string>> allScripts;

		/// <summary>
		/// Private, so instances come only from ForDataSource or GetDefault.
		/// </summary>
		private MetadataScripts() {
		}

		/// <summary>
		/// Runs once, before the class is first used. The data source key goes through ToUpper
		/// here, the same call ForDataSource applies to its argument, so the registered key and the
		/// looked-up key take the same form.
		/// </summary>
		static MetadataScripts() {
			allScripts = new PzE<string, PzE<string, string>>();
			// Dynamics 365 BC
            PzE<string, string> scripts_aD365BusinessCentral = new PzE<string, string>();
            allScripts.l("D365BusinessCentral".ToUpper(), scripts_aD365BusinessCentral);
			
            // Names ending in .RSD are the system tables and names ending in .MIROREL are the
            // procedures. The op attributes in the script text must match operation names that the
            // engine knows.
            scripts_aD365BusinessCentral.l("SYS_CALL.RSD", @"<mirorel:script xmlns:mirorel=""http://www.melmetro.com/ns/rsbscript/2"">  <mirorel:info title=""sys_call"" description=""This is a system table which allows you call a stored procedure. Normally you do not use this table directly."">  <input name=* description=""The query we want to execute.""/>  <output name=* desc='The query result.'/>  </mirorel:info>  <mirorel:push op=""dynamics365navadoExecProcedure""/></mirorel:script>  ");
			// The connection test sets the prefix attribute on _input to odata before it calls the
			// test operation with _input as its input.
			scripts_aD365BusinessCentral.l("SYS_CONNECT.RSD", @"<mirorel:script xmlns:mirorel=""http://www.melmetro.com/ns/rsbscript/2"">  <mirorel:info title=""Sys_Connect"" description=""This is a system table that you can use to test a connection."">  </mirorel:info>    <mirorel:set attr=""_input.prefix"" value=""odata""/>  <mirorel:call op=""dynamics365navadoTestConnection""  in=""_input"">  </mirorel:call></mirorel:script>");
            // Chooses among four operations by request method: GET runs a search, MERGE an update,
            // POST an insert and DELETE a delete. The Table input is marked required, while the
            // other inputs vary by table.
            scripts_aD365BusinessCentral.l("SYS_DATA.RSD", @"<mirorel:script xmlns:mirorel=""http://www.melmetro.com/ns/rsbscript/2"">  <mirorel:info title=""sys_data"" description=""This is a system table that provides data from the specified OData service. Normally you do not use this table directly. It is used when you access data from Dynamics NAV."">    <input name=""*"" desc=""Input varies depending on the table."" />    <input name=""Table"" desc=""The name of the table."" required=""true"" />  </mirorel:info>  <mirorel:script method=""GET"">    <mirorel:call op=""dynamics365navadoExecuteSearch"" in=""_input"">      <mirorel:push/>    </mirorel:call>  </mirorel:script>  <mirorel:script method=""MERGE"">    <mirorel:call op=""dynamics365navadoExecuteUpdate"" input=""_input"">      <mirorel:push />    </mirorel:call>  </mirorel:script>  <mirorel:script method=""POST"">    <mirorel:call op=""dynamics365navadoExecuteInsert"" input=""_input"">     <mirorel:push />    </mirorel:call>  </mirorel:script>  <mirorel:script method=""DELETE"">    <mirorel:call op=""dynamics365navadoExecuteDelete"" input=""_input"">      <mirorel:push />    </mirorel:call>    </mirorel:script></mirorel:script>");
			// Index listing pushes a core operation rather than one named for this data source;
			// the attr entries describe the columns of each returned row.
			scripts_aD365BusinessCentral.l("SYS_INDEXES.RSD", @"<mirorel:script xmlns:mirorel=""http://www.melmetro.com/ns/rsbscript/2"">  <mirorel:info title=""Sys_Indexes"" description=""This is a system table that lists the indexes of the table."">    <attr name=""IndexName""                    desc=""The name of the index."" />    <attr name=""ColumnName""                   desc=""The name of the column."" />    <attr name=""CatalogName""                  desc=""The name of the catalog."" />    <attr name=""SchemaName""                   desc=""The name of the schema."" />    <attr name=""TableName""                    desc=""The name of the table."" />    <attr name=""IsUnique""   xs:type=""boolean"" desc=""Indicates whether the index value is unique.""/>    <attr name=""IsPrimary""  xs:type=""boolean"" desc=""Indicates whether the column is primary key.""  />    <attr name=""Type""                         desc=""The type of the column."" />    <attr name=""SortOrder""                    desc=""The order used in the collation of the index."" />        <input name=""TableName"" desc=""The name of the table to list indexes for."" />  </mirorel:info>  <mirorel:push op=""coreListIndexes"" /></mirorel:script>");
			scripts_aD365BusinessCentral.l("SYS_SPPARAMS.RSD", @"<mirorel:script xmlns:mirorel=""http://www.melmetro.com/ns/rsbscript/2"">  <mirorel:info title=""Sys_ProcedureParameters"" description=""This is a system table that provides a list of available parameters for a specified procedure."">  </mirorel:info>    <mirorel:call op=""dynamics365navadoListProcedureParams"">    <mirorel:push/>   </mirorel:call></mirorel:script>");
			scripts_aD365BusinessCentral.l("SYS_SPS.RSD", @"<mirorel:script xmlns:mirorel=""http://www.melmetro.com/ns/rsbscript/2"">  <mirorel:info title=""sys_sps"" description=""This lists the available procedures."">  <input name=""procedureName"" description=""The name of procedures""/>  <output name=* desc='The parameter of procedures.'/>  </mirorel:info>    <mirorel:push op=""dynamics365navadoListProcedures""/></mirorel:script>");
			scripts_aD365BusinessCentral.l("SYS_TABLECOLUMNS.RSD", @"<mirorel:script xmlns:mirorel=""http://www.melmetro.com/ns/rsbscript/2"">  <mirorel:info title=""sys_tablecolumns"" description=""This script lists the table columns."">      <attr name=""ColumnName"" desc=""The name of the column."" />    <attr name=""IsKey"" desc=""Whether or not the column is a key."" xs:type=""boolean"" />    <attr name=""SystemDataType"" desc=""The data type of the column."" />    <attr name=""IsReadOnly"" desc=""Whether or not the column is read-only."" xs:type=""boolean"" />    <attr name=""Description"" desc=""The description of the column."" />    <input name=""TableName"" desc=""The name of the table to describe."" />  </mirorel:info>  <mirorel:call op=""dynamics365navadoListColumns"" >    <mirorel:push />  </mirorel:call></mirorel:script>");
			// Two calls run in sequence, one listing tables and then one listing views, so the
			// result carries rows from both.
			scripts_aD365BusinessCentral.l("SYS_TABLES.RSD", @"<mirorel:script xmlns:mirorel=""http://www.melmetro.com/ns/rsbscript/2"">  <mirorel:info title=""sys_tables"" description=""This lists the available tables."">  <attr name=""Id"" />  <attr name=""SchemaName"" />  <attr name=""CatalogName"" />  <attr name=""TableType#"" />  <attr name=""TableName"" desc=""The name of the table."" />  </mirorel:info>    <mirorel:call op=""dynamics365navadoListTables"">    <mirorel:push/>  </mirorel:call>    <mirorel:call op=""dynamics365navadoListViews"">    <mirorel:push/>  </mirorel:call>   </mirorel:script>");
			scripts_aD365BusinessCentral.l("GETADMINCONSENTURL.MIROREL", @"<mirorel:script xmlns:mirorel=""http://www.melmetro.com/ns/rsbscript/2"">	<mirorel:info title=""GetAdminConsentURL"" 		description=""Gets the admin consent URL that must be opened separately by an admin of a given domain to grant access to your application. Only needed when using custom OAuth credentials."">  		<input name=""CallbackUrl"" description=""The URL the user will be redirected to after authorizing your application. This value must match the Reply URL in the Azure AD app settings.""/>        <input name=""State""              desc=""The same value for state that you sent when you requested the authorization code."" />    		<output name=""URL"" desc=""The authorization URL, entered into a Web browser to obtain the verifier token and authorize your app.""/>		</mirorel:info>		    <mirorel:push op=""dynamics365navadoGetAdminConsentURL"" />	</mirorel:script>");
			scripts_aD365BusinessCentral.l("GETOAUTHACCESSTOKEN.MIROREL", @"<mirorel:script xmlns:mirorel=""http://www.melmetro.com/ns/rsbscript/2"">	<mirorel:info title=""GetOAuthAccessToken"" description=""Gets the auth token used to authenticate to the service."">		<input name=""AuthMode""           description=""The type of authentication you are attempting. Use App for a Windows application, or Web for Web-based applications."" default=""APP"" />     <input name=""Verifier""           description=""A verifier returned by the service that must be input to return the access token. Needed only when using the Web auth mode. Obtained by navigating to the URL returned in GetOAuthAuthorizationUrl."" />     <input name=""CallbackUrl""        description=""The URL the user will be redirected to after authorizing your application."" />     <input name=""State""          	 desc=""This field indicates any state that may be useful to your application upon receipt of the response. Your application receives the same value it sent, as this parameter makes a round-trip to Dynamics authorization server and back. Uses include redirecting the user to the correct resource in your site, using nonces, and mitigating cross-site request forgery."" />    <input name=""Prompt""          	 description=""Defaults to 'select_account' which prompts the user to select account while authenticating. Set to 'None', for no prompt, 'login' to force user to enter their credentials or 'consent' to trigger the OAuth consent dialog after the user signs in, asking the user to grant permissions to the app."" />            <output name=""OAuthAccessToken""       description=""The OAuth access token.""/>    <output name=""*""                      description=""Other outputs that may be returned by the data source.""/>	</mirorel:info>			<mirorel:call op=""dynamics365navadoGetOAuthAccessToken"">		<mirorel:push/>	</mirorel:call>	</mirorel:script>");
			scripts_aD365BusinessCentral.l("GETOAUTHAUTHORIZATIONURL.MIROREL", @"<mirorel:script xmlns:mirorel=""http://www.melmetro.com/ns/rsbscript/2"">	<mirorel:info title=""GetOAuthAuthorizationUrl"" description=""Gets an authorization URL from the data source. The authorization URL can be used to generate a verifier required to obtain the OAuth token."">    <input name=""CallbackURL""        description=""The URL the user will be redirected to after authorizing your application."" />    <input name=""State""          	 desc=""This field indicates any state that may be useful to your application upon receipt of the response. Your application receives the same value it sent, as this parameter makes a round-trip to Dynamics authorization server and back. Uses include redirecting the user to the correct resource in your site, using nonces, and mitigating cross-site request forgery."" />    <input name=""Prompt""          	 description=""Defaults to 'select_account' which prompts the user to select account while authenticating. Set to 'None', for no prompt, 'login' to force user to enter their credentials or 'consent' to trigger the OAuth consent dialog after the user signs in, asking the user to grant permissions to the app."" />        <output name=""Url""    description=""The authorization url that will need to be opened for the user to authorize your app.""/>	</mirorel:info>		  	<mirorel:call op=""dynamics365navadoGetOAuthAuthorizationURL"" >		<mirorel:push />	</mirorel:call>	</mirorel:script>");
			// Refresh reuses the operation of GETOAUTHACCESSTOKEN.MIROREL, after first setting the
			// grant type on _input to REFRESH and authMode to WEB. OAuthRefreshToken is its one
			// required input.
			scripts_aD365BusinessCentral.l("REFRESHOAUTHACCESSTOKEN.MIROREL", @"<mirorel:script xmlns:mirorel=""http://www.melmetro.com/ns/rsbscript/2"">  <mirorel:info title=""RefreshOAuthAccessToken"" description=""Obtains an updated OAuthAccessToken if passed a token to refresh."">    <input name=""OAuthRefreshToken""  desc=""The refresh token returned from the original authorization code exchange."" required=true />    <output name=""OAuthAccessToken""          desc='The new OAuthAccessToken returned from the service.'/>    <output name=""OAuthRefreshToken"" desc='A token that may be used to obtain a new access token.'/>    <output name=""ExpiresIn""         desc='The remaining lifetime on the access token.'/>  </mirorel:info>  <mirorel:set attr=""_input.GrantType"" value=""REFRESH"" />  <mirorel:set attr=""authMode"" value=""WEB""/>  <mirorel:call op=""dynamics365navadoGetOAuthAccessToken"">    <mirorel:push />  </mirorel:call>	</mirorel:script>");
			// Marked hidden. It takes a product key and a file location and pushes the same core
			// operation as the trial-license script below, which differs only in its inputs.
			scripts_aD365BusinessCentral.l("SYS_ACTIVATELICENSE.MIROREL", @"<mirorel:script xmlns:mirorel=""http://www.melmetro.com/ns/rsbscript/2"">  <mirorel:info title=""SYS_ACTIVATELICENSE"" description="""" other:ishidden=""true"">    <input name=""ProductKey""   required =""true""     desc=""The product key to be activated.""/>    <input name=""FileLocation"" required =""true""     desc=""The location to store the license file.""/>  </mirorel:info>  <mirorel:push op=""coreInstallLicense""/></mirorel:script>");
			// The CacheType input lists its allowed values, from All through ProcedureParameters;
			// Name takes a table or procedure name.
			scripts_aD365BusinessCentral.l("SYS_CLEARMETADATACACHE.MIROREL", @"<mirorel:script xmlns:mirorel=""http://www.melmetro.com/ns/rsbscript/2"">  <mirorel:info title=""SYS_CLEARMETADATACACHE"" description="""" other:ishidden=""true"">    <input name=""CacheType"" desc=""The cache type."" values=""All,Tables,Views,TableColumns,Procedures,ProcedureParameters"" />    <input name=""Name"" desc=""The table or procedure name.""/>  </mirorel:info>  <mirorel:push op=""coreClearMetadataCache""/></mirorel:script>");
			scripts_aD365BusinessCentral.l("SYS_INSTALLTRIALLICENSE.MIROREL", @"<mirorel:script xmlns:mirorel=""http://www.melmetro.com/ns/rsbscript/2"">  <mirorel:info title=""SYS_INSTALLTRIALLICENSE"" description="""" other:ishidden=""true"">    <input name=""Name""         required =""true""     desc=""The user name.""/>    <input name=""Email""        required =""true""     desc=""The user email address.""/>    <input name=""FileLocation"" required =""true""     desc=""The location to store the license file.""/>  </mirorel:info>  <mirorel:push op=""coreInstallLicense""/></mirorel:script>");
			// Declares a single internal extension column, NextPageToken, and runs no operation.
			scripts_aD365BusinessCentral.l("SYS_EXTENSIONCOLUMNS.RSD", @"<mirorel:script xmlns:mirorel=""http://www.melmetro.com/ns/rsbscript/2"">  <mirorel:info title=""sys_extensionColumns"" description=""A list of extension columns"" other:isinternal=""true"">    <attr name=""NextPageToken"" xs:type=""string"" columnsize=""255"" description=""The token of the next page data."" other:extension=""api_call"" />  </mirorel:info></mirorel:script>");
		}

        /// <summary>
        /// Returns null for a null or empty name without touching the map. Otherwise the name is
        /// upper-cased with the invariant culture, so sys_tables.rsd and Sys_Tables.Rsd both find
        /// the SYS_TABLES.RSD entry. A name with no entry also yields null.
        /// </summary>
        public string GetScript(string sName) {
			string result = null;
			
			if (string.IsNullOrEmpty(sName)) {
				return result;
			}
			string uName = sName.ToUpperInvariant();

			// The containment check comes first, so a missing name leaves result at null.
			if (scripts.ContainsKey(uName)) {
				result = scripts.W(uName);
			}
			
			return result;
		}

		/// <summary>
		/// True exactly when GetScript finds text, so a null or empty name gives false rather than
		/// an exception.
		/// </summary>
		public bool HasScript(string sName) {
			bool flag = (GetScript(sName) != null);
			return flag;
		}

		/// <summary>
		/// The array is sized before the walk and filled as the walker advances. Names come back in
		/// their stored upper-case form, such as SYS_CALL.RSD, in the order the walker yields them.
		/// </summary>
		public string[] GetScriptNames() {
			KeyWalker enumer = scripts.t();
			string[] result = new string[scripts.l()];
            int i = 0;
            while (enumer.qB()) {
				result[i++] = ((string) enumer.qA());
			}

			return result;
		}

		/// <summary>
		/// Returns the Metadata Cache for the Data Source.
		/// </summary>
		/// <returns>Collection of MetaData.</returns>
		public static MetadataScripts GetDefault() {
			// Same as calling ForDataSource with D365BusinessCentral, the only data source the
			// static constructor registers.
			MetadataScripts scripts = ForDataSource("D365BusinessCentral");
			return scripts;
		}

		/// <summary>
		/// Returns the Metadata Cache for the specified Data Source.
		/// </summary>
		/// <param name="sKey">Data Source Name</param>
		/// <returns>Collection of MetaData.</returns>
		public static MetadataScripts ForDataSource(string sKey) {
			// A null sKey throws here, since ToUpper is called on it directly. The key is
			// upper-cased with the current culture, as the registry's key was, so
			// d365businesscentral resolves to the same entry.
			string uKey = sKey.ToUpper();
			// Each call returns a new instance. An unknown key still returns one, holding the
			// empty map from the field initializer.
			MetadataScripts result = new MetadataScripts();
			if (allScripts.ContainsKey(uKey)) {
				result.scripts = allScripts.W(uKey);
			}
			
			return result;
		}

	}
}
