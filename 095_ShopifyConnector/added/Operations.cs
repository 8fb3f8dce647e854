using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace EvdeFen.Novus.Datasync {
	/// <summary>An operation that deletes the rows of a statement.</summary>
	internal interface isc {
	}
}

namespace EvdeFen.Sql.JsonLiquid {
	/// <summary>A value a script computes.</summary>
	internal class ioo {
	}
}

namespace ShopifyConnector {
	/// <summary>
	/// The base of the part's statement operations. Initialize takes the context (s, BaseContext), its connection (n,
	/// Session), its statement (ckk, Command) and table (Q, EntityName), and gives the request builder (M, SqlBuilder)
	/// the statement and the table's columns. The delete operations keep their request here: its URL (Y), method (u),
	/// path separator (ckl), body (ckm), repeat path (G), settings (c) and the rows it gave (ckn); P runs it.
	/// </summary>
	internal class ConnectionBase {
		protected internal IRequestContext s;
		protected internal ConnectionInfo n;
		protected internal SqlParser ckk;
		protected internal string Q;
		protected internal SqlBuilderBase M;
		protected internal string u;
		protected internal string ckl;
		protected internal object ckm;
		protected internal string G;
		protected internal string Y;
		protected internal RequestSpec c = new RequestSpec();
		protected internal ItemList<DataRecord> ckn = new ItemList<DataRecord>();

		protected internal IRequestContext BaseContext {
			get { return s; }
		}

		protected internal ConnectionInfo Session {
			get { return n; }
		}

		protected internal SqlParser Command {
			get { return ckk; }
		}

		protected internal string EntityName {
			get { return Q; }
		}

		protected internal SqlBuilderBase SqlBuilder {
			get { return M; }
		}

		public virtual void Initialize(IRequestContext context) {
			s = context;
			n = (ConnectionInfo)context.Wr("connection");
			ckk = (SqlParser)context.Wr("query");
			Q = ckk != null && ckk.GetStatement() != null && ckk.GetStatement().GetTableName() != null ? ckk.GetStatement().GetTableName() : context.Wv("tableName");
			if (M != null && ckk != null) {
				M.Setup(ckk, ColumnInfoHelper.eO(n, Q));
			}
			ValidateOperation();
		}

		public virtual void ValidateOperation() {
		}

		/// <summary>Sends the request with the body; each row of its answer at the repeat path goes to the handler.</summary>
		protected internal void P(object body, string repeatPath, IRowHandler handler, RequestSpec spec) {
			DataRecord request = s.WH();
			StringUtil.Le(s.Wr(), request, false);
			request.vr("url", spec.Url);
			request.vr("requesttype", spec.Method);
			request.vr("postdata", body == null ? null : body.ToString());
			request.vr("repeatElementXPath", repeatPath);
			s.kv(new ShopifyRestRequest(), request, handler);
		}
	}

	/// <summary>The URL (YX), path separator (c) and method (V) of a request an operation sends.</summary>
	internal class RequestSpec {
		internal string Url;
		internal string Separator;
		internal string Method;

		public void YX(string url) {
			Url = url;
		}

		public void c(string separator) {
			Separator = separator;
		}

		public void V(string method) {
			Method = method;
		}
	}

	/// <summary>
	/// The operation that lists a table's columns (input "tablename"): the columns of its script (OH names the script of
	/// a table, else table.rsd in Location), then those OE adds (u); each column is pushed as a row (ColumnName,
	/// DataTypeName, IsKey, IsReadOnly, Description, ColumnSize and its extra information), after QE saw it. o tells
	/// whether the table takes custom fields (IncludeCustomFields and a table OH names), e is free for the subclass.
	/// </summary>
	internal abstract class TableBase : ConnectionBase, IActionHandler {
		protected internal ItemList<MetaFieldDefinition> u = new ItemList<MetaFieldDefinition>();
		protected internal bool o;
		protected internal bool e;

		public abstract StringMap OH();

		public abstract void OE();

		public abstract void QE(DataRecord row);

		/// <summary>The script that defines the table's columns.</summary>
		public string ScriptOf(string table) {
			return (string)OH().X(table) ?? table + ".rsd";
		}

