/*
 * Sets up a request pipeline for a REST-style provider. OAuthConnectionBase copies OAuth and SSO
 * connection properties into a shared NamedValues cache. PushHandlerBase.Ox(config) reads the
 * connection, parsed query and settings from a PipelineItem. It then runs the OC hook, registers
 * answer readers, fills the settings through OAuth, and hands the statement to a
 * RequestBuilderBase. QueryHandler assigns the concrete request, OAuth and builder objects, and
 * builds JSON bodies for inserts and updates. DeleteHandlerBase sends the delete request and
 * reports affected rows. RequestBuilderBase turns a parsed statement into a map of column cells
 * and an output string, and records the WHERE parts it cannot send.
 */
using System;
using EvdeFen.Sql;

namespace uj220e
{
	/// <summary>
	/// Generic OAuth connections.
	/// </summary>
	internal abstract partial class OAuthConnectionBase : OAuthSettingsBase
	{
		/// <summary>
		/// R writes these into the cache as authorize_url (H), request_token_url (cmn),
		/// access_token_url (j) and scope (w); all start as null.
		/// </summary>
		protected internal string H = null;
		protected internal string cmn = null;
		protected internal string j = null;
		protected internal string w = null;

		/// <summary>
		/// The method type to use when making an OAuth request.
		/// </summary>
		protected internal OAuthSignInKind cmo = OAuthSignInKind.OAuth;
		/// <summary>
		/// R passes L, cmp and C, together with the connection and cache, to OAuthRequestSettings.u
		/// or .c; C starts as OAuthRequestSettings.S.
		/// </summary>
		protected internal string L = null;
		protected internal string cmp = null;
		/// <summary>
		/// Whether to use the EvdeFen Callback URI for the OAuth flow.
		/// </summary>
		protected internal bool cmq = false;
		protected internal string C = uj220e.OAuthRequestSettings.S;

		/// <summary>
		/// The connection with which OAuth is initialized.
		/// </summary>
		protected internal EvdeFen.Sql.IDataConnection d;
		/// <summary>
		/// The Cache with which OAuth authorization tokens will be stored and queried.
		/// </summary>
		protected internal NamedValues B;

		/// <summary>
		/// J must run first, because R, y and the property readers use the connection d and cache B
		/// that J stores. The SSO properties are copied only when cmo is SSO. OV runs last and is
		/// empty here.
		/// </summary>
		public virtual void YQ(PipelineItem pluginConfig, EvdeFen.Sql.IDataConnection connection, NamedValues cache)
		{
			J(pluginConfig, connection, cache);
			R();
			if ((OAuthSignInKind.SSO == cmo))
			{
				y();
			}
			OV();
		}

		/// <summary>
		/// Keeps the connection and cache for the later calls, then passes both to
		/// HandlerHelpers.b.
		/// </summary>
		public virtual void J(PipelineItem pluginConfig, EvdeFen.Sql.IDataConnection connection, NamedValues cache)
		{
			this.d = connection;
			this.B = cache;
			HandlerHelpers.b(cache, connection);
		}

		/// <summary>
		/// useEvdeFenCallback is written in every mode. OAuth mode adds only the access and
		/// authorize URLs, and OAuthClient mode also adds the request token URL and scope. Any
		/// other kind, SSO included, writes nothing more here.
		/// </summary>
		public virtual void R()
		{
			B.Cj("useEvdeFenCallback", TextHelpers.QF(this.cmq));
			if ((cmo == OAuthSignInKind.OAuth))
			{
				uj220e.OAuthRequestSettings.u(this.d, this.B, this.L, this.cmp, this.C);
				B.Cj("access_token_url", j);
				B.Cj("authorize_url", this.H); 
			}
			else if (cmo == OAuthSignInKind.OAuthClient)
			{
				uj220e.OAuthRequestSettings.c(this.d, this.B, this.L, this.cmp, this.C);
				B.Cj("authorize_url", this.H);
				B.Cj("request_token_url", this.cmn);
				B.Cj("access_token_url", j); 
				B.Cj("scope", this.w);
			}
		}

		/// <summary>
		/// Reads the five SSO properties as optional, so a missing one is skipped rather than
		/// thrown. It then copies each name and value pair parsed from the SSOProperties connection
		/// property into the cache.
		/// </summary>
		public virtual void y()
		{
			p("usesso", false);
			p("SSOProvider", false);
			p("SSOLoginUrl", false);
			p("SSOUser", false);
			p("SSOPassword", false);
			// If any step below throws, the exception is swallowed: the pairs copied before it
			// stay in the cache and the rest are skipped.
			try 
			{
				NamedObjectMap ssoProperties = HandlerHelpers.g(d.GetConnectionProperty("SSOProperties"));
				KeyWalker keys = ssoProperties.o();
				while(keys.Gk())
				{
					// Names and values are cast to String, so a non-string entry throws here and
					// ends the copy through the empty catch.
					String name = (String) keys.GT();
					String value = (String) ssoProperties.J(name);
					B.Cj(name, value);
				}
			}
			catch (Exception) 
			{ }
		}

		/// <summary>
		/// Empty hook; YQ calls it after the cache has been filled.
		/// </summary>
		public virtual void OV()
		{
		}

		/// <summary>
		/// K, p, c and r are a chain of overloads ending in l. They fill in defaults: not required
		/// (K), no allowed-value list, no trailing-slash trimming, no default value, and
		/// preferCached set to true.
		/// </summary>
		protected internal bool K(string propertyName)
		{
			bool found = p(propertyName, false);
			return found;
		}

		protected internal bool p(string propertyName, bool required)
		{
			bool found = c(propertyName, required, null, false);
			return found;
		}

