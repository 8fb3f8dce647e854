/*
 * Prepares connection and OAuth settings for a Business Central data source, and rewrites SELECT
 * queries so that line-item tables get criteria tied to their parent entity before they run. BMx
 * builds the OAuth scope from the OrganizationUrl, Edition, grant type and auth scheme connection
 * properties. BMj validates the organization URL and rewrites it into an API endpoint, picks the
 * OData version, and fills request settings such as the auth scheme, company and retry headers.
 * CriteriaDataAccess intercepts ExecuteQuery, collects every query statement and records the
 * equality and IN conditions each one already has. It then uses CriteriaInjector to AND one
 * generated condition per remaining generator into the matching statement;
 * LineTableCriteriaDataAccess supplies those generators for each line table.
 */
using System;
using EvdeFen.Sql;

namespace fbo220A
{
	/// <summary>
	/// Supplies OAuth settings: SA(state) takes the base settings and lets b add the endpoint
	/// version, the callback flag and the scope. Sf exposes the resource URL that b computes, so Sf
	/// returns an empty string until b has run on this instance.
	/// </summary>
	internal class BMx : lzk
	{
		/// <summary>
		/// Set only by b, from the OrganizationUrl passed through OS.bg; every scope string is
		/// built from it.
		/// </summary>
		private string resourceUrl = "";
		public BMx() { }
		/// <summary>
		/// The url type decides the scope in b: "AdminAuthURL" forces the /.default scope, while
		/// the default "AuthURL" falls through to the edition-based scopes.
		/// </summary>
		public BMx(string urlType) { authUrlType = urlType; }
		public override string SA()
		{
			string retval = "4mISA3/Prvr5Kb3y8Bk7ZRZAGgKl9IAEhud2iDiJfIgJDwgfKQnfL0JEEkg6fxh0";
			return retval;
		}
		public override string SB()
		{
			string retval = "kfXXExpEkvfwb6QpkNqU2LxM3Br2XYelXKWV7kzrJhQhYmKq7giF5RoLeFNj8qQy";
			return retval;
		}
		public override string Sf()
		{
			string retval = resourceUrl;
			return retval;
		}
		private string authUrlType = "AuthURL"; 
		/// <summary>
		/// Initializes the OAuth settings with the scope needed for the configured organization and edition.
		/// </summary>
		/// <param name="state"> Manages the state of the request.</param>
		/// <returns> The OAuth settings with the scope applied.</returns>
		public override fbo220A.lhR SA(fbo220A.lkl state)
		{
			// The base settings are built first, so b only adds or overrides keys on them.
			fbo220A.lhR settings = base.SA(state);
			settings = b(state, settings, authUrlType);
			fbo220A.lhR returnval = settings;
			return returnval;
		}
		public fbo220A.lhR b(fbo220A.lkl state, fbo220A.lhR settings, string urlType)
		{
			// The state must hold an IDataConnection under "connection"; otherwise the cast throws
			// InvalidCastException.
			EvdeFen.Sql.IDataConnection conn = (EvdeFen.Sql.IDataConnection)state.uS("connection");
			string orgURl = conn.GetConnectionProperty("OrganizationUrl");
			// Stored in a static field, so every BMx instance sees the edition from the most
			// recent call to b.
			edition = conn.GetConnectionProperty("Edition");
			// Both properties are checked before any setting is written, so a missing value raises
			// MR and leaves settings untouched.
			if (fbo220A.OS.EY(orgURl))
			{
				throw new fbo220A.MR("", "OrganizationUrl connection property cannot be empty.");
			}
			if (fbo220A.OS.EY(edition))
			{
				throw new fbo220A.MR("", "Edition connection property cannot be empty.");
			}
			resourceUrl = fbo220A.OS.bg(orgURl, true);
			string GrantType = conn.GetConnectionProperty("oauthgranttype");
			settings.Lu("oauthendpointversion", "2.0");
			settings.Lu("useEvdeFenCallback", "true");
			// Client grant types (matching CLIENT) and the azureServicePrincipal scheme take
			// precedence over both the url type and the edition. With resource URL R, the scope
			// becomes "R/.default", without offline_access.
			if ((!fbo220A.OS.EY(GrantType) && fbo220A.OS.bJ(GrantType, "CLIENT")) || fbo220A.OS.bJ(conn.GetConnectionProperty("authscheme"), "azureServicePrincipal"))
			{
				settings.Lu("scope", resourceUrl + "/.default");
			}
			else
			{
				if (!fbo220A.OS.EY(urlType) && fbo220A.OS.bJ(urlType, "AdminAuthURL"))
				{
					settings.Lu("scope", resourceUrl + "/.default");
				}
				else
				{
					// Editions for which OS.bT matches BBx.Q against the lowercased edition, and
					// the HumanResources edition, get the single user_impersonation scope. Every
					// other edition gets three FullAccess scopes; for R that is "offline_access
					// R/Odata.FullAccess R/CustomService.FullAccess R/AX.FullAccess".
					if (fbo220A.OS.bT(fbo220A.BBx.Q, edition.ToLower()) || fbo220A.OS.bJ(edition, "HumanResources"))
					{
						settings.Lu("scope", "offline_access " + resourceUrl + "/user_impersonation");
					}
					else
					{
						settings.Lu("scope", "offline_access " + resourceUrl + "/Odata.FullAccess " + resourceUrl + "/CustomService.FullAccess " + resourceUrl + "/AX.FullAccess");
					}
				}
			}
			fbo220A.lhR returnVal = settings;
			return returnVal;
		}	
		private static string edition = null;
	}
	/// <summary>
	/// Builds request settings: wO validates the organization URL, lets h turn a browser-style URL
	/// into an API endpoint (possibly switching the OData version) and detects custom APIs. It then
	/// writes the auth, company, URL, user agent and retry settings. Sm reflects any version change
	/// h made, so it is read after h.
	/// </summary>
	internal class BMj : fbo220A.Bln
	{
		public override string SV()
		{
			string retval = "OrM+XXDiSgLTY2tEz3bkC3WtZJWy9anSm4NQzmVNqCS5UYGbiDpsr2dK+bcoJ0Rm";
			return retval;
		}
		public override string SX()
		{
			string retval = "5OCPUGLz4RRW3t8fXosPcdJS5tqOlzjbVbAdn8kpW8aqMRfVsG9X5tunq0uPofjU";
			return retval;
		} 	
		protected internal BMj()
		{ 
			// Sales invoice line inserts are addressed under their parent invoice; g and U look up
			// this map.
			entityPaths.K("salesinvoicelines_insert", "salesInvoices({DocumentId})/");
		}  
		/// <summary>
		/// h only ever sets this to "3.0", and only for api host URLs that contain /ODataV3.
		/// </summary>
		private string odataVersion = "4.0";
		private bool isCustomApi = false;
		private fbo220A.NamedValueMap entityPaths = new fbo220A.NamedValueMap();
		/// <summary>
		/// Called after the partner is initialized.
		/// This method helps modify connection properties prior to executing statements.
		/// </summary>
		/// <param name="state"> Manages the state of the request.</param>
		/// <param name="settings"> The connection settings modified by the method.</param>
		public override void wO(fbo220A.lkl state, fbo220A.lhR settings)
		{ 
			EvdeFen.Sql.IDataConnection conn = (EvdeFen.Sql.IDataConnection)state.uS("connection");
			fbo220A.PropertyChecks.F(conn, "OrganizationUrl");
			string orgURl = conn.GetConnectionProperty("OrganizationUrl");
            // Validation runs on the raw URL before h rewrites it, so a bare host URL is rejected
            // rather than rewritten.
            ValidateOrganizationUrl(orgURl);
			orgURl = h(orgURl, null, conn);
			// Computed on the rewritten URL. A path containing /api/ but neither /api/v2.0 nor
			// /api/v1.0 counts as custom, e.g. .../v2.0/prod/api/myPublisher/myGroup/v1.0. The
			// standard endpoints produced by h end in /api/v2.0 or /ODataV4/ and do not count.
			isCustomApi = fbo220A.OS.bc(orgURl, "/api/", false) && !fbo220A.OS.bc(orgURl, "/api/v2.0", false) && !fbo220A.OS.bc(orgURl, "/api/v1.0", false);
			string company = conn.GetConnectionProperty("Company");
			// A custom API gets the company as a URL parameter, except for statements whose table
			// name a accepts.
			if (isCustomApi && !fbo220A.OS.EY(company))
			{
				EvdeFen.Sql.SqlParser sqlParser = (EvdeFen.Sql.SqlParser)state.uS("query");
				if (sqlParser != null && sqlParser.GetStatement() != null && !a(sqlParser.GetStatement().GetTableName()))
				{
					// Single quotes in the company are doubled first; the result then goes through
					// OS.EE, and any '+' it contains becomes %20.
					settings.Lu("customurlparams", "company=" + fbo220A.OS.bL(fbo220A.OS.EE(fbo220A.OS.bL(company, "'", "''")), "+", "%20"));
				}
			}  
			// Basic auth, with the access key as the password, is chosen only when the scheme is
			// accesskey and AccessKey is non-empty. An accesskey scheme with an empty key falls to
			// the OAuth branch.
			if (!fbo220A.OS.EY(conn.GetConnectionProperty("AccessKey")) && fbo220A.OS.bJ(conn.GetConnectionProperty("authscheme"),"accesskey"))
			{
				settings.Lu("authscheme", "BASIC");
				settings.Lu("password", conn.GetConnectionProperty("AccessKey"));
			}
			else
			{  
				settings.Lu("authscheme", "NONE"); 
				// With InitiateOAuth=OFF no token is obtained here, so OAuthAccessToken must
				// already be supplied.
				if (fbo220A.OS.EY(conn.GetConnectionProperty("oauthaccesstoken")) && fbo220A.OS.bJ(conn.GetConnectionProperty("initiateoauth"),"OFF"))
				{
					throw new fbo220A.MR("500", "OAuthAccessToken is required for InitiateOAuth=OFF.");
				} 
				fbo220A.OAuthRequestSettings.l(conn, settings, SV(), SX()); 
			} 
			settings.Lu("company", company);
			// This check runs after the auth settings are written, so it rejects the accesskey
			// scheme on the api host whichever branch ran above.
			if (fbo220A.OS.bc(orgURl, "api.businesscentral.dynamics.com", true) && fbo220A.OS.bJ(conn.GetConnectionProperty("authscheme"), "accesskey"))
			{
				throw new fbo220A.MR("500", "Online SaaS version of Business Central does not support Basic Authentication.");
			}
			// Sm returns the version that h may have changed earlier in this method.
			settings.Lu("odataversion", Sm(state));
			settings.Lu("url", orgURl);  
			settings.Lu("useragent", "EvdeFen Data Provider Engine - www.provider-engine.example"); 
			// Retry-After values are read as a number of seconds.
			settings.Lu("retryHeaderTimeToWaitName", "Retry-After");
			settings.Lu("retryHeaderTimeUnit", "second");
		}
		public override string Sm(fbo220A.lkl state)
		{
			string retval = odataVersion;
			return retval;
		}
		/// <summary>
		/// Returns the URL unchanged unless it is either an api host URL, where only the OData
		/// version may change, or a businesscentral.dynamics.com browser URL. A browser URL is
		/// rebuilt from its path segments according to EndpointType, which defaults to
		/// CSProduction; an unrecognized EndpointType throws MR.
		/// </summary>
		public string h(string orgURl, string TokenDir, EvdeFen.Sql.IDataConnection conn)
		{
			// This prefix test is case-sensitive, unlike the lowercased scheme checks in
			// ValidateOrganizationUrl.
			if (orgURl.StartsWith("https://api.businesscentral.dynamics.com"))
			{
				if (orgURl.Contains("/ODataV3"))
				{ 
					odataVersion = "3.0";
				}
			}
			else if (orgURl.IndexOf("://businesscentral.dynamics.com/") > -1)
			{
				string endpoint = conn.GetConnectionProperty("EndpointType"); 
				if (fbo220A.OS.EY(endpoint))
				{
					endpoint = "CSProduction";
				}  
				if (orgURl.ToLower().StartsWith("http://"))
				{
					orgURl = fbo220A.lcO.M(orgURl, 7);
				}
				else
				{
					orgURl = fbo220A.lcO.M(orgURl, 8);
				}  
				// The first segment is taken as the host, so ar[1] and ar[2] become the
				// environment and company names, e.g. env1 and comp1 for .../env1/comp1. With
				// fewer segments they stay null.
				string[] ar = fbo220A.lcO.P(orgURl, "/");  
				string envName = null;
				string comName = null; 
				if (ar.Length >= 2)
				{
					envName = ar[1];
				}  
				if (ar.Length >= 3)
				{
					comName = ar[2];
				}  
				if (fbo220A.OS.bJ(endpoint, "CSProduction"))
				{
					// Without a company segment, CSProduction uses a fixed URL. The sandbox path
					// is chosen only when UseSandbox parses as true, and an exception while
					// parsing leaves it false.
					if (comName == null)
					{
						bool useBetaAPI = false;
						try
						{
							useBetaAPI = fbo220A.OS.bv(conn.GetConnectionProperty("UseSandbox"),false);
						}
						catch (Exception ex)
						{
							// ignore when we can not parse this property
						}
						if (useBetaAPI)
						{
							orgURl = "https://api.businesscentral.dynamics.com/v2.0/sandbox/api/v2.0";
						}
						else
						{
							orgURl = "https://api.businesscentral.dynamics.com/v1.0/api/v2.0";
						}
                        
					}
					else
					{
						// CSProduction puts the third segment where the path version expects a
						// name, e.g. comp1 gives .../v2.0/comp1/api/v2.0.
						orgURl = fbo220A.OS.uy("https://api.businesscentral.dynamics.com/v2.0/{0}/api/v2.0", comName);
					}
				}
				else if (fbo220A.OS.bJ(endpoint, "CSTesting"))
				{
					// CSTesting includes the environment name in the path, and with a company
					// segment both names: env1 and comp1 give .../v2.0/env1/comp1/api/v2.0.
					if (comName == null)
					{
						bool useBetaAPI = false;
						try
						{
							useBetaAPI = fbo220A.OS.bv(conn.GetConnectionProperty("UseSandbox"), false);
						}
						catch (Exception ex)
						{
							// ignore when we can not parse this property
						}
						if (useBetaAPI)
						{
							orgURl = fbo220A.OS.uy("https://api.businesscentral.dynamics.com/v2.0/{0}/sandbox/api/v2.0", envName);
						}
						else
						{
							orgURl = fbo220A.OS.uy("https://api.businesscentral.dynamics.com/v1.0/{0}/api/v2.0", envName);
						}
					}
					else
					{
						orgURl = fbo220A.OS.uW("https://api.businesscentral.dynamics.com/v2.0/{0}/{1}/api/v2.0", new string[] { envName, comName });
					}
				}
				else if (fbo220A.OS.bJ(endpoint, "WSProduction"))
				{
					// The web-service endpoint types ignore the company segment and point at the
					// OData V4 root; WSTesting adds the environment name.
					orgURl = "https://api.businesscentral.dynamics.com/v1.0/ODataV4/";
				}
				else if (fbo220A.OS.bJ(endpoint, "WSTesting"))
				{
					orgURl = fbo220A.OS.uy("https://api.businesscentral.dynamics.com/v1.0/{0}/ODataV4/", envName);
				}
				else
				{
					throw new fbo220A.MR("500", "Unrecognized EndpointType [" + endpoint + "]");
				}
			}
			string retval = orgURl;
			return retval;
		}
		private void ValidateOrganizationUrl(string orgURl)
		{
			if (!(orgURl.ToLower().StartsWith("http://") || orgURl.ToLower().StartsWith("https://")))
			{
				throw new fbo220A.MR("500", "The specified Organization URL is invalid. The url must start with https:// or http://.");
			}
			// Only the bare host, with or without a trailing slash, is rejected here; any longer
			// path passes on to h.
			if (fbo220A.OS.bJ(orgURl, "https://businesscentral.dynamics.com/") || fbo220A.OS.bJ(orgURl, "https://businesscentral.dynamics.com") ||
				fbo220A.OS.bJ(orgURl, "http://businesscentral.dynamics.com/") || fbo220A.OS.bJ(orgURl, "http://businesscentral.dynamics.com"))
			{
				throw new fbo220A.MR("500", "The specified URL is incomplete for a Business Central connection. Please go to http://home.dynamics.com. Then click on your Business Central application. Use the URL created in the browser to connect.");
			}
		}

