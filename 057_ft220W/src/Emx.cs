/*
 * Validates OAuth settings and builds an authorization URL, runs a configurable chain of row
 * transforms around a follow-on operation, and feeds delimited text into a row parser.
 * TransformOperation is the driver. Transform types are registered per operation with R. hV then
 * picks the transforms that match the "_op" input and calls dw on each, runs the next operation
 * through SI, and calls dY on each once that returns. Rows reach aM, where each transform's dg,
 * MV, dX, MZ and MK hooks decide whether it acts, whether the row counts as handled, and whether
 * later transforms still see it.
 */
using System;
using System.Collections.Generic;

namespace ft220W
{
    /// <summary>
    /// Reads OAuth settings, checks every enumerated option, fills defaults, and writes the
    /// resulting authorization URL plus token, key and (for version 1.0) parameters to the output
    /// item.
    /// </summary>
    internal class OAuthAuthorizationUrlOp: ENJ
	{
		public string Mg()
		{
			return "";
		}

		public void hV(ENQ request)
		{
			ENI settings = request.dS();
			// Passes the request's input item into the settings before anything is read, so the
			// checks below see the caller's values.
			settings.hY(request.dh());
			// An empty OAuthVersion is accepted here and is not given a default.
			if (!(oCm.Ah(settings.hr("OAuthVersion")) || oCm.VU(settings.hr("OAuthVersion"), "1.0") || oCm.VU(settings.hr("OAuthVersion"), "2.0")))
			{
				throw new oCR("OAuthVersion should be set to one of these values: 1.0,2.0");
			}
			// For each option below, an empty value gets a default and a non-empty value must be
			// one of the listed choices. Inside each else branch the value is known to be
			// non-empty, so only list membership decides.
			if (oCm.Ah(settings.hr("SignMethod")))
			{
				settings.Tf("SignMethod", "HMAC-SHA1");
			}
			else
			{
				if (!(oCm.Ah(settings.hr("SignMethod")) || oCm.VU(settings.hr("SignMethod"), "HMAC-SHA1") || oCm.VU(settings.hr("SignMethod"), "HMAC-SHA256") || oCm.VU(settings.hr("SignMethod"), "RSA-SHA1") || oCm.VU(settings.hr("SignMethod"), "PLAINTEXT")))
				{
					throw new oCR("SignMethod should be set to one of these values: HMAC-SHA1,RSA-SHA1,PLAINTEXT");
				}
			}
			if (oCm.Ah(settings.hr("ResponseType")))
			{
				settings.Tf("ResponseType", "CODE");
			}
			else
			{
				if (!(oCm.Ah(settings.hr("ResponseType")) || oCm.VU(settings.hr("ResponseType"), "CODE") || oCm.VU(settings.hr("ResponseType"), "IMPLICIT")))
				{
					throw new ENT("OAuth", "ResponseType should be set to one of these values: CODE,IMPLICIT");
				}
			}
			if (oCm.Ah(settings.hr("CallbackUrl")))
			{
				settings.Tf("CallbackUrl", "http://127.0.0.1/");
			}
			if (oCm.Ah(settings.hr("timeout")))
			{
				settings.Tf("timeout", "60");
			}
			if (oCm.Ah(settings.hr("proxy_auto")))
			{
				settings.Tf("proxy_auto", "FALSE");
			}
			else
			{
				if (!(oCm.Ah(settings.hr("proxy_auto")) || oCm.VU(settings.hr("proxy_auto"), "TRUE") || oCm.VU(settings.hr("proxy_auto"), "FALSE")))
				{
					throw new oCR("proxy_auto should be set to one of these values: TRUE,FALSE");
				}
			}
			// The setting name comes from NmQ. A null result throws through NoRaz instead of
			// looking up a null key.
			if (oCm.Ah(settings.hr(((string)(dnam_ossl.bfw.NmQ(3562098568042526497L, 5456192974719010329L)) ?? throw dnam_ossl.bfw.NoRaz()))))
			{
				settings.Tf("proxy_authscheme", "BASIC");
			}
			else
			{
				if (!(oCm.Ah(settings.hr(((string)(dnam_ossl.bfw.NmQ(3562098568042526497L, 5456192974719010329L)) ?? throw dnam_ossl.bfw.NoRaz()))) || oCm.VU(settings.hr(((string)(dnam_ossl.bfw.NmQ(3562098568042526497L, 5456192974719010329L)) ?? throw dnam_ossl.bfw.NoRaz())), "BASIC") || oCm.VU(settings.hr(((string)(dnam_ossl.bfw.NmQ(3562098568042526497L, 5456192974719010329L)) ?? throw dnam_ossl.bfw.NoRaz())), "DIGEST") || oCm.VU(settings.hr(((string)(dnam_ossl.bfw.NmQ(3562098568042526497L, 5456192974719010329L)) ?? throw dnam_ossl.bfw.NoRaz())), "PROPRIETARY") || oCm.VU(settings.hr(((string)(dnam_ossl.bfw.NmQ(3562098568042526497L, 5456192974719010329L)) ?? throw dnam_ossl.bfw.NoRaz())), "NONE") || oCm.VU(settings.hr(((string)(dnam_ossl.bfw.NmQ(3562098568042526497L, 5456192974719010329L)) ?? throw dnam_ossl.bfw.NoRaz())), "NTLM") || oCm.VU(settings.hr(((string)(dnam_ossl.bfw.NmQ(3562098568042526497L, 5456192974719010329L)) ?? throw dnam_ossl.bfw.NoRaz())), "NEGOTIATE")))
				{
					throw new oCR("proxy_authscheme should be set to one of these values: BASIC,DIGEST,PROPRIETARY,NONE,NTLM,NEGOTIATE");
				}
			}
			if (oCm.Ah(settings.hr("proxy_ssltype")))
			{
				settings.Tf("proxy_ssltype", "AUTO");
			}
			else
			{
				if (!(oCm.Ah(settings.hr("proxy_ssltype")) || oCm.VU(settings.hr("proxy_ssltype"), "AUTO") || oCm.VU(settings.hr("proxy_ssltype"), "ALWAYS") || oCm.VU(settings.hr("proxy_ssltype"), "NEVER") || oCm.VU(settings.hr("proxy_ssltype"), "TUNNEL")))
				{
					throw new oCR("proxy_ssltype should be set to one of these values: AUTO, ALWAYS, NEVER, TUNNEL");
				}
			}
			if (oCm.Ah(settings.hr("firewall_type")))
			{
				settings.Tf("firewall_type", "NONE");
			}
			else
			{
				if (!(oCm.Ah(settings.hr("firewall_type")) || oCm.VU(settings.hr("firewall_type"), "NONE") || oCm.VU(settings.hr("firewall_type"), "TUNNEL") || oCm.VU(settings.hr("firewall_type"), "SOCKS4") || oCm.VU(settings.hr("firewall_type"), "SOCKS5")))
				{
					throw new oCR("firewall_type should be set to one of these values: NONE,TUNNEL,SOCKS4,SOCKS5");
				}
			}
			// These calls run after all defaults are filled, so they see complete settings. If
			// dEm.D then reports true, the method returns before any URL or output item is
			// produced.
			Ega.i(request, settings);
			dEm.R(settings);
			if (dEm.D(settings))
			{
				return;
			}
			// The required-attribute checks run only after the early return above.
			if (oCm.Ah(settings.hr("OAuthAuthorizationUrl")))
			{
				throw new ENT("OAuthOps", "The attribute OAuthAuthorizationUrl is required by GetUserAuthorizationURL.");
			}
			// Either OAuthClientId or client_id satisfies this; the error is raised only when both
			// are empty.
			if (oCm.Ah(settings.hr("OAuthClientId")) && oCm.Ah(settings.hr("client_id")))
			{
				throw new ENT("OAuthOps", "The attribute OAuthClientId is required by GetUserAuthorizationURL.");
			}
			doo oauth = doo.UO(settings);
			oauth.UA(request);
			dQh defaultParams = oauth.vn();
			// User-supplied "OAuthParam:*" entries take precedence over the defaults from vn().
			// For example, defaults {scope: a, state: b} and user {scope: x} merge to {scope: x,
			// state: b}. The map is created lazily, so when there are no defaults and no user
			// entries, PF receives null.
			dQh extraParams = oCm.IE(settings, "OAuthParam:*");
			dQw paramKeys = defaultParams.v();
			while (paramKeys.VI())
			{
				if (extraParams == null)
				{
					extraParams = new dQh();
				}
				object key = paramKeys.eZ();
				if (!extraParams.ContainsKey(key))
				{
					extraParams.i(key, defaultParams.Q(key));
				}
			}
			oauth.PF(extraParams);
			// The true flag differs from the false passed by OAuthAuthorizeOp; the returned string
			// becomes the "url" output field.
			string url = dEm.E(oauth, request, true);
			request.TI("url", url);
			// AuthToken and AuthKey are written only when non-empty.
			if (!oCm.Ah(oauth.vg()))
			{
				request.TI("AuthToken", oauth.vg());
			}
			if (!oCm.Ah(oauth.vp()))
			{
				request.TI("AuthKey", oauth.vp());
			}
			// Equals is an exact, case-sensitive match, so an empty or differently cased version
			// skips this block.
			if (settings.hr("OAuthVersion").Equals("1.0"))
			{
				dQw keys = oauth.vn().v();
				while (keys.VI())
				{
					string name = (string)keys.eZ();
					// A name with a colon after its first character is cut to the text after the
					// first colon, e.g. "OAuthParam:foo" becomes "foo", and is then re-prefixed as
					// "OAuthParam:foo". The value is looked up by the cut name.
					if (name.IndexOf(':') > 0)
					{
						name = dEU.s(name, name.IndexOf(':') + 1);
					}
					request.TI("OAuthParam:" + name, (string)oauth.vn().Q(name));
				}
			}
			// Commits the output item built by the TI calls above.
			request.dq();
		}
	}
	/// <summary>
	/// Checks raw request inputs directly, requires authorize_url and client_id, then builds the
	/// OAuth object from the request and fills defaults on it. Unlike the settings-based operation,
	/// validation happens before defaults, and an empty value passes every list check.
	/// </summary>
	internal class OAuthAuthorizeOp: ENJ
	{
		public string Mg()
		{
			return "";
		}
		