		protected internal bool c(string propertyName, bool required, string allowedValues, bool trimTrailingSlash)
		{
			bool found = r(propertyName, required, allowedValues, trimTrailingSlash, null);
			return found;
		}

		protected internal bool r(string propertyName, bool required, string allowedValues, bool trimTrailingSlash, string defaultValue)
		{
			bool found = l(propertyName, required, allowedValues, trimTrailingSlash, defaultValue, true);
			return found;
		}

		/// <summary>
		/// Returns whether a value was stored. If TextHelpers.Qk is false for the connection's
		/// value, that value (or the cached one, see below) is trimmed, validated and stored under
		/// M(propertyName). Otherwise: a required property with no default throws; a default is
		/// stored; and with neither, nothing is stored and false is returned. Example: p("usesso",
		/// false) with connection value "true" and no cached value stores "true" under "usesso" and
		/// returns true.
		/// </summary>
		protected internal virtual bool l(string propertyName, bool required, string allowedValues, bool trimTrailingSlash, string defaultValue, bool preferCached)
		{
			bool found = true;
			string value;
			if (!TextHelpers.Qk(this.d.GetConnectionProperty(propertyName)))
			{
				// The cached value replaces the connection's only when the connection also has
				// one. A value held only in the cache, with none on the connection, counts as
				// absent.
				value = ((preferCached && (!TextHelpers.Qk(B.ji(propertyName)))) ? (B.ji(propertyName)) : (this.d.GetConnectionProperty(propertyName)));
				value = I(value, trimTrailingSlash);
				OAuthConnectionBase.l(propertyName, value, allowedValues);
				B.Cj(M(propertyName), value);
			}
			else if (required && TextHelpers.Qk(defaultValue))
			{
				throw HandlerErrors.b("500", "{0} connection property is required.", new object[] { propertyName });
			}
			else if (!TextHelpers.Qk(defaultValue))
			{
				B.Cj(M(propertyName), defaultValue);
			}
			else
			{
				found = false;
			}
			return found;
		}

		/// <summary>
		/// Removes exactly one trailing slash, and only when trimTrailingSlash is set. For example,
		/// "a/b//" becomes "a/b/".
		/// </summary>
		protected internal virtual string I(string value, bool trimTrailingSlash)
		{
			string result;
			if ((!trimTrailingSlash))
			{
				result = value;
			}
			else if ((value.EndsWith("/")))
			{
				result = Substrings.W(value, 0, (value.Length - 1));
			}
			else
			{
				result = value;
			}
			return result;
		}

		/// <summary>
		/// Maps a property name to its cache key. Here the key is the name itself; subclasses may
		/// override this.
		/// </summary>
		protected internal virtual string M(string propertyName)
		{
			string name = propertyName;
			return name;
		}

		/// <summary>
		/// Validation is skipped when allowedValues is null. Otherwise the list is split on commas
		/// with TextHelpers.fW, and the value passes if TextHelpers.uA holds for any option. The
		/// loop checks every option rather than stopping at the first match; a value that matches
		/// none throws a 500 error naming the value and the property.
		/// </summary>
		protected internal static void l(string propertyName, string value, string allowedValues)
		{
			if ((allowedValues != null))
			{
				bool valid = false;
				string[] options = TextHelpers.fW(allowedValues, ",");
				for (int index = 0; (index < options.Length); index++)
				{
					string option = options[index];
					valid = (valid || TextHelpers.uA(option, value));
				}
				if ((!valid))
				{
					throw HandlerErrors.b("500", "The specified value: [{0}] is not valid for property: [{1}].", new object[] { value, propertyName });
				}
			}
		}
		
	}

	/// <summary>
	/// Generic implementation of Push class.
	/// </summary>
	internal abstract class PushHandlerBase : LbK
	{
		/// <summary>
		/// These static values are shared by every handler instance and are read when Ox(config)
		/// passes them to TextHelpers.Q. h and V hold the JSON paths of the error message and the
		/// error code.
		/// </summary>
		protected internal static string[] h = { "/json/error/message" };
		protected internal static string[] V = { "/json/error/code" };
		protected internal static string[] c = null;
		protected internal static string[] p = null;
		protected internal static string O = null;
		protected internal static string[] Y = null;
		protected internal static string[] K = null;
		protected internal static string j = null;

		public PipelineItem N;
		public ProviderConnection T;
		public EvdeFen.Sql.SqlParser w;
		public NamedValues I;
		public RequestSettings L;
		/// <summary>
		/// Table name, taken from the parsed statement or, when there is none, from the "tablename"
		/// setting.
		/// </summary>
		public string cmr;
		public EvdeFen.Sql.TableInfo m;
		public string x = null;
		public string cmt;
		public string cmu;
		/// <summary>
		/// cmv, cmw and a stay null unless OC assigns them. While null, Ox(config) skips the
		/// builder setup, the OAuth step and the answer-reader registration.
		/// </summary>
		public RequestBuilderBase cmv;
		public OAuthConnectionBase cmw = null;
		public SteppedRequestBase a;
		public TableColumns r = new TableColumns();
		public string cms = "";
		/// <summary>
		/// The Logger object with which to log events.
		/// </summary>
		public EvdeFen.Sql.ILogger cmx = null;
		/// <summary>
		/// DeleteHandlerBase.OT reads its count to report affected rows.
		/// </summary>
		protected internal RMp<NamedValues> b = new RMp<NamedValues>();