		public void Qg(IRequestContext context) {
			Initialize(context);
			Q = context.Wv("tablename");
			StringMap scripts = OH();
			o = ColumnInfoHelper.QW(context) && scripts.ContainsKey(Q);
			TableScript script = TableScript.Read(n, ScriptOf(Q));
			if (script != null) {
				foreach (MetaFieldDefinition column in script.Columns) {
					u.Add(column);
				}
			}
			OE();
			foreach (MetaFieldDefinition column in u) {
				TableScript.Describe(column, context.WO());
				QE(context.WO());
				context.Wx();
			}
		}
	}

	/// <summary>
	/// The base of the OAuth connectors: ConfigureConnection (ks) takes the connection and the settings record (h, t) and
	/// BeginExecution (kx) readies a request's settings: the properties registered with L are copied, the scheme set
	/// (Ov) and the shop's address written (SetShopUrl). F and x are the OAuth client's id and secret, G and A the
	/// addresses to authorize and to get a token at, ckh the way the token is sent. Signing in through a browser (the
	/// OAuth scheme without an OAuthAccessToken) is not built here and is refused.
	/// </summary>
	internal abstract class AuthenticatedConnectorBase {
		public enum AuthMode {
			Header,
			OAuth
		}

		protected internal string F;
		protected internal string x;
		protected internal bool cki;
		protected internal IDataConnection h;
		protected internal DataRecord t;
		protected internal AuthMode ckh;
		protected internal string G;
		protected internal string A;
		private readonly List<string> copied = new List<string>();

		public virtual void ConfigureConnection(IRequestContext context, IDataConnection connection, DataRecord settings) {
			h = connection;
			t = settings;
		}

		public virtual void BeginExecution(IRequestContext context, IDataConnection connection, DataRecord settings) {
			h = connection;
			t = settings;
			foreach (string name in copied) {
				t.vr(name, h.GetConnectionProperty(Op(name)));
			}
			Ov();
			if (StringUtil.xy(h.GetConnectionProperty("AuthScheme"), "OAuth") && StringUtil.wy(h.GetConnectionProperty("OAuthAccessToken"))) {
				throw new ApiException("OAuth", "Signing in with OAuth through a browser is not available here; give the OAuthAccessToken, or an AccessToken with AuthScheme=AccessToken.");
			}
			SetShopUrl();
		}

		public virtual void ks(IRequestContext context, IDataConnection connection, DataRecord settings) {
			ConfigureConnection(context, connection, settings);
		}

		public virtual void kx(IRequestContext context, IDataConnection connection, DataRecord settings) {
			BeginExecution(context, connection, settings);
		}

		public virtual void Ov() {
		}

		public virtual void SetShopUrl() {
		}

		protected internal virtual string Op(string key) {
			return key;
		}

		protected internal virtual string vY(string instanceUrl, bool authorizeUrl) {
			return instanceUrl;
		}

		/// <summary>Checks that the connection gives the property (when required).</summary>
		protected internal void kD(string name, bool required, bool copy) {
			if (required && StringUtil.wy(h.GetConnectionProperty(name))) {
				throw new ApiException("MissingProperty", "The connection property '{0}' is required.", name);
			}
		}

		/// <summary>Registers a property whose value each request's settings get.</summary>
		protected internal void L(string name, bool required) {
			copied.Add(name);
		}
	}

	/// <summary>The OAuth operation GetOAuthAccessToken: signing in through a browser is not built here.</summary>
	internal class iZe : IActionHandler {
		public void Qg(IRequestContext context) {
			throw new ApiException("OAuth", "GetOAuthAccessToken is not available here; give the OAuthAccessToken, or an AccessToken with AuthScheme=AccessToken.");
		}
	}

	/// <summary>The OAuth operation GetOAuthAuthorizationURL: signing in through a browser is not built here.</summary>
	internal class iZN : IActionHandler {
		public void Qg(IRequestContext context) {
			throw new ApiException("OAuth", "GetOAuthAuthorizationURL is not available here; give the OAuthAccessToken, or an AccessToken with AuthScheme=AccessToken.");
		}
	}
}