		/// <summary>
		/// Returns the static entity path mapped to the given entity name.
		/// </summary>
		public string g(string name)
		{
			string retval = (string)entityPaths.s(name);
			return retval;
		}

		/// <summary>
		/// Determines whether a certain entity is present within the map "entity name" to "static entity path".
		/// </summary>
		public bool U(string name)
		{
			bool retval = entityPaths.ContainsKey(name);
			return retval;
		}

		/// <summary>
		/// Determines whether the organization URL points at a custom API endpoint.
		/// </summary>
		public bool P()
		{
			bool retval = isCustomApi;
			return retval;
		}
		/// <summary>
		/// Statements on these tables get no company URL parameter in wO.
		/// </summary>
		public static bool a(string tableName)
		{
			bool retval = fbo220A.OS.bJ(tableName, "companies") || fbo220A.OS.bJ(tableName, "subscriptions") || fbo220A.OS.bJ(tableName, "entitydefinitions");
			return retval;
		} 
	}
	/// <summary>
	/// Wraps another IDataAccess and, before delegating a query, rewrites its statements by ANDing
	/// generated criteria for tables that have generator elements. D holds the conditions found in
	/// the statement being processed, and s holds per-entity limits on constrained generator
	/// columns.
	/// </summary>
	internal class CriteriaDataAccess : EvdeFen.Sql.ProxyIDataAccess
	{
		protected internal fbo220A.BusinessCentralDataConnection w;
		/// <summary>
		/// The key is N(table alias or name, column) when the column names a table, and the
		/// lowercased column otherwise. C fills it and l reads it.
		/// </summary>
		protected internal fbo220A.PzE<string, fbo220A.CriteriaCondition> D = new fbo220A.PzE<string, fbo220A.CriteriaCondition>();
		/// <summary>
		/// Keyed by lowercased entity name; an entity without an entry allows one constrained
		/// generator in FilterGenerators.
		/// </summary>
		protected internal fbo220A.PzE<string, int> s = new fbo220A.PzE<string, int>();
		/// <summary>
		/// When true, C descends only through AND nodes, so comparisons under OR are not recorded
		/// as constraints; when false, every branch is walked.
		/// </summary>
		public bool das = false;
		public CriteriaDataAccess(EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.IDataAccess idataAccess) : base(connection, idataAccess)
		{
			this.w = (fbo220A.BusinessCentralDataConnection)connection;
		}
		public override EvdeFen.Sql.IResultSet ExecuteQuery(EvdeFen.Sql.IDataStatement statement, EvdeFen.Sql.QueryParameterCollection queryParameters, int timeoutInSeconds)
		{
			EvdeFen.Sql.SQLQuery query = statement.GetQuery();
			// The rewrite happens only when PropertyChecks.YV accepts this connection and
			// statement; the base call then runs the rewritten query.
			if (fbo220A.PropertyChecks.YV(w, statement))
			{
				b(query);
			}
			return base.ExecuteQuery(statement, queryParameters, timeoutInSeconds);
		}