		/// <summary>
		/// Initializes the Object instance using the specified config.
		/// </summary>
		public virtual void Ox(PipelineItem config)
		{
			N = config;
			T = ((ProviderConnection) config.jG("connection"));
			w = ((EvdeFen.Sql.SqlParser) config.jG("query"));
			I = config.jL();

			TextHelpers.QJ(config.jj(), I, false);
			// Uses the statement's table name when a statement exists; otherwise it uses the
			// "tablename" setting.
			cmr = ((w == null || w.GetStatement() == null) ? I.ji("tablename") : w.GetStatement().GetTableName());

			// OC runs before y, the OAuth call and Ox(), so the objects it assigns are in place
			// for all three.
			OC();
			y();
			// Falls back to fresh request settings when nothing has set L.
			if ((this.L == null))
			{
				this.L = new RequestSettings();
			}

			if ((cmw != null))
			{
				cmw.YQ(N, T, I);
			}
			// The builder is set up only for non-stored-procedure queries for which
			// HandlerHelpers.M(N) is false. Statement types other than SELECT, INSERT, UPDATE and
			// DELETE throw.
			if (((w != null) && !w.IsStoredProcedure() && !HandlerHelpers.M(N)))
			{
				if (W(w.GetStatementType()))
				{
					Ox();
				}
				else
				{
					throw HandlerErrors.b("Generic Core", "The SQL statement '{0}' is not supported.", new object[] { HandlerHelpers.v(w.GetStatementType()) });
				}
			}

			// Copies the "_op" value from N.jG() into the settings.
			I.Cj("_op", N.jG().ji("_op"));

			TextHelpers.Q(I, h, V, c, p, O, Y, K, j);

			// The logger is assigned last, so it is still null while OC, the OAuth step and the
			// builder setup run.
			cmx = T.GetLogger();
		}

		/// <summary>
		/// Loads the table's columns for cmr through HandlerHelpers.YY, then gives the builder the
		/// statement, the columns, the table name and the statement type. Ox(config) calls it only
		/// when w is not null.
		/// </summary>
		public virtual void Ox()
		{
			r = HandlerHelpers.YY(T, cmr);

			if (cmv != null)
			{
				cmv.g(w.GetStatement());
				cmv.Pd(r);
				cmv.Po(w.GetStatement().GetTableName());
				cmv.PR(w.GetStatementType());
			}
		}

		/// <summary>
		/// Builds an XML or JSON string from the cells of the given row,
		/// using ColumnValue::u() as the names and ColumnValue::y() as the values.
		/// </summary>
		public virtual string Cr(object row, string format)
		{
			// row must be an RZW<string, ColumnValue>; any other object throws
			// InvalidCastException here.
			RZW<string, ColumnValue> rows = ((RZW<string, ColumnValue>)row);
			XmlRow xml = new XmlRow();
			JsonPathBuilder json = new JsonPathBuilder();
			// Any format for which TextHelpers.uA against "xml" is false produces JSON.
			bool isXml = TextHelpers.uA("xml", format);
			
			KeyWalker keys = rows.q();
			while(keys.Gk())
			{
				String key = (String)keys.GT();
				ColumnValue cell = ((ColumnValue)rows.xh(key));
				if (isXml)
				{
					xml.s(cell.u(), cell.y());
				}
				else
				{
					// Aggregate columns get the JSON kind aft. Other columns get the kind
					// HandlerHelpers.Yx derives from the column's data type and afu.
					if (!TextHelpers.Qk(cell.d().GetExtraInfo("other:aggregate")))
					{
						json.t(cell.u(), cell.y(), JsonValueKindCodes<JsonValueKinds>.aft);
					}
					else
					{
						json.t(cell.u(), cell.y(), HandlerHelpers.Yx(cell.d().GetDataType(), JsonValueKindCodes<JsonValueKinds>.afu));
					}
				}
			}
			string ret = (isXml ? xml.ToString() : json.ToString());
			return ret;
		}

		/// <summary>
		/// Ox(config) throws for any statement type this returns false for.
		/// </summary>
		public virtual bool W(EvdeFen.Sql.StatementType statementType)
		{
			switch (statementType)
			{
				case EvdeFen.Sql.StatementType.SELECT:
				case EvdeFen.Sql.StatementType.INSERT:
				case EvdeFen.Sql.StatementType.UPDATE:
				case EvdeFen.Sql.StatementType.DELETE:
					return true;
				default:
					return false;
			}
		}

		/*
	 * Inject metadata into the result
	 */
		protected internal static void W(NamedValues result, string elementName, string elementPath)
		{
			// Writes the element name and path under keys ending in "#".
			result.Cj("elementname#", elementName);
			result.Cj("elementpath#", elementPath);
		}

		/// <summary>
		/// opSettings is first stored on N under "OpSettings". Without a row receiver the request
		/// goes through N.VQ; with one, N.YC delivers the rows to handler.
		/// </summary>
		public void u(IPipelineOperation request, NamedValues settings, IRowReceiver handler, RequestSettings opSettings)
		{
			N.Vi("OpSettings", opSettings);
			if ((handler == null))
			{
				N.VQ(request, settings);
			}
			else
			{
				N.YC(request, settings, handler);
			}
		}

		/// <summary>
		/// Same "OpSettings" step as u, but the rows come back as an array from N.Vn.
		/// </summary>
		public NamedValues[] R(IPipelineOperation request, NamedValues settings, RequestSettings opSettings)
		{
			N.Vi("OpSettings", opSettings);
			NamedValues[] ret = N.Vn(request, settings);
			return ret;
		}

		/// <summary>
		/// Only when a request object exists, registers ErrorAnswerReader and then AnswerRowReader
		/// for the Response phase.
		/// </summary>
		protected internal virtual void y()
		{
			if (!(this.a == null))
			{
				this.a.b(typeof(ErrorAnswerReader), AnswerReaderBase.AnswerPhase.Response);
				this.a.b(typeof(AnswerRowReader), AnswerReaderBase.AnswerPhase.Response);
			}
		}