		public void hV(ENQ request)
		{
			if (oCm.Ah(request.aq("authorize_url")))
			{
				throw new oCR("authorize_url is required");
			}
			if (oCm.Ah(request.aq("client_id")))
			{
				throw new oCR("client_id is required");
			}
			if (!(oCm.Ah(request.aq("version")) || oCm.VU(request.aq("version"), "1.0") || oCm.VU(request.aq("version"), "2.0")))
			{
				throw new oCR("version should be set to one of these values: 1.0,2.0");
			}
			if (!(oCm.Ah(request.aq("sign_method")) || oCm.VU(request.aq("sign_method"), "HMAC-SHA1") || oCm.VU(request.aq("sign_method"), "RSA-SHA1") || oCm.VU(request.aq("sign_method"), "PLAINTEXT")))
			{
				throw new oCR("sign_method should be set to one of these values: HMAC-SHA1,RSA-SHA1,PLAINTEXT");
			}
			if (!(oCm.Ah(request.aq("grant_type")) || oCm.VU(request.aq("grant_type"), "Code") || oCm.VU(request.aq("grant_type"), "Implicit")))
			{
				throw new oCR("grant_type should be set to one of these values: Code,Implicit");
			}
			if (!(oCm.Ah(request.aq("proxy_auto")) || oCm.VU(request.aq("proxy_auto"), "TRUE") || oCm.VU(request.aq("proxy_auto"), "FALSE")))
			{
				throw new oCR("proxy_auto should be set to one of these values: TRUE,FALSE");
			}
			if (!(oCm.Ah(request.aq((string)(dnam_ossl.bfw.NmQ(3562098574377777391L, 8438276795042246552L) ?? throw dnam_ossl.bfw.NoRaz()))) || oCm.VU(request.aq((string)(dnam_ossl.bfw.NmQ(3562098574377777391L, 8438276795042246552L)) ?? throw dnam_ossl.bfw.NoRaz()), "BASIC") || oCm.VU(request.aq((string)(dnam_ossl.bfw.NmQ(3562098574377777391L, 8438276795042246552L)) ?? throw dnam_ossl.bfw.NoRaz()), "DIGEST") || oCm.VU(request.aq((string)(dnam_ossl.bfw.NmQ(3562098574377777391L, 8438276795042246552L)) ?? throw dnam_ossl.bfw.NoRaz()), "PROPRIETARY") || oCm.VU(request.aq((string)(dnam_ossl.bfw.NmQ(3562098574377777391L, 8438276795042246552L)) ?? throw dnam_ossl.bfw.NoRaz()), "NONE") || oCm.VU(request.aq((string)(dnam_ossl.bfw.NmQ(3562098574377777391L, 8438276795042246552L)) ?? throw dnam_ossl.bfw.NoRaz()), "NTLM") || oCm.VU(request.aq((string)(dnam_ossl.bfw.NmQ(3562098574377777391L, 8438276795042246552L)) ?? throw dnam_ossl.bfw.NoRaz()), "NEGOTIATE")))
			{
				throw new oCR("proxy_authscheme should be set to one of these values: BASIC,DIGEST,PROPRIETARY,NONE,NTLM,NEGOTIATE");
			}
			if (!(oCm.Ah(request.aq("proxy_ssltype")) || oCm.VU(request.aq("proxy_ssltype"), "AUTO") || oCm.VU(request.aq("proxy_ssltype"), "ALWAYS") || oCm.VU(request.aq("proxy_ssltype"), "NEVER") || oCm.VU(request.aq("proxy_ssltype"), "TUNNEL")))
			{
				throw new oCR("proxy_ssltype should be set to one of these values: AUTO, ALWAYS, NEVER, TUNNEL");
			}
			if (!(oCm.Ah(request.aq("firewall_type")) || oCm.VU(request.aq("firewall_type"), "NONE") || oCm.VU(request.aq("firewall_type"), "TUNNEL") || oCm.VU(request.aq("firewall_type"), "SOCKS4") || oCm.VU(request.aq("firewall_type"), "SOCKS5")))
			{
				throw new oCR("firewall_type should be set to one of these values: NONE,TUNNEL,SOCKS4,SOCKS5");
			}
			// Defaults are applied to the built object after validation, so they are never checked
			// against the lists above.
			doo oauth = doo.Ut(request);
			if (oCm.Ah(oauth.B()))
			{
				oauth.G("1.0");
			}
			if (oCm.Ah(oauth.vS()))
			{
				oauth.G("");
			}
			if (oCm.Ah(oauth.vK()))
			{
				oauth.PU("CODE");
			}
			if (oCm.Ah(oauth.gz()))
			{
				oauth.UP("FALSE");
			}
			if (oCm.Ah(oauth.pv()))
			{
				oauth.UB("BASIC");
			}
			if (oCm.Ah(oauth.py()))
			{
				oauth.UF("AUTO");
			}
			if (oCm.Ah(oauth.gB()))
			{
				oauth.JA("NONE");
			}
			// The string returned here is discarded and no output item is committed.
			dEm.E(oauth, request, false);
		}
	}
	/// <summary>
	/// Maps each row onto a mirror of the table's columns. The map is built from the first row's
	/// column-index map and the query statement, then applied to every row with oYo.k.
	/// </summary>
	internal class MirrorTransform: TransformBase
	{
		public override void dw(ENQ request)
		{
			string tableName = request.aq("transform:tableName");
			query = (EvdeFen.Sql.SqlParser)request.aK("query");
			// dw resets initialized, so each request rebuilds the mirror map from its own first
			// row.
			columns = oYo.H(request, tableName);
			mirrorMap = new dQh();
			initialized = false;
		}