		/// <summary>
		/// Only SELECT queries are rewritten. QueryCollector gathers every query statement, nested
		/// ones included, and U handles each table and joined table that is not a nested query,
		/// using its own name and alias.
		/// </summary>
		public virtual void b(EvdeFen.Sql.SQLQuery query)
		{
			if (query.GetQuery().GetStatementType() == EvdeFen.Sql.StatementType.SELECT)
			{
				CriteriaDataAccess.QueryCollector parser = new CriteriaDataAccess.QueryCollector(query.GetQuery());
				fbo220A.PgP<EvdeFen.Sql.SqlQueryStatement> queryStatements = parser.Collect();
				foreach (EvdeFen.Sql.SqlQueryStatement queryStatement in queryStatements)
				{
					// D is cleared per statement, so conditions from one statement never suppress
					// generators in another.
					D = new fbo220A.PzE<string, fbo220A.CriteriaCondition>();
					if (queryStatement.GetTable() != null)
					{
						if (!queryStatement.GetTable().IsNestedQueryTable())
						{
							U(queryStatement, queryStatement.GetTable().GetName(), queryStatement.GetTable().GetAlias());
						}
						foreach (EvdeFen.Sql.SqlJoin join in queryStatement.GetJoins())
						{
							if (!join.GetTable().IsNestedQueryTable())
							{
								U(queryStatement, join.GetTable().GetName(), join.GetTable().GetAlias());
							}
						}
					}
				}
				// Both maps are left empty once the rewrite is done.
				D = new fbo220A.PzE<string, fbo220A.CriteriaCondition>();
				s = new fbo220A.PzE<string, int>();
			}
		}