		/*
		 * Allow hook to initialize StorageObjects
		 */
		public virtual void OC()
		{
		}
	}
	/// <summary>
	/// Core QueryHandler class.
	/// </summary>
	internal class QueryHandler : PushHandlerBase
	{
		public static string[] T = {"teams", "tags", "projects", "users", "workspacemembership", "projectfollowers", "usertasklist", "projecttemplates"};

		public static string[] J = {"projectstatuses", "projectmembership", "tasks", "sections", "customfields", "taskstatuses", "events"};

		public RMp<string> R = TextHelpers.CC(new string[] {"tasks", "subtasks", "portfolioitems"});

		public override void Ox(PipelineItem config)
		{
			// This overwrites a static field shared by all instances. It must happen before
			// base.Ox, because base.Ox passes these error paths to TextHelpers.Q.
			PushHandlerBase.h = new string[] {"/JSON/errors/[1]/message", "/JSON/errors/[1]/help", "/JSON/error_description"};
			base.Ox(config);

			// Only for query-based requests, passes the workspaceid and projectid connection
			// properties to the builder. The casts expect cmv to be the AsanaRequestBuilder that
			// OC assigns.
			if (w != null) {
				((AsanaRequestBuilder) cmv).H(base.T.GetConnectionProperty("workspaceid"));
				((AsanaRequestBuilder) cmv).M(base.T.GetConnectionProperty("projectid"));
			}
		}

		/// <summary>
		/// Allow hook to initialize StorageObjects
		/// </summary>
		public override void OC()
		{
			// Assigning all three objects here enables the answer readers, the OAuth step and the
			// builder setup in base.Ox.
			this.a = new ServiceRequest();
			cmw = new AsanaOAuthSettings();
			cmv = new AsanaRequestBuilder();
		}

		public string e(string url, string repeatElementXPath, string valueColumn, bool save, string settingName)
		{
			I.Cj("url", url);
			I.Cj("repeatElementXPath", repeatElementXPath);
			I.Cj("requestType", "GET");
			NamedValues[] results = N.Vn(new ServiceRequest(), I);
			string value;
			if (save)
			{
				DataAccessChain.W(N, settingName, (object)results[0].ji(valueColumn));
			}
			value = results[0].ji(valueColumn);
			return value;
		}

		public override void Ox()
		{
			// m is loaded through HandlerHelpers.J before base.Ox loads the columns and prepares
			// the builder.
			m = HandlerHelpers.J(N, cmr, true);
			base.Ox();
		}

		/// <summary>
		/// Builds the JSON request body for an insert or update from the current column values.
		/// Columns used as URL parameters are skipped.
		/// </summary>
		public string A(string operation)
		{
			// Reads the same cell map the builder filled from the statement's SET values.
			RZW<string, ColumnValue> cells = cmv.N();
			JsonPathBuilder json = new JsonPathBuilder();
			KeyWalker keys = cells.q();
			while(keys.Gk())
			{
				// Each cell starts a fresh path "/json/data/", to which the field name or
				// custom_fields/<gid> is appended.
				TextBuilder path = new TextBuilder("/json/data").Gj("/");
				ColumnValue cell = cmv.N().xh((string)keys.GT());
				// Type is taken from the column's data type; the aggregate case below may replace
				// it.
				int type = HandlerHelpers.Yx(cell.d().GetDataType(), JsonValueKindCodes<JsonValueKinds>.afu);
				String value = cell.y();
				// Columns whose "other:urlparam" entry TextHelpers.ux reads as true (default
				// false) are left out of the body.
				if (!TextHelpers.ux(cell.d().GetExtraInfo("other:urlparam"), false))
				{
					string fieldName;
					// A column needs an "other:insert" or "other:update" mapping for this
					// operation (SubTasks' definition gives insert names only, which its update, the
					// task's PUT, sends too). Any operation other than "insert" is reported as
					// "updated" in the message.
					if (TextHelpers.Qk(fieldName = cell.d().GetExtraInfo("other:" + operation)) && (!TextHelpers.uA(cmr, "subtasks") || TextHelpers.Qk(fieldName = cell.d().GetExtraInfo("other:insert"))))
					{
						throw AsanaHandlerErrors.A("400", "The column [{0}] could not be {1}.", new object[] {cell.E(), TextHelpers.uA(operation, "insert") ? "inserted" : "updated"});
					}
					string gid;
					// Columns with no "gid" entry are plain fields at /json/data/<fieldName>.
					// Columns with one are custom fields at /json/data/custom_fields/<gid>; they
					// still need a field name but it is not used in the path.
					if (TextHelpers.Qk(gid = cell.d().GetExtraInfo("gid")))
					{
						path.Gj(fieldName);
						if (!TextHelpers.Qk(cell.d().GetExtraInfo("other:aggregate")) && value != null)
						{
							// Aggregate columns are sent as a one-element JSON array. For example,
							// the value 12 becomes ["12"], and its type is changed to match (NULL stays null).
							value = "[\"" + value + "\"]";
							type = JsonValueKindCodes<JsonValueKinds>.afs;
						}
					}
					else
					{
						path.Gj("custom_fields/").Gj((String) gid);
						// For enum custom fields, look up the id of the option matching the value
						if (TextHelpers.uA(cell.d().GetExtraInfo("type"), "enum"))
						{
							// For example, gid "77" and value "High" look up the extra-info key
							// "77_High", and its result becomes the sent value.
							value = cell.d().GetExtraInfo(gid + "_" + cell.y());
						}
					}
					json.t(path.ToString(), value, type);
				}
			}
			return json.ToString();
		}

	}