		public override void dX(ENI row)
		{
			// The mapping needs a row's index map, which is first available here rather than in
			// dw.
			if (!initialized)
			{
				oYo.P((dQh)((object)row.dK()), columns, query.GetStatement(), mirrorMap, "other:mirror");
				initialized = true;
			}
			oYo.k((dQh)((object)row.dK()), (dQo)((object)row.dZ()), mirrorMap);
		}
		private osa columns = new osa();
		private EvdeFen.Sql.SqlParser query;
		private dQh mirrorMap;
		private bool initialized;
	}
	/// <summary>
	/// Default transform hooks. aM calls dg on every row it reaches, runs dX only when MV is true,
	/// treats the row as handled when MZ is true, and stops later transforms when MK is true. dw
	/// runs before the next operation and dY after it.
	/// </summary>
	internal abstract class TransformBase: Emw
	{
		/// <summary>
		/// Neither stops processing nor claims rows as handled.
		/// </summary>
		public TransformBase() : this(false, false)
		{
		}

		public TransformBase(bool stopsProcessing, bool handlesOutput)
		{
			this.stopsProcessing = stopsProcessing;
			this.handlesOutput = handlesOutput;
		}

		public virtual void dY(ENQ request)
		{
		}

		public virtual void dw(ENQ request)
		{
		}