		/// <summary>
		/// Records the statement's existing conditions, asks j for the entity's generators, keeps
		/// those FilterGenerators lets through, and classifies them. It then injects one condition
		/// per kept generator. NULL generators are dropped, and of all CONSTANT_LIST and OFFSET
		/// generators only the first is kept: OFFSET a, CONSTANT_LIST b, DYNAMIC_PROPERTY c injects
		/// a and c.
		/// </summary>
		public virtual void U(EvdeFen.Sql.SqlQueryStatement aStatement, string entityName, string aliasEntityName)
		{
			if (aStatement.GetCriteria() != null)
			{
				// Conditions are recorded before filtering because FilterGenerators asks l whether
				// a generator column is already constrained.
				C(aStatement.GetCriteria(), aliasEntityName);
			}

			fbo220A.PgP<CriteriaDataAccess.GeneratorElement> lGeneratorElements = j(entityName, aliasEntityName);

			if (lGeneratorElements != null && lGeneratorElements.LX() > 0)
			{
				lGeneratorElements = FilterGenerators(entityName, aliasEntityName, lGeneratorElements);

				int offsetSum = 0;
				fbo220A.PgP<CriteriaDataAccess.GeneratorElement> lGeneratorElementsRemove = new fbo220A.PgP<CriteriaDataAccess.GeneratorElement>();
				foreach (CriteriaDataAccess.GeneratorElement e in lGeneratorElements)
				{
					e.dat = ClassifyGenerator(e, w);

					if (e.dat == CriteriaDataAccess.jF.CONSTANT_LIST || e.dat == CriteriaDataAccess.jF.OFFSET)
					{
						if (offsetSum == 0)
						{
							lGeneratorElementsRemove.Add(e);
						}
						offsetSum++;
					}
					else if (e.dat != CriteriaDataAccess.jF.NULL)
					{
						lGeneratorElementsRemove.Add(e);
					}
				}

				foreach (CriteriaDataAccess.GeneratorElement e in lGeneratorElementsRemove)
				{
					// Y starts as an empty array; in that case P is kept as given and
					// BuildCriteria is not called.
					if (e.Y.Length > 0)
					{
						string expr = BuildCriteria((EvdeFen.Sql.SqlExpression)aStatement.GetCriteria(), e.Y);
						if (!fbo220A.OS.EY(expr))
						{
							e.P = "WHERE " + expr;
						}
					}

					new CriteriaDataAccess.CriteriaInjector(w, entityName, aliasEntityName, e).Apply(aStatement);
				}
			}
		}