	/// <summary>
	/// Base for all Asana.Delete classes
	/// </summary>
	internal abstract class DeleteHandlerBase : QueryHandler, IDeleteHandler, IRowReceiver, IPipelineOperation
	{
		/// <summary>
		/// Source table resolver, set only for DELETE ... SELECT. OT and DL choose their path by
		/// whether it is null.
		/// </summary>
		protected internal SourceTableResolver p = null;
		/// <summary>
		/// Passed to HandlerHelpers.s with A when rows are reported through the resolver path.
		/// </summary>
		protected internal ReportedRows<NamedValues> K = new ReportedRows<NamedValues>();
		/// <summary>
		/// This x hides PushHandlerBase.x. It holds the DELETE ... SELECT source table name, while
		/// OT passes base.x to L.jy.
		/// </summary>
		protected internal string x = null;
		protected internal EvdeFen.Sql.ColumnInfo[] A = null;
		/// <summary>
		/// When true and b is empty, OT reports exactly one affected row.
		/// </summary>
		protected internal bool W = false;

		/// <summary>
		/// Initializes with OT(config) and then runs the delete with OT(); the order is required,
		/// because OT() uses w, L and the request type set during initialization.
		/// </summary>
		public virtual void Da(PipelineItem config)
		{
			this.OT(config);
			this.OT();
		}

		/// <summary>
		/// Runs the full Ox(config) setup, then sets the request type "delete" and path "/" that
		/// OT() hands to L.
		/// </summary>
		public virtual void OT(PipelineItem config)
		{
			Ox(config);
			cmt = "delete";
			cmu = "/";
		}

		public virtual void OT()
		{
			if ((w.GetDelete().GetSelect() != null))
			{
				// For DELETE ... SELECT forms, the source table is resolved through the
				// connection. Any resolve error is rethrown as WrappedException.
				x = w.GetDelete().GetSelect().GetTableName();
				p = ((PushHandlerBase)(this)).T.YO();
				ResolvedTable table;
				try
				{
					// An empty source table name gives a null table, which is still passed to
					// Ok(table).
					table = (TextHelpers.Qk(x) ? null : this.p.H(new EvdeFen.Sql.SqlTable(x)));
				}
				catch (Exception ex)
				{
					throw new WrappedException(ErrorText.J(ex));
				}
				Ok(table);
			}
			else
			{
				Ok();
			}

			// When a request object exists, L receives base.x, cmu and cmt, and u sends the
			// request with this object as the row receiver.
			if (!(this.a == null))
			{
				this.L.jy(base.x);
				this.L.b(cmu);
				this.L.R(cmt);
				u(this.a, I, this, this.L);
			}

			if (!(this.p == null))
			{
				HandlerHelpers.s(A, this.p, this.K);
			}
			else
			{
				// When p is set, rows are reported through HandlerHelpers.s. Otherwise the count is taken from
				// b, and is 1 only when b is empty and W was set.
				if (b.CL() > 0)
				{
					RowCounts.b(N, b.CL());
					RowCounts.u(N, b);
				}
				else
				{
					if (W)
					{
						RowCounts.b(N, 1);
					}
				}
			}
		}

		/// <summary>
		/// Plain DELETE forms must implement this; Ok(table) and OB throw unless overridden.
		/// </summary>
		public abstract void Ok();

		public virtual void Ok(ResolvedTable table)
		{
			throw new ProviderException("Generic Delete", "You must override this method.");
		}

		public virtual void OB(NamedValues result)
		{
			throw new ProviderException("Generic Delete", "You must override this method.");
		}

		/// <summary>
		/// A result goes to OB when a source resolver was set (the DELETE ... SELECT path);
		/// otherwise it goes to Oj.
		/// </summary>
		public virtual void DL(NamedValues result)
		{
			if (!(this.p == null))
			{
				OB(result);
			}
			else
			{
				Oj(result);
			}
		}

		public virtual void Oj(NamedValues result)
		{
			this.N.jU();
		}

		/// <summary>
		/// Returns null, whereas UpsertHandlerBase.De returns "".
		/// </summary>
		public string De()
		{
			string d = null;
			return d;
		}
	}
	/// <summary>
	/// Handler to process Upsert queries.
	/// </summary>
	internal abstract class UpsertHandlerBase : QueryHandler, IPipelineOperation
	{
		/// <summary>
		/// Runs the Ox(config) setup, then the b hook, then HandlerHelpers.p with an empty
		/// output-value map and a new object.
		/// </summary>
		public virtual void Da(PipelineItem config)
		{
			Ox(config);
			b();
			HandlerHelpers.p(config, new RZW<string, UpsertOutputValue>(), new object());
		}

		/// <summary>
		/// Leaves a, cmw and cmv null, so base.Ox skips the answer readers, the OAuth step and the
		/// builder calls.
		/// </summary>
		public override void OC()
		{
		}

		public virtual void b()
		{
		}

		public string De()
		{
			string d = "";
			return d;
		}
	}
	/// <summary>
	/// Shared Structure for Json and XML Operations.
	/// </summary>
	internal class RequestBuilderBase 
	{
		/// <summary>
		/// Table columns set by Pd; d and the criteria extraction look column names up in them.
		/// </summary>
		protected internal TableColumns l = null; 
		/// <summary>
		/// Keys are lower-cased column names. The map holds SET values for inserts and updates and
		/// filter cells from the WHERE clause.
		/// </summary>
		protected internal RZW<string, ColumnValue> e = new RZW<string, ColumnValue>(); //JSON fields & values

		/// <summary>
		/// c is set by g, w by PR, h by PK, cmy by Po, O by PN and Y by PM; cmz holds the string OB
		/// builds.
		/// </summary>
		protected internal SqlStatement c = null;
		protected internal StatementType w;
		protected internal TableInfo h = null;
		protected internal string cmy; // the value inside FROM <this-value>
		protected internal string cmz = null;
		protected internal string O;
		protected internal int Y;