		public virtual void dg(ENI row)
		{
		}

		public virtual bool MV()
		{
			return true;
		}

		public virtual bool MK()
		{
			return stopsProcessing;
		}

		public virtual bool MZ()
		{
			return handlesOutput;
		}

		public abstract void dX(ENI row);
		private bool stopsProcessing;
		private bool handlesOutput;
	}
	/// <summary>
	/// Turns the first row into a name-to-index map and attaches that map to every row via hJ. It
	/// runs only when the "header" input is set. MZ and MK are true only for the header row, so
	/// that row is not emitted and later transforms skip it.
	/// </summary>
	internal class HeaderTransform: TransformBase
	{
		public override void dw(ENQ request)
		{
			hasHeader = oCm.bH(request.aq("header"), false);
			pushDummy = oCm.bH(request.aq("transform:pushdummy"), false);
			columnIndexes = new dQh();
			nameCounts = new dQh();
			fillMissingColumns = false;
			respectCase = oCm.bH(request.aq("transform:respectcase"), false);
		}

		public override void dX(ENI row)
		{
			// The map is empty only before the first row of a request, because dw replaces it.
			if (columnIndexes.R() == 0)
			{
				isHeaderRow = true;
				int index = 0;
				// "rows@next" takes index 0, so real columns start at 1; the post-increment stores
				// 0 and leaves index at 1.
				columnIndexes.i("rows@next", (object)index++);
				object value;
				foreach (object item in row.dZ())
				{
					value = item;
					if (value != null && value is string)
					{
						value = oCm.qh(oCm.qj((string)value));
					}
					// Null or empty names use GetEmptyColumnName, which returns "" here. AddColumn
					// then de-duplicates them, so the second empty header becomes "1".
					if (value == null || value is string && ((string)value).Length == 0)
					{
						AddColumn(GetEmptyColumnName(index), index++);
					}
					else
					{
						// A list value expands into several columns, each taking the next index.
						if (value is dQo)
						{
							foreach (object name in (dQo)value)
							{
								AddColumn((string)name, index++);
							}
							continue;
						}
						AddColumn((string)value, index++);
					}
				}
			}
			else
			{
				// Any row after the header clears pushDummy, so dY pushes its dummy row only when
				// no data row came through.
				isHeaderRow = false;
				pushDummy = false;
			}
			// The count includes the "rows@next" entry. fillMissingColumns is false after dw
			// unless a subclass sets it; if set, extra cells get names from GetMissingColumnName
			// by position.
			if (columnIndexes.R() < row.dZ().Count && fillMissingColumns)
			{
				for (int missing = columnIndexes.R(); missing < row.dZ().Count; missing++)
				{
					AddColumn(GetMissingColumnName(missing), missing);
				}
			}
			row.hJ(columnIndexes);
		}

		protected internal virtual string GetMissingColumnName(int index)
		{
			return null;
		}
		protected internal bool fillMissingColumns;
		/// <summary>
		/// Duplicate detection is case-insensitive even when respectCase keeps the stored name's
		/// case. Headers "id","id","id" map to "id","id1","id2".
		/// </summary>
		private void AddColumn(string name, int index)
		{
			if (!respectCase)
			{
				name = name.ToLower();
			}
			if (nameCounts.ContainsKey((object)name.ToLower()))
			{
				int count = (int)nameCounts.Q(name.ToLower());
				string uniqueName = MakeUniqueName(name, count);
				// Skips suffixes already taken. With headers "a","a1","a", the third tries "a1",
				// finds it used, and settles on "a2"; the counts for "a" and "a2" become 3.
				while (nameCounts.ContainsKey((object)uniqueName.ToLower()))
				{
					uniqueName = MakeUniqueName(name, ++count);
				}
				columnIndexes.i(uniqueName, (object)index);
				nameCounts.i(name.ToLower(), (object)(count + 1));
				nameCounts.i(uniqueName.ToLower(), (object)(count + 1));
			}
			else
			{
				columnIndexes.i(name, (object)index);
				nameCounts.i(name.ToLower(), (object)1);
			}
		}