		/// <summary>
		/// Rebuilds as text the parts of the criteria that compare one of the given columns with a
		/// literal, joined through AND nodes; OR and other node types contribute nothing. For a = 1
		/// AND b = 2 with columns ["a"], the empty right side is dropped and only the a comparison
		/// remains, e.g. a = '1'.
		/// </summary>
		private string BuildCriteria(EvdeFen.Sql.SqlExpression expr, string[] column)
		{
			fbo220A.TextBuilder p = new fbo220A.TextBuilder();

			if ((expr is EvdeFen.Sql.SqlCondition) && ((EvdeFen.Sql.SqlCondition)expr).GetLogicOp() == EvdeFen.Sql.SqlLogicalOperator.And)
			{
				EvdeFen.Sql.SqlCondition sqlCondition = (EvdeFen.Sql.SqlCondition)expr;
				string left = BuildCriteria(sqlCondition.GetLeft(), column);
				string right = BuildCriteria(sqlCondition.GetRight(), column);

				if (!(fbo220A.OS.EY(left) || fbo220A.OS.EY(right)))
				{
					p.qq("(").qq(left).qq(" ").qq(sqlCondition.GetLogicOp()).qq(" ").qq(right).qq(")");
				}
				else if (!fbo220A.OS.EY(left))
				{
					p.qq(left);
				}
				else
				{
					p.qq(right);
				}
			}
			else if (expr is EvdeFen.Sql.SqlCriteria)
			{
				EvdeFen.Sql.SqlCriteria sqlCriteria = (EvdeFen.Sql.SqlCriteria)expr;

				foreach (string col in column)
				{
					if (sqlCriteria.GetLeft() is EvdeFen.Sql.SqlGeneralColumn && fbo220A.OS.bJ(((EvdeFen.Sql.SqlGeneralColumn)sqlCriteria.GetLeft()).GetColumnName(), col))
					{
						if (sqlCriteria.GetRight() is EvdeFen.Sql.SqlValueExpression)
						{
							// Values are always written as quoted literals with their quotes
							// doubled, whatever their type.
							p.qq(((EvdeFen.Sql.SqlGeneralColumn)sqlCriteria.GetLeft()).GetColumnName()).qq(" ").qq(sqlCriteria.GetOperatorAsString()).qq(" '").qq(EscapeLiteral(((EvdeFen.Sql.SqlValueExpression)sqlCriteria.GetRight()).GetParameterValue())).qq("'");
						}
					}
					else if (sqlCriteria.GetRight() is EvdeFen.Sql.SqlGeneralColumn && fbo220A.OS.bJ(((EvdeFen.Sql.SqlGeneralColumn)sqlCriteria.GetRight()).GetColumnName(), col))
					{
						if (sqlCriteria.GetLeft() is EvdeFen.Sql.SqlValueExpression)
						{
							p.qq("'").qq(EscapeLiteral(((EvdeFen.Sql.SqlValueExpression)sqlCriteria.GetLeft()).GetParameterValue())).qq("' ").qq(sqlCriteria.GetOperatorAsString()).qq(" ").qq(((EvdeFen.Sql.SqlGeneralColumn)sqlCriteria.GetRight()).GetColumnName());
						}
					}
				}
			}

			string retval = p.ToString();
			return retval;
		}

		private static string EscapeLiteral(object value)
		{
			// Null becomes an empty string, and it's becomes it''s.
			string text = value == null ? "" : value.ToString();
			return text.Replace("'", "''");
		}