		protected internal bool U = false;
		/// <summary>
		/// Whether to keep columns whose value is null (kept: a NULL the statement gives is sent as null).
		/// </summary>
		private bool includeNullValues = true;
		/// <summary>
		/// A collection of all the Expressions that could not be handled by this
		/// implementation.
		/// </summary>
		protected internal RMp<UnhandledPart> F = new RMp<UnhandledPart>();

		public RequestBuilderBase()
		{
		}

		/// <summary>
		/// Dispatches on the statement type set through PR. Any other type builds nothing and
		/// leaves cmz unchanged.
		/// </summary>
		public virtual void K()
		{
			if ((w == StatementType.SELECT))
			{
				o(c);	
			}
			else
			{
				if ((w == StatementType.INSERT))
				{
					q();	
				}
				else
				{
					if ((w == StatementType.UPDATE))
					{
						b();	
					}
					else
					{
						if ((w == StatementType.DELETE))
						{
							y();	
						}
					}
				}
			}
		}

		/// <summary>
		/// DELETE: only the WHERE clause is read, then OB builds the output. The handled list is
		/// local and is discarded.
		/// </summary>
		public virtual void y()
		{
			if (!(c.GetCriteria() == null))
			{
				RMp<ColumnValue> handled = new RMp<ColumnValue>();
				u(c.GetCriteria(), handled, false);
			}
			this.cmz = OB();
		}

		/// <summary>
		/// UPDATE: WHERE filters first, then the SET values, then OB.
		/// </summary>
		public virtual void b()
		{
			if (!(c.GetCriteria() == null))
			{
				RMp<ColumnValue> handled = new RMp<ColumnValue>();
				u(c.GetCriteria(), handled, false);
			}
			
			R();
			this.cmz = OB();
		}

		/// <summary>
		/// INSERT: only column values, then OB.
		/// </summary>
		public virtual void q()
		{
			R();
			this.cmz = OB();
		}

		public virtual void R()
		{
			this.d(e); //column name is key, row value is value.
		}

		public virtual void d(RZW<string, ColumnValue> cells)
		{
			foreach (var column in c.GetColumns())
			{
				InputValue value = new InputValue();
				if ((column.GetValueExpr() == null))
				{
					// A column without a value expression is skipped; columns after it are still
					// read.
					continue;
				}
				HandlerHelpers.YG((EvdeFen.Sql.SqlValueExpression)column.GetValueExpr(), value);
				// Null values are skipped unless includeNullValues is set (it is, so a column set to
				// NULL is sent as null rather than left out of the body).
				if ((!(value.Q == null)) || includeNullValues)
				{
					ColumnValue cell = new ColumnValue();
					// A column name the table does not have throws a 400 error.
					EvdeFen.Sql.ColumnInfo columnInfo = this.l.R(column.GetColumnName());
					if (columnInfo == null)
						throw AsanaHandlerErrors.A("400", "The column [{0}] does not exist.", new object[] {column.GetColumnName()});
					cell.v(columnInfo.GetColumnName());
					cell.g(columnInfo);
					cell.I((String) value.Q);
					K(cell);
					// Keys are lower-cased, so "Name" and "name" map to one entry.
					cells.c(((string) cell.E().ToLower()), cell);
				}
			}
		}
		/// <summary>
		/// Formats date values as yyyy-MM-dd and datetime values as yyyy-MM-dd'T'HH:mm:ssZ.
		/// </summary>
		public virtual void K(ColumnValue cell)
		{
			// Null values and types other than 5 and 6 are written back unchanged. Type 5 is
			// parsed and formatted with the date pattern, and type 6 with the datetime pattern.
			string val = cell.y();
			int type = cell.d().GetDataType();
			if ((!(val == null)) && ((type == 5) || (type == 6)))
			{
				val = DateValue.l(val, type == 5, true).aL(type == 5 ? "yyyy-MM-dd" : "yyyy-MM-dd'T'HH:mm:ssZ");
			}
			cell.I((String) val);
		}

		/// <summary>
		/// SELECT: column, WHERE, limit, offset and ORDER BY hooks run in that order, then OB. The
		/// statement is cast to SqlQueryStatement, so another statement type throws
		/// InvalidCastException.
		/// </summary>
		public virtual void o(EvdeFen.Sql.SqlStatement statement)
		{
			R(statement.GetColumns());

			if (!(statement.GetCriteria() == null))
			{
				RMp<ColumnValue> handled = new RMp<ColumnValue>();
				u(statement.GetCriteria(), handled, false);
			}
			if (!(((SqlQueryStatement) statement).GetLimitExpr() == null))
			{
				H(((SqlQueryStatement) statement).GetLimitExpr());
			}
			if (!(((SqlQueryStatement) statement).GetOffsetExpr() == null))
			{
				W(((SqlQueryStatement) statement).GetOffsetExpr());
			}
			if (!(((SqlQueryStatement) statement).GetOrderBy() == null))
			{
				foreach (var orderSpec in ((SqlQueryStatement) statement).GetOrderBy())
				{
					b(orderSpec);
				}
			}
			
			cmz = OB();
		}

		/// <summary>
		/// Every build path ends here, so a builder that does not override this throws from K.
		/// </summary>
		public virtual string OB()
		{
			throw new ProviderException("Generic Core", "You must override this method.");
		}

		public virtual void R(SqlCollection<SqlColumn> columns)
		{
			foreach (var column in columns)
			{
				N(column);
			}
		}

		/// <summary>
		/// Accepts every column by default; R ignores the result.
		/// </summary>
		public virtual bool N(SqlColumn column)
		{
			bool handled = true;
			return handled;
		}