		private string MakeUniqueName(string name, int count)
		{
			return name + count;
		}

		protected internal virtual string GetEmptyColumnName(int index)
		{
			return "";
		}

		public override bool MV()
		{
			return hasHeader;
		}

		public override bool MZ()
		{
			return isHeaderRow;
		}

		public override bool MK()
		{
			return isHeaderRow;
		}

		/// <summary>
		/// Pushes one "a" per map entry, "rows@next" included, through dd().hf.
		/// </summary>
		public override void dY(ENQ request)
		{
			if (pushDummy)
			{
				dQo dummy = new dQo();
				for (int index = 0; index < columnIndexes.Count; index++)
				{
					dummy.Add("a");
				}
				request.dd().hf(dummy);
			}
		}
		private dQh columnIndexes;
		private dQh nameCounts;
		private bool respectCase;
		private bool hasHeader;
		private bool pushDummy;
		private bool isHeaderRow;
	}
	/// <summary>
	/// Rewrites values in columns whose extra info marks them as currency, passing each non-empty
	/// value through oCm.fR.
	/// </summary>
	internal class CurrencyTransform: TransformBase
	{
		public override void dw(ENQ request)
		{
			foreach (EvdeFen.Sql.ColumnInfo column in oYo.P(request, tableName))
			{
				if (oCm.bH(column.GetExtraInfo("iscurrency"), false))
				{
					currencyColumns.Add(column.GetColumnName());
				}
			}
		}

		public override void dX(ENI row)
		{
			using (dQl<string> enumerator = currencyColumns.t())
			{
				while (enumerator.MoveNext())
				{
					string name = enumerator.Current;
					if (!oCm.Ah(row.hr(name)))
					{
						row.Tf(name, oCm.fR(row.hr(name)));
					}
				}
			}
		}
		private dQC<string> currencyColumns = new dQC<string>();
		private string tableName;
	}
	/// <summary>
	/// Collects columns whose data type code is 7, 8 or 15, and hands each non-empty value to Rp
	/// with "%" and an empty string.
	/// </summary>
	internal class PercentageTransform: TransformBase
	{
		public override void dw(ENQ request)
		{
			foreach (EvdeFen.Sql.ColumnInfo column in oYo.P(request, request.aq("tablename")))
			{
				int dataType = column.GetDataType();
				if (dataType == 7 || dataType == 8 || dataType == 15)
				{
					percentageColumns.Add(column.GetColumnName());
				}
			}
		}

		public override void dX(ENI row)
		{
			using (dQl<string> enumerator = percentageColumns.t())
			{
				while (enumerator.MoveNext())
				{
					string name = enumerator.Current;
					string value = row.hr(name);
					if (!oCm.Ah(value))
					{
						row.Tf(name, oCm.Rp(value, "%", ""));
					}
				}
			}
		}
		private dQC<string> percentageColumns = new dQC<string>();
	}
	/// <summary>
	/// Infers column names and types from scanned rows and, in dY, writes one output item per
	/// detected column. The base(false, true) call makes it claim every row it processes, so
	/// TransformOperation does not emit those rows itself.
	/// </summary>
	internal class SchemaDetectionTransform: TransformBase
	{
		public SchemaDetectionTransform() : base(false, true)
		{
		}

		public override void dw(ENQ request)
		{
			okm options = new okm();
			options.B = oCm.bH(request.aq("PercentageToDecimal"), false);
			string culture = request.aq("culture");
			if (!oCm.Ah(culture))
			{
				options.Y = culture;
			}

			string dateFormats = ((EvdeFen.Sql.IDataConnection)request.aK("connection")).GetConnectionProperty("PreferredDateFormats");
			if (!oCm.Ah(dateFormats))
			{
				options.c = oCm.Vf(dateFormats, true);
			}

			detector = new okg(options);
			// Defaults to 100 rows; MV compares against this.
			rowScanDepth = oCm.bC(request.aq("RowScanDepth"), 100);
			rowCount = 0;
			tableName = request.aq("TableName");
			useSimpleNames = oCm.bH(request.aq("UseSimpleNames"), false);
			primaryKey = oCm.bj(request.aq("PrimaryKey"), "");
			typeDetectionScheme = request.aq("TypeDetectionScheme");
			namesByIndex = new dQB<int, string>();
			indexesByName = new dQB<string, int>();
		}

		/// <summary>
		/// Counts every row reaching this transform, including rows past the scan depth.
		/// </summary>
		public override void dg(ENI row)
		{
			this.rowCount++;
		}

		/// <summary>
		/// Only names present in the row's index map and non-empty are recorded. Both lookups are
		/// kept so dY can order columns by index or find a name's index.
		/// </summary>
		public override void dX(ENI row)
		{
			foreach (string name in row.de())
			{
				if (row.dK().ContainsKey((object)name) && !oCm.Ah(name))
				{
					int index = (int)row.dK()[(object)name];
					indexesByName.R(name, index);
					namesByIndex.R(index, name);
					detector.n(name, row.hr(name));
				}
			}
		}

		/// <summary>
		/// dg increments before MV is checked, so with depth 100, rows 1 through 100 are scanned
		/// and row 101 (count 101) is not.
		/// </summary>
		public override bool MV()
		{
			return this.rowCount <= rowScanDepth;
		}