		/// <summary>
		/// Walks the criteria tree and records in D each EQUAL or IN comparison between a column
		/// and an expression on either side. A NOT node is unwrapped and its inner condition is
		/// walked like any other.
		/// </summary>
		public virtual bool C(EvdeFen.Sql.SqlExpression expr, string table)
		{
			if (expr is EvdeFen.Sql.SqlCondition)
			{
				EvdeFen.Sql.SqlCondition sqlCondition = (EvdeFen.Sql.SqlCondition)expr;
				if (!das || sqlCondition.GetLogicOp() == EvdeFen.Sql.SqlLogicalOperator.And)
				{
					C(sqlCondition.GetLeft(), table);
					C(sqlCondition.GetRight(), table);
				}
				return false;
			}
			else if (expr is EvdeFen.Sql.SqlConditionNot)
			{
				return C(((EvdeFen.Sql.SqlConditionNot)expr).GetCondition(), table);
			}
			else if (expr is EvdeFen.Sql.SqlCriteria)
			{
				EvdeFen.Sql.SqlCriteria sqlCriteria = (EvdeFen.Sql.SqlCriteria)expr;
				EvdeFen.Sql.ComparisonType aComparisonType = sqlCriteria.GetOperator();
				if (Q(aComparisonType))
				{
					EvdeFen.Sql.SqlGeneralColumn sqlGeneralColumn = null;
					EvdeFen.Sql.SqlExpression sqlExpression = null;

					if (sqlCriteria.GetLeft() is EvdeFen.Sql.SqlGeneralColumn)
					{
						sqlGeneralColumn = (EvdeFen.Sql.SqlGeneralColumn)sqlCriteria.GetLeft();
						sqlExpression = sqlCriteria.GetRight();
					}
					else if (sqlCriteria.GetRight() is EvdeFen.Sql.SqlGeneralColumn)
					{
						sqlGeneralColumn = (EvdeFen.Sql.SqlGeneralColumn)sqlCriteria.GetRight();
						sqlExpression = sqlCriteria.GetLeft();
					}

					// Comparisons whose other side evaluates to null are not recorded.
					if (sqlGeneralColumn != null && sqlExpression != null && sqlExpression.Evaluate() != null)
					{
						EvdeFen.Sql.SqlTable sqlTable = sqlGeneralColumn.GetTable();

						fbo220A.CriteriaCondition canCond = new fbo220A.CriteriaCondition();

						canCond.U(sqlGeneralColumn.GetColumnName());
						canCond.P(sqlExpression.Evaluate().GetValueAsString(null));
						canCond.r(sqlTable);
						canCond.l(aComparisonType);

						if (sqlTable != null)
						{
							// The key prefers the column's table alias, then its table name, then
							// the alias passed in by U.
							table = fbo220A.OS.bf(fbo220A.OS.bf(sqlTable.GetAlias(), sqlTable.GetName()), table);
							D.l(N(table, canCond.C()), canCond);
						}
						else
						{
							D.l(canCond.C().ToLower(), canCond);
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Only these two operators limit a column to known values.
		/// </summary>
		public virtual bool Q(EvdeFen.Sql.ComparisonType comparison)
		{
			bool retval = comparison == EvdeFen.Sql.ComparisonType.EQUAL || comparison == EvdeFen.Sql.ComparisonType.IN;
			return retval;
		}

		/// <summary>
		/// Builds the key used by both C and l: alias.column, or the bare column when the alias is
		/// empty, passed through OS.Yg. A null column is treated as empty.
		/// </summary>
		protected internal virtual string N(string alias, string columnName)
		{
			columnName = fbo220A.OS.bf(columnName, "");

			string retval = fbo220A.OS.Yg(fbo220A.OS.EY(alias) ? columnName : alias + "." + columnName);
			return retval;
		}

		/// <summary>
		/// True when D holds a condition for the column, looked up first under the alias-qualified
		/// key and then under the bare lowercased key. The condition must also have no table, or
		/// belong to a table whose alias matches entityName.
		/// </summary>
		protected internal bool l(string entityName, string columnName)
		{
			columnName = fbo220A.OS.bf(columnName, "").ToLower();

			fbo220A.CriteriaCondition canCond = D.W(N(entityName, columnName));

			if (canCond == null)
			{
				canCond = D.W(columnName);
			}

			if (canCond == null)
			{
				return false;
			}
			else
			{
				return (canCond.r() == null) || fbo220A.OS.bJ(canCond.r().GetAlias(), entityName);
			}
		}

		/// <summary>
		/// j forwards to SJ, and the base SJ returns null, so U injects nothing unless a subclass
		/// overrides SJ.
		/// </summary>
		public virtual fbo220A.PgP<CriteriaDataAccess.GeneratorElement> j(string aTableName, string aTableA)
		{
			fbo220A.PgP<CriteriaDataAccess.GeneratorElement> retval = SJ(aTableName);
			return retval;
		}

		public virtual fbo220A.PgP<CriteriaDataAccess.GeneratorElement> SJ(string aTableName)
		{
			fbo220A.PgP<CriteriaDataAccess.GeneratorElement> lGeneratorElements = null;
			return lGeneratorElements;
		}

		/// <summary>
		/// Precedence is f, then a non-empty m property, then a non-empty w list, then g. A
		/// generator with f set is always CONNECTION_PROPERTY, whatever its other fields, which
		/// covers every generator LineTableCriteriaDataAccess creates.
		/// </summary>
		private static CriteriaDataAccess.jF ClassifyGenerator(CriteriaDataAccess.GeneratorElement e, fbo220A.BusinessCentralDataConnection conn)
		{ 
			if (!fbo220A.OS.EY(e.f))
			{
				return CriteriaDataAccess.jF.CONNECTION_PROPERTY;
			}
			else if ((e.m != null) && (!fbo220A.OS.EY(conn.GetConnectionProperty(e.m))))
			{
				return CriteriaDataAccess.jF.DYNAMIC_PROPERTY;
			}
			else if ((e.w != null) && (e.w.Length > 0))
			{
				return CriteriaDataAccess.jF.CONSTANT_LIST;
			}
			else if (!fbo220A.OS.EY(e.g))
			{
				return CriteriaDataAccess.jF.OFFSET;
			}
			else
			{
				return CriteriaDataAccess.jF.NULL;
			}
		}

		/// <summary>
		/// Counts generators whose column is already constrained, then adds unconstrained ones only
		/// while that count stays below the entity's limit from s. Constrained generators are never
		/// returned. With limit 1 and one DocumentId generator: a query that already filters
		/// DocumentId gets an empty list; otherwise the generator is returned.
		/// </summary>
		private fbo220A.PgP<CriteriaDataAccess.GeneratorElement> FilterGenerators(string entityName, string aAlias, fbo220A.PgP<CriteriaDataAccess.GeneratorElement> lGeneratorElements)
		{
			fbo220A.PgP<CriteriaDataAccess.GeneratorElement> filteredGenerators = new fbo220A.PgP<CriteriaDataAccess.GeneratorElement>();
			int remainingFilteredGenerators = 0;
			int maximumOffsetLength = s.ContainsKey(entityName.ToLower()) ? s.W(entityName.ToLower()) : 1;
			
			foreach (CriteriaDataAccess.GeneratorElement generator in lGeneratorElements)
			{
				// The alias, not the entity name, is passed because l matches a condition by its
				// table alias.
				if (l(aAlias, generator.D))
				{
					remainingFilteredGenerators++;
				}
			}

			foreach (CriteriaDataAccess.GeneratorElement generator in lGeneratorElements)
			{
				if ((!l(aAlias, generator.D)) && (remainingFilteredGenerators < maximumOffsetLength))
				{
					filteredGenerators.Add(generator);
					remainingFilteredGenerators++;
				}
			}
			return filteredGenerators;
		}

		/// <summary>
		/// Walks one statement and ANDs the generator's condition into the WHERE criteria of each
		/// statement level that lists the target table under the same name and alias.
		/// </summary>
		private sealed class CriteriaInjector : EvdeFen.Sql.SqlModifier
		{
			/// <summary>
			/// Reset per Modify call, so the condition is added at most once per statement.
			/// </summary>
			private bool applied;
			private readonly string entityName;
			private readonly fbo220A.BusinessCentralDataConnection connection;
			private readonly string alias;
			private readonly CriteriaDataAccess.GeneratorElement generator;
			/// <summary>
			/// Set when a nested query table is visited; the next Modify call, for that nested
			/// statement, is then skipped because U handles that statement separately.
			/// </summary>
			private bool skipNext = false;
			private fbo220A.PgP<EvdeFen.Sql.SqlTable> tables = new fbo220A.PgP<EvdeFen.Sql.SqlTable>();
			/// <summary>
			/// Holds subqueries created by BuildCondition; Modify will not enter them, so injected
			/// SQL is never rewritten again.
			/// </summary>
			private readonly fbo220A.PgP<EvdeFen.Sql.SqlStatement> injectedQueries = new fbo220A.PgP<EvdeFen.Sql.SqlStatement>();
			public CriteriaInjector(fbo220A.BusinessCentralDataConnection conn, string entityName, string aliasEntityName, CriteriaDataAccess.GeneratorElement e)
			{
				connection = conn;
				this.entityName = entityName;
				alias = aliasEntityName;
				this.generator = e;
			}
			public void Apply(EvdeFen.Sql.SqlStatement statement)
			{
				try
				{
					Modify(statement);
				}
				catch (Exception ex)
				{
					// Any failure while modifying is rethrown as MR carrying the text from OS.LX.
					throw new fbo220A.MR("", fbo220A.OS.LX(ex));
				}
			}
			protected override bool Modify(EvdeFen.Sql.SqlStatement node)
			{
				if (skipNext)
				{
					skipNext = false;
					return false;
				}
				applied = false;
				tables = new fbo220A.PgP<EvdeFen.Sql.SqlTable>();
				if (injectedQueries.Contains(node))
				{
					return false;
				}
				return base.Modify(node);
			}
			protected override EvdeFen.Sql.SqlTable Visit(EvdeFen.Sql.SqlTable node)
			{
				this.skipNext = node.IsNestedQueryTable();
				if (!skipNext)
				{
					tables.Add(node);
				}
				return base.Visit(node);
			}
			protected override EvdeFen.Sql.SqlConditionNode Visit(EvdeFen.Sql.SqlConditionNode node)
			{
				// Injection happens only in the criteria clause and only once per statement. A
				// null node is replaced by the new condition; an existing one becomes existing AND
				// new.
				if (_clause == EvdeFen.Sql.CLAUSE_TYPE.CRITERIA && !applied)
				{
					if (this.IsTargetInScope())
					{
						applied = true;
						EvdeFen.Sql.SqlConditionNode n = this.BuildCondition();
						if (n is EvdeFen.Sql.SqlConditionInSelect)
						{
							injectedQueries.Add(((EvdeFen.Sql.SqlConditionInSelect)n).GetRightQuery());
						}
						node = (node == null) ? n : new EvdeFen.Sql.SqlCondition(node, EvdeFen.Sql.SqlLogicalOperator.And, n);
					}
				}
				return base.Visit(node);
			}
			private bool IsTargetInScope()
			{
				bool retval = false;
				foreach (EvdeFen.Sql.SqlTable table in tables)
				{
					// Both name and alias must match the target; the |= lets any table in the list
					// qualify.
					retval |= fbo220A.OS.bJ(table.GetName(), this.entityName) && fbo220A.OS.bJ(table.GetAlias(), alias);
				}
				return retval;
			}
			/// <summary>
			/// Writes a full SELECT over the target entity, fills placeholders {0} to {4} with
			/// alias, D, f, g and P (empty when null), then parses and normalizes it and returns
			/// only its WHERE criteria. For DYNAMIC_PROPERTY with alias l, D DocumentId and
			/// property value abc: Select * From [SalesInvoiceLines] AS [l] WHERE [l].[DocumentId]
			/// = 'abc'.
			/// </summary>
			private EvdeFen.Sql.SqlConditionNode BuildCondition()
			{
				fbo220A.TextBuilder gquery = new fbo220A.TextBuilder();

				string entity;

				if (fbo220A.OS.EY(alias))
				{
					entity = "[" + this.entityName + "]";
				}
				else
				{
					entity = "[" + this.entityName + "] AS [" + alias + "]";
				}

				if (this.generator.dat == CriteriaDataAccess.jF.CONNECTION_PROPERTY)
				{
					// For CONNECTION_PROPERTY the criteria come only from P; an empty P yields a
					// SELECT with no WHERE clause.
					gquery.qq("Select * From " + entity + " {4}");
				}
				else if (this.generator.dat == CriteriaDataAccess.jF.DYNAMIC_PROPERTY)
				{
					gquery.qq("Select * From " + entity + " WHERE [{0}].[{1}] = '" + CriteriaDataAccess.EscapeLiteral(connection.GetConnectionProperty(this.generator.m)) + "'");
				}
				else if (this.generator.dat == CriteriaDataAccess.jF.CONSTANT_LIST)
				{
					gquery.qq("Select * From " + entity + " WHERE [{0}].[{1}] IN (");

					for (int i = 0; i < this.generator.w.Length; i++)
					{
						// Produces comma-separated quoted values, e.g. w = {x, y} gives IN
						// ('x','y').
						gquery.qq(i == 0 ? "" : ",").qq("'").qq(CriteriaDataAccess.EscapeLiteral(this.generator.w[i])).qq("'");
					}

					gquery.qq(")");
				}
				else if (this.generator.dat == CriteriaDataAccess.jF.OFFSET)
				{
					gquery.qq("Select * From " + entity + " WHERE [{0}].[{1}] IN (SELECT [{2}].[{3}] FROM [{2}] {4})");
				}

				string query = fbo220A.OS.uW(gquery.ToString(), new string[] { alias, this.generator.D, this.generator.f, this.generator.g, fbo220A.OS.bf(this.generator.P, "") });

				EvdeFen.Sql.SqlParser aSQLQuery = EvdeFen.Sql.SqlParser.Parse(query);
				aSQLQuery.Normalize(EvdeFen.Sql.NormalizationOption.BuildNormalizationOption("ResolveTableAlias"), new fbo220A.NormalizationMetadata(connection));
				EvdeFen.Sql.SqlConditionNode retval = aSQLQuery.GetSelect().GetCriteria();
				return retval;
			}
		}
		
		/// <summary>
		/// Outcome of ClassifyGenerator; it picks the SQL shape in BuildCondition, and NULL
		/// generators are never injected.
		/// </summary>
		public enum jF
		{
			NULL, CONNECTION_PROPERTY, DYNAMIC_PROPERTY, CONSTANT_LIST, OFFSET
		}
		/// <summary>
		/// D is the constrained column on the target entity, m names a connection property that
		/// supplies its value, and w is a constant value list. f and g fill placeholders {2} and
		/// {3}, P is criteria text for {4}, Y lists the columns BuildCriteria copies into P, and
		/// dat is the classification set in U.
		/// </summary>
		public sealed class GeneratorElement
		{
			public string D;
			public string f;
			public string g;
			public string m;
			public string P;
			public string[] w;
			public CriteriaDataAccess.jF dat;

			/// <summary>
			/// The three-value form leaves m and P null; in both constructors w stays null and Y
			/// stays empty.
			/// </summary>
			public GeneratorElement(string a, string c, string d) : this(a, c, d, null, null)
			{
			}
			public string[] Y = new string[0];

			public GeneratorElement(string a, string c, string d, string e, string i)
			{
				D = a;
				f = c;
				g = d;
				m = e;
				this.P = i;
			}
		}
		/// <summary>
		/// Walks the parsed query once and gathers every SqlQueryStatement it meets, outer and
		/// nested, in visit order; base.Modify keeps the walk going into child nodes.
		/// </summary>
		private sealed class QueryCollector : EvdeFen.Sql.SqlModifier
		{
			private readonly EvdeFen.Sql.SqlParser parser;
			private readonly fbo220A.PgP<EvdeFen.Sql.SqlQueryStatement> statements = new fbo220A.PgP<EvdeFen.Sql.SqlQueryStatement>();

			public QueryCollector(EvdeFen.Sql.SqlParser parser)
			{
				this.parser = parser;
			}
			protected override bool Modify(EvdeFen.Sql.SqlStatement node)
			{
				if (node is EvdeFen.Sql.SqlQueryStatement)
				{
					statements.Add((EvdeFen.Sql.SqlQueryStatement)node);
				}

				return base.Modify(node);
			}
			public fbo220A.PgP<EvdeFen.Sql.SqlQueryStatement> Collect()
			{
				try
				{
					Modify(parser);
				}
				catch (Exception ex)
				{
					// Failures during the walk are rethrown as MR carrying the text from OS.LX.
					throw new fbo220A.MR("", fbo220A.OS.LX(ex));
				}

				fbo220A.PgP<EvdeFen.Sql.SqlQueryStatement> retval = statements;
				return retval;
			}
		}
	}
	/// <summary>
	/// Supplies one generator per known line table, linking its document column to the parent
	/// entity and "Id". Other tables get an empty list, which U treats as having no generators.
	/// </summary>
	internal class LineTableCriteriaDataAccess : fbo220A.CriteriaDataAccess
	{
		public LineTableCriteriaDataAccess(EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.IDataAccess idataAccess) : base(connection, idataAccess)
		{
			this.w = (fbo220A.BusinessCentralDataConnection)connection;
		}
		public override fbo220A.PgP<fbo220A.CriteriaDataAccess.GeneratorElement> SJ(string aTableName)
		{
			fbo220A.PgP<fbo220A.CriteriaDataAccess.GeneratorElement> lGeneratorElements = new fbo220A.PgP<fbo220A.CriteriaDataAccess.GeneratorElement>();
			if (fbo220A.lcO.g(aTableName, "SalesInvoiceLines"))
			{
				lGeneratorElements.Add(new fbo220A.CriteriaDataAccess.GeneratorElement("DocumentId", "SalesInvoices", "Id"));
			}
			else if (fbo220A.lcO.g(aTableName, "salesQuoteLines"))
			{
				lGeneratorElements.Add(new fbo220A.CriteriaDataAccess.GeneratorElement("DocumentId", "SalesQuotes", "Id"));
			}
			else if (fbo220A.lcO.g(aTableName, "salesOrderLines"))
			{
				lGeneratorElements.Add(new fbo220A.CriteriaDataAccess.GeneratorElement("DocumentId", "SalesOrders", "Id"));
			}
			else if (fbo220A.lcO.g(aTableName, "salesCreditMemoLines"))
			{
				lGeneratorElements.Add(new fbo220A.CriteriaDataAccess.GeneratorElement("DocumentId", "salesCreditMemos", "Id"));
			}
			else if (fbo220A.lcO.g(aTableName, "purchaseInvoiceLines"))
			{
				lGeneratorElements.Add(new fbo220A.CriteriaDataAccess.GeneratorElement("DocumentId", "purchaseInvoices", "Id"));
			}
			else if (fbo220A.lcO.g(aTableName, "generalLedgerEntryAttachments"))
			{
				// Attachments are linked through generalLedgerEntryNumber rather than DocumentId.
				lGeneratorElements.Add(new fbo220A.CriteriaDataAccess.GeneratorElement("generalLedgerEntryNumber", "generalLedgerEntries", "Id"));
			}

			fbo220A.PgP<fbo220A.CriteriaDataAccess.GeneratorElement> retval = lGeneratorElements;
			return retval;
		}
	}
	internal class BMD
	{
		public BMD()
		{
		}
	}
	/// <summary>
	/// GT yields an empty qualifier when U(true) has been called or when the alias contains "(",
	/// and the base qualifier otherwise.
	/// </summary>
	internal class BMY : fbo220A.ColumnQualifier
	{ 
		public override string GT(string TypeSystemName, string tableName, string aAlias)
		{ 
			if (q)
			{
				return ""; 
			}
			else if (aAlias.Contains("("))
			{
				return ""; 
			}
			else
			{
				return base.GT(TypeSystemName, tableName, aAlias);
			}
		}
		public void U(bool d)
		{
			q = d;
		}

		/// <summary>
		/// Read by GT; stays false until U sets it.
		/// </summary>
		private bool q = false;
	}
}