		/// <summary>
		/// AND recurses into both sides, with a separate handled list for the left, and is handled
		/// only if both sides are. Any other logical operator goes to M, which does nothing here,
		/// and returns false. Under a NOT every nested comparison is passed as negated, so ar
		/// rejects it and it is recorded in F.
		/// </summary>
		public virtual bool u(SqlConditionNode expression, RMp<ColumnValue> handled, bool negated)
		{
			if ((expression is SqlCondition))
			{
				SqlCondition condition = (SqlCondition)expression;
				SqlLogicalOperator logicOp = condition.GetLogicOp();
				RMp<ColumnValue> leftHandled = new RMp<ColumnValue>();
				bool left = false;
				bool right = false;
				if (logicOp == SqlLogicalOperator.And)
				{
					left = this.u(condition.GetLeft(), leftHandled, negated);
					right = this.u(condition.GetRight(), handled, negated);
				}
				else
				{
					this.M((SqlCondition)expression);
				}
				return (right && left);
			} else if ((expression is SqlConditionNot)) {
				return u(((SqlConditionNot) expression).GetCondition(), handled, true);
			} else {
				SqlCriteria criteria = (SqlCriteria) expression;
				// CONTAINS formulas go to E. Other formulas go to q, which returns false here
				// without recording anything in F.
				if ((criteria.GetLeft() is SqlFormulaColumn)) { // Searching in a custom field list.
					String formulaName = ((String) criteria.GetResolvedLeftName()).ToUpper();
					if (formulaName.Equals("CONTAINS")) {
						return E(criteria);
					} else {
						return q(criteria);
					}
				} else {
					ComparisonType type = criteria.GetOperator();
					InputValue leftValue = new InputValue();
					InputValue rightValue = new InputValue();
					// CUSTOM operators go to the u overload, which returns false here and records
					// nothing in F.
					if (type == EvdeFen.Sql.ComparisonType.CUSTOM)
					{
						return u(criteria, leftValue, rightValue, l, type, "other:internalname", criteria.GetCustomOp());
					}
					else if (HandlerHelpers.y(criteria, leftValue, rightValue, l, type, "other:internalname"))
					{
						return s(type, leftValue, rightValue, negated, expression);
					}
					else
					{
						F.Add(new UnhandledPart(expression, OperationRank.Where));
						return false;
					}
				}
			}
		}

		public virtual void M(EvdeFen.Sql.SqlCondition condition)
		{
		}

		/// <summary>
		/// Extract a left and right value from the provided criteria object.
		/// </summary>
		public virtual bool u(EvdeFen.Sql.SqlCriteria criteria, InputValue leftValue, InputValue rightValue, TableColumns tableInfo, ComparisonType comparison, string nameKey, string customOperator)
		{
			bool handled = false;
			return handled;
		}

		/// <summary>
		/// Example: WHERE name = 'x' on a filterable column that lists this operator stores
		/// e["name"] as a ColumnValue built from both values, the comparison and the column info.
		/// </summary>
		public virtual bool ar(ComparisonType comparison, InputValue leftValue, InputValue rightValue, bool negated)
		{
			bool added = true;
			// A filter is added only when the comparison is not negated, the column is marked
			// filterable and lists this operator as supported. Otherwise the caller records it as unhandled.
			if (!negated && TextHelpers.ux(leftValue.d.GetExtraInfo("other:filterable"), false) && HandlerHelpers.YU(leftValue.d.GetExtraInfo("other:supportedoperators"), comparison))
			{
				e.c(((string) leftValue.d.GetColumnName().ToLower()), new ColumnValue((String)leftValue.Q, (String)rightValue.Q, comparison, leftValue.d));
			} else {
				added = false;
			}
			return added;
		}

		/// <summary>
		/// Records the whole expression in F whenever ar declines it.
		/// </summary>
		public virtual bool s(ComparisonType comparison, InputValue leftValue, InputValue rightValue, bool negated, EvdeFen.Sql.SqlConditionNode expression)
		{
			bool added = ar(comparison, leftValue, rightValue, negated);
			if ((!added))
			{
				F.Add(new UnhandledPart(expression, OperationRank.Where));
			}
			return added;
		}

		public virtual bool q(SqlCriteria criteria)
		{
			return false;
		}

		public virtual bool E(SqlCriteria criteria)
		{
			InputValue leftValue = new InputValue();
			InputValue rightValue = new InputValue();
			SqlCollection<SqlExpression> parameters = ((SqlFormulaColumn) criteria.GetLeft()).GetParameters();
			// The first parameter is the column, looked up by "other:filtername"; the second is
			// the searched value.
			HandlerHelpers.H((SqlGeneralColumn)parameters.Get(0), leftValue, l, "other:filtername");
			HandlerHelpers.YG((SqlValueExpression)parameters.Get(1), rightValue);
			// The right side of the comparison is read as a boolean and defaults to true. A false
			// comparison, such as CONTAINS(...) = false, is passed on as negated.
			bool matches = (TextHelpers.ux((String) ((SqlValueExpression) criteria.GetRight()).GetParameterValue(), true));
			return s(ComparisonType.CONTAINS, leftValue, rightValue, !matches, criteria);
		}

		/// <summary>
		/// Default hooks for ORDER BY, limit and offset accept everything and add nothing.
		/// </summary>
		public virtual bool b(SqlOrderSpec orderSpec)
		{
			return true;
		}

		public virtual bool H(SqlExpression limit)
		{
			bool handled = true;
			return handled;
		}

		public virtual bool W(SqlExpression offset)
		{
			bool handled = true;
			return handled;
		}

		/// <summary>
		/// g, Pd, Po and PR are the setters PushHandlerBase.Ox() uses to prepare the builder.
		/// </summary>
		public void g(EvdeFen.Sql.SqlStatement statement)
		{
			this.c = statement;
		}

		public void Pd(TableColumns tableInfo)
		{
			this.l = tableInfo;
		}

		public virtual void PK(TableInfo tableInfo)
		{
			this.h = tableInfo;
		}