		public override void dY(ENQ request)
		{
			// A pending output row with values is scanned as well before columns are written.
			if (request.dd().dZ().Count > 0)
			{
				this.dX(request.dd());
			}
			// The key column is written first at ordinal 1. If detection never saw it, it is
			// created as a string column.
			if (!oCm.Ah(primaryKey))
			{
				oka keyColumn = detector.C().A(primaryKey);
				if (keyColumn == null)
				{
					keyColumn = new oka(primaryKey);
					keyColumn.x("string");
				}
				WriteColumn(request, keyColumn, 1);
			}
			// Skips "rows@next" and the key, which was already written. The else branch takes
			// names from the detector and uses each name's recorded index as its ordinal.
			if (preserveOrder)
			{
				for (int index = 0; index < namesByIndex.y(); index++)
				{
					string name = namesByIndex.A(index);
					if (!oCm.VU(name, "rows@next") && !oCm.VU(name, primaryKey) && name != null)
					{
						WriteColumn(request, detector.C().A(name), index);
					}
				}
			}
			else
			{
				foreach (string name in oCm.qg(detector.D().x()))
				{
					if (!oCm.VU(name, "rows@next") && !oCm.VU(name, primaryKey))
					{
						WriteColumn(request, detector.C().A(name), indexesByName.A(name));
					}
				}
			}
		}

		private void WriteColumn(ENQ request, oka column, int ordinal)
		{
			this.EmitColumn(request, column, ordinal, true);
		}

		/// <summary>
		/// Clears the output item, fills one column description, and commits it when commit is
		/// true.
		/// </summary>
		protected internal virtual void EmitColumn(ENQ request, oka column, int ordinal, bool commit)
		{
			request.dd().hX(null);
			// Scheme "none" forces every type to string. After that, "unknown" becomes string, and
			// "currency" becomes decimal flagged by other:iscurrency.
			string dataType = oCm.VU(typeDetectionScheme, "none") ? "string" : column.E();
			// With UseSimpleNames, the display name is derived from the internal name and
			// usedNames; other:internalname keeps the internal name either way.
			string columnName = (useSimpleNames ? oCm.A((IList<string>)usedNames, oCm.AL(column.W()), true) : column.W());
			// A column whose name equals PrimaryKey is forced to ordinal 1 and marked as key.
			if (oCm.VU(columnName, primaryKey))
			{
				request.TI("ColumnName", columnName);
				ordinal = 1;
				request.TI("IsKey", "true");
			}
			else
			{
				request.TI("IsKey", "false");
			}
			request.TI("Ordinal", string.Concat((object)ordinal));
			request.TI("other:Ordinal", string.Concat((object)ordinal));
			request.TI("ColumnName", columnName);
			request.TI("TableName", tableName);
			request.TI("other:internalname", column.W());
			if (dEU.R(dataType, "unknown"))
			{
				dataType = "string";
			}
			else
			{
				if (dEU.R(dataType, "currency"))
				{
					dataType = "decimal";
					request.TI("other:iscurrency", "true");
				}
			}
			request.TI("DataTypeName", dataType);
			request.TI("IsReadOnly", "false");
			request.TI("Description", "autogenerated.");
			if (commit)
			{
				request.dq();
			}
		}
		private bool preserveOrder;
		private okg detector;
		private dQB<int, string> namesByIndex;
		private int rowScanDepth;
		private int rowCount;
		private string tableName;
		private string primaryKey;
		private bool useSimpleNames;
		private string typeDetectionScheme;
		private dQB<string, int> indexesByName;
		private dQC<string> usedNames = new dQC<string>();
	}
	/// <summary>
	/// Drops empty rows unless "showemptyrows" is set. An empty row (no names from de()) makes MV,
	/// and through it MZ, true, so the row is claimed and never emitted; the base(true, true) stop
	/// flag keeps later transforms from seeing it.
	/// </summary>
	internal class EmptyRowTransform: TransformBase
	{
		protected internal bool isEmptyRow;
		protected internal bool showEmptyRows;

		public override void dw(ENQ request)
		{
			showEmptyRows = oCm.bH(request.aq("showemptyrows"), false);
		}

		public override void dg(ENI row)
		{
			isEmptyRow = row.de().Length == 0;
		}

		public override void dX(ENI row)
		{
		}

		public override bool MV()
		{
			return isEmptyRow && !showEmptyRows;
		}

		public override bool MZ()
		{
			return MV();
		}

		public EmptyRowTransform() : base(true, true)
		{
		}
	}
	/// <summary>
	/// Remembers the key attribute of rows at or beyond the page size and, after the next
	/// operation, hands the page provider a URL carrying the last key.
	/// </summary>
	internal class PagingTransform: TransformBase
	{
		public override void dw(ENQ request)
		{
			keyAttribute = oCm.bj(request.aq("KeyAttr"), "Id");
			urlParam = request.aq("UrlParam");
			this.rowCount = 0;
			// Defaults to -1, which makes count >= pageSize true from the first row.
			pageSize = oCm.bC(request.aq(PageSizeKey), -1);
			// A single-row request starts with pageComplete false until dg runs.
			pageComplete = !oCm.bH(request.aq("isSingleRow"), false);
		}

		public override void dg(ENI row)
		{
			int count = ++this.rowCount;
			// With pageSize 50, rows 1 to 49 leave MV false, and row 50 onward records lastKey.
			this.pageComplete = count >= pageSize;
		}

		public override void dX(ENI row)
		{
			lastKey = row.hr(keyAttribute);
		}

		public override void dY(ENQ request)
		{
			string url = request.aq("url");
			if (!oCm.Ah(lastKey))
			{
				// The parameter is matched only in "&name=" form. For "/items?a=1&after=5&b=2"
				// with lastKey 9, the value is replaced, giving "/items?a=1&after=9&b=2". Without
				// a match the text is appended, so "/items?a=1" becomes "/items?a=1&after=9".
				string param = "&" + urlParam + "=";
				int position = url.IndexOf(param);
				string nextUrl = ((string)(dnam_ossl.bfw.NmQ(3562098449822086767L, 7388988286157669911L)) ?? throw dnam_ossl.bfw.NoRaz());
				if (position > 0)
				{
					int valueEnd = url.IndexOf('&', position + param.Length);
					nextUrl = dEU.L(url, 0, position + param.Length) + lastKey + (valueEnd < 0 ? "" : url.Substring(valueEnd));
				}
				else
				{
					nextUrl = url + param + lastKey;
				}
				((TER)request.aK("pageprovider")).Mq(nextUrl);
			}
		}

		public override bool MV()
		{
			return pageComplete;
		}
		internal bool pageComplete = true;
		private string lastKey;
		private string keyAttribute;
		private string urlParam;
		private int pageSize;
		private int rowCount;
		private static string PageSizeKey = "transform:pageSize";
	}
	/// <summary>
	/// Converts values of columns with data type code 6, keyed by lowercased output name or column
	/// name, from a number to oCo.B's string form.
	/// </summary>
	internal class TimestampTransform: TransformBase
	{
		public override void dw(ENQ request)
		{
			foreach (EvdeFen.Sql.ColumnInfo column in oYo.H(request, request.aq("query:table")).i())
			{
				string columnName = column.GetColumnName();
				if (column.GetDataType() == 6)
				{
					timestampColumns.Add(oCm.Ah(column.GetExtraInfo("other:OutputName")) ? columnName.ToLower() : column.GetExtraInfo("other:OutputName").ToLower());
				}
			}
		}

		public override void dX(ENI row)
		{
			foreach (string name in timestampColumns)
			{
				string value = row.hr(name);
				if (!oCm.Ah(value))
				{
					// long.Parse throws FormatException or OverflowException on text that is not a
					// 64-bit integer.
					value = oCo.B(long.Parse(value), true).ToString();
				}
				// Writes back every listed column, including empty values unchanged.
				row.Tf(name, value);
			}
		}
		private dQT<string> timestampColumns = new dQT<string>();
	}
	internal class TransformOperation: ENJ, Esa
	{
		public TransformOperation()
		{
		}

		/// <summary>
		/// Order matters: E chooses transforms, dw initialises each, SI runs the next operation,
		/// and dY runs on each after it finishes.
		/// </summary>
		public virtual void hV(ENQ request)
		{
			this.currentRequest = request;
			E();
			dQl<Emw> enumerator = transforms.t();
			try
			{
				while (enumerator.MoveNext())
				{
					enumerator.Current.dw(this.currentRequest);
				}
			}
			finally
			{
				if (enumerator != null)
				{
					((IDisposable)enumerator).Dispose();
				}
			}
			SI();
			enumerator = transforms.t();
			try
			{
				while (enumerator.MoveNext())
				{
					enumerator.Current.dY(request);
				}
			}
			finally
			{
				if (enumerator != null)
				{
					((IDisposable)enumerator).Dispose();
				}
			}
		}

		/// <summary>
		/// Passes this object as the Esa argument; aM is its per-row entry. Without a nextOperation
		/// a subclass must override this.
		/// </summary>
		public virtual void SI()
		{
			if (nextOperation == null)
			{
				throw ErrorFactory.G("You must override this method.");
			}
			this.currentRequest.bS(nextOperation, this.currentRequest.dh(), (Esa)this);
		}

		/// <summary>
		/// Transforms run in registration order. A transform after an MK stop does not get dg for
		/// that row. If no transform claims the row, it is optionally copied into the output item
		/// and committed.
		/// </summary>
		public void aM(ENI row)
		{
			bool handled = false;
			using (dQl<Emw> enumerator = transforms.t())
			{
				while (enumerator.MoveNext())
				{
					Emw transform = enumerator.Current;
					transform.dg(row);
					if (transform.MV())
					{
						transform.dX(row);
						if (transform.MZ())
						{
							handled = true;
						}
						if (transform.MK())
						{
							break;
						}
					}
				}
			}
			if (!handled)
			{
				if (copyItemToOutput)
				{
					SchemaRowHelpers.y(row, this.currentRequest.dd());
				}
				this.currentRequest.dq();
			}
		}

		protected internal ENQ currentRequest;
		private TransformOperation.OperationType operation;
		private ENJ nextOperation;
		/// <summary>
		/// Registration order sets run order; the id comes from x() on the id list.
		/// </summary>
		public void R(System.Type transformType, TransformOperation.OperationType operationType)
		{
			int id = transformIds.x();
			transformTypes.R(id, transformType);
			transformOperations.R(id, operationType);
			transformIds.Add(id);
		}