		public void Po(string tableName)
		{
			this.cmy = tableName;
		}

		public void PR(EvdeFen.Sql.StatementType statementType)
		{
			this.w = statementType;
		}

		public virtual void PN(string into)
		{
			this.O = into;
		}

		public virtual void PM(int value)
		{
			this.Y = value;
		}

		/// <summary>
		/// Returns the built string, which is null until a build method has run.
		/// </summary>
		public string d()
		{
			return this.cmz;
		}

		/// <summary>
		/// Returns the map e itself, which QueryHandler.A reads to build the body.
		/// </summary>
		public RZW<string, ColumnValue> N()
		{
			RZW<string, ColumnValue> cells = this.e;
			return cells;
		}

		public RMp<UnhandledPart> E()
		{
			RMp<UnhandledPart> unhandled = this.F;
			return unhandled;
		}

		/// <summary>
		/// t, the two u overloads and d form a chain; each fills one more flag with false.
		/// </summary>
		public static string t(RZW<string, ColumnValue> cells, string[] paths, bool escape, bool appendParameters)
		{
			return u(cells, paths, escape, false, appendParameters);
		}

		public static string u(RZW<string, ColumnValue> cells, string[] paths, bool escape, bool useInternalNames, bool appendParameters)
		{
			return u(cells, paths, escape, useInternalNames, appendParameters, false);
		}

		public static string u(RZW<string, ColumnValue> cells, string[] paths, bool escape, bool useInternalNames, bool appendParameters, bool removeUnmatched)
		{
			return d(cells, paths, escape, useInternalNames, appendParameters, removeUnmatched, false);
		}

		/// <summary>
		/// Turns each cell into a UrlParameter and lets HandlerHelpers.l build the result from
		/// paths. appendParameters adds HandlerHelpers.YO's text and then empties the list.
		/// removeUnmatched deletes from cells each key with no parameter in the list whose g
		/// matches by TextHelpers.uA. With both flags set, the list is already empty, so every cell
		/// is removed.
		/// </summary>
		public static string d(RZW<string, ColumnValue> cells, string[] paths, bool escape, bool useInternalNames, bool appendParameters, bool removeUnmatched, bool sorted)
		{
			RMp<UrlParameter> parameters = new RMp<UrlParameter>();
			// When sorted, cells are added in the order produced by TextHelpers.CP over their names, not in
			// map order.
			if (sorted) {
				// Collects all names, sorts them with TextHelpers.CP, and adds the cells in that
				// order.
				String[] names = new String[cells.A()];
				KeyWalker keys = cells.q();
				int index = 0;
				while(keys.Gk()) {
					String name = (String) keys.GT();
					names[index] = name;
					index++;
				}
				names = ((String[])(TextHelpers.CP(names)));
				for (int f=0;f<names.Length; f++) {
					d(parameters, useInternalNames, cells.xh(names[f]));
				}
			} else {
				KeyWalker keys = cells.q();
				while(keys.Gk())  {
					ColumnValue cell = cells.xh((string) keys.GT());
					d(parameters, useInternalNames, cell);
				}
			}
			string result = HandlerHelpers.l(parameters, paths, useInternalNames, escape);
			if (appendParameters) {
				result = result + HandlerHelpers.YO(parameters, true);
				parameters = new RMp<UrlParameter>();
			}
			if (removeUnmatched)  {
				RMp<string> unmatched = new RMp<string>();
				KeyWalker keys = cells.q();
				while(keys.Gk())  {
					bool missing = true;
					string key = ((string) keys.GT());
					ListWalker<UrlParameter> items = parameters.g();
					try
					{
						while(items.MoveNext())
						{
							UrlParameter item = items.get_Current();
							if(TextHelpers.uA(key, item.g)) {
								missing = false;
								break;
							}
						}
					}
					finally
					{
						if (items != null)
						{
							((IDisposable)items).Dispose();
						}
					}
					if (missing) {
						unmatched.Add(key);
					}
				}
				ListWalker<string> removals = unmatched.g();
				try
				{
					while(removals.MoveNext())  {
						String name = removals.get_Current();
						cells.xz(name);
					}
				}
				finally
				{
					if (removals != null)
					{
						((IDisposable)removals).Dispose();
					}
				}
			}
			return result;
		}

		/// <summary>
		/// A cell without column info uses its own name in both name slots. Otherwise the internal
		/// name replaces the name when requested and set, and the column name is always kept as the
		/// third argument.
		/// </summary>
		private static void d(RMp<UrlParameter> parameters, bool useInternalNames, ColumnValue cell)
		{
			if (cell.d() == null)
			{
				parameters.Add(new UrlParameter(cell.E(), cell.y(), cell.E(), ""));
			}
			else
			{
				string name = cell.E();
				if (useInternalNames)
				{
					string internalName = cell.d().GetExtraInfo("other:internalname");
					if (!TextHelpers.Qk(internalName))
					{
						name = internalName;
					}
				}
				parameters.Add(new UrlParameter(name, cell.y(), cell.d().GetColumnName(), ""));
			}
		}

		public virtual string Pq(RMp<ColumnValue> cells)
		{
			TextBuilder ret = new TextBuilder();
			int count = cells.CL();
			// An empty set yields "", with no "?". For two cells a=1 and b=2, the result is
			// "?a=1&b=2". Only values pass through TextHelpers.QZ, while names are used as given.
			if (count > 0) {
				ret.Gj("?");
			}
			for (int x=0;x<count;x++) {
				// The last item gets no trailing "&".
				String item = cells.Vj(x).E() + "=" + TextHelpers.QZ(cells.Vj(x).y());
				ret.Gj( (x == (count-1)) ? item : item + "&");
			}
			return ret.ToString();
		}
	}
}