		private dQB<int, System.Type> transformTypes = new dQB<int, System.Type>();
		private dQB<int, TransformOperation.OperationType> transformOperations = new dQB<int, TransformOperation.OperationType>();
		private dQT<int> transformIds = new dQT<int>();
		private dQC<Emw> transforms = new dQC<Emw>();

		/// <summary>
		/// Derives the operation from the "_op" input only while none is set. A type already
		/// present in transforms is not added again, so repeated hV calls do not duplicate
		/// transforms.
		/// </summary>
		public void E()
		{
			if (operation == TransformOperation.OperationType.None)
			{
				W(this.currentRequest.dh().hr("_op"));
			}
			foreach (int id in transformIds)
			{
				if (transformOperations.A(id).Equals(operation) && AppliesTo(operation))
				{
					object[] existing = transforms.x();
					if (!SchemaRowHelpers.W(existing, transformTypes.A(id)))
					{
						transforms.Add((Emw)SchemaRowHelpers.E(transformTypes.A(id)));
					}
				}
			}
			copyItemToOutput = oCm.bH(this.currentRequest.aq("copyitemtooutputitem"), false);
		}

		private bool AppliesTo(TransformOperation.OperationType operationType)
		{
			// Select-registered transforms are skipped when oYo.Eo reports true for the request;
			// other operations always apply.
			return !operationType.Equals(TransformOperation.OperationType.Select) || !oYo.Eo(this.currentRequest);
		}

		/// <summary>
		/// Any op matching none of the names sets None.
		/// </summary>
		public void W(string op)
		{
			if (oCm.RR(op, "select", true))
			{
				operation = TransformOperation.OperationType.Select;
			}
			else
			{
				if (oCm.RR(op, "insert", true))
				{
					operation = TransformOperation.OperationType.Insert;
				}
				else
				{
					if (oCm.RR(op, "update", true))
					{
						operation = TransformOperation.OperationType.Update;
					}
					else
					{
						if (oCm.RR(op, "listviews", true))
						{
							operation = TransformOperation.OperationType.ListViews;
						}
						else
						{
							if (oCm.RR(op, "listtables", true))
							{
								operation = TransformOperation.OperationType.ListTables;
							}
							else
							{
								if (oCm.RR(op, "listcolumns", true))
								{
									operation = TransformOperation.OperationType.ListColumns;
								}
								else
								{
									operation = TransformOperation.OperationType.None;
								}
							}
						}
					}
				}
			}
		}
		private bool copyItemToOutput;

		public string Mg()
		{
			return "";
		}

		public enum OperationType
		{
			None = 0,
			Select = 1,
			Update = 2,
			Insert = 3,
			ListViews = 5,
			ListTables = 6,
			ListColumns = 7
		}
	}
	/// <summary>
	/// Applies internal-name mapping to a row's column-index map. It runs only until the first
	/// mapping unless alwaysMap is set.
	/// </summary>
	internal class InternalNameTransform: TransformBase
	{
		public override void dw(ENQ request)
		{
			tableName = request.aq("transform:tableName");
			this.columns = oYo.D((EvdeFen.Sql.IDataConnection)(oXN)request.aK("connection"), tableName);
		}

		public override void dX(ENI row)
		{
			oYo.F((dQh)((object)row.dK()), this.columns, "other:internalname");
			mapped = true;
		}

		public override bool MV()
		{
			if (alwaysMap)
			{
				return true;
			}
			return !mapped;
		}
		protected internal osa columns;
		protected internal bool mapped;
		private bool alwaysMap;
		protected internal string tableName;
	}
	/// <summary>
	/// Configures a delimited-text parser from request options the first time df runs, then
	/// forwards text chunks and sources to it. SN finishes parsing and wraps any exception in ENT
	/// with code "300".
	/// </summary>
	internal class DelimitedTextParser: ResponseSinkBase
	{
		private opR parser;

		public override void dJ(string text)
		{
		}

		public override void df(ENQ request)
		{
			string delimiter = oCm.bj(request.aq("Delimiter"), ",");
			bool trimSpaces = oCm.bH(request.aq("TrimSpaces"), false);
			string rowDelimiter = request.aq("RowDelimiter");
			string quoteChar = oCm.bj(request.aq("QuoteChar"), "\"");
			// The default escape '\0', and '\0' from QuoteChar "NONE", leave that character unset.
			string quoteEscapeChar = oCm.bj(request.aq("QuoteEscapeChar"), "\0");
			bool ignoreComments = oCm.bH(request.aq("IgnoreCommentsAtStartOfFile"), true);
			if (oCm.VU(oCm.bj(request.aq("QuoteChar"), "\""), "NONE"))
			{
				quoteChar = "\0";
			}
			// The parser is built once; later df calls do not change its settings.
			if (parser == null)
			{
				parser = new opR((opd)new opT(request), delimiter, trimSpaces, rowDelimiter);
				parser.A(ignoreComments);
				// Only the first character of each option is used.
				parser.j(quoteChar[0]);
				parser.W(quoteEscapeChar[0]);
			}
		}

		public override void da(object data)
		{
			if (data is opd source)
			{
				parser.E(source);
			}
		}

		public override void SU()
		{
		}

		public override void cI(char[] buffer, int offset, int count)
		{
			parser.cb(buffer, offset, count);
		}

		public override void SN()
		{
			try
			{
				parser.SJ();
			}
			catch (System.Exception ex)
			{
				throw new ENT("300", oCm.qR(ex), ex);
			}
		}
	}
}
