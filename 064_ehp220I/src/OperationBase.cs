/*
 * Turns a parsed SQL statement into Cosmos DB REST calls and turns the replies into result and
 * schema rows. L must run first: it loads the connection and options into the fields, fixes the
 * request date, the endpoint and the separator, and for SELECT, INSERT, UPDATE or DELETE loads the
 * table columns and builds the StatementAnalyzer cqt that later calls depend on. The request
 * methods v, N and FindSchemaRid copy the options, add a token from W and a partition key header
 * from J, and run a RequestBuilder through the context, with ms resetting the request flags around
 * each call. Aggregates are folded row by row through Y or c into a map that b emits as one row; V
 * and G gather column names or detected types and emit them as schema rows through X; M fills the
 * status columns of a write result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data;
using System.Text;
using EvdeFen.Sql;
using Microsoft.VisualBasic.CompilerServices;
using System.Data.CData.CosmosDB;
using CData;
using System.Security.Cryptography;
using CData.Local;



#pragma warning disable 109

namespace ehp220I
{
	/// <summary>
	/// Holds per-operation state set by L and shared by the request, aggregate and schema methods,
	/// so one instance serves one statement at a time.
	/// </summary>
	internal class OperationBase
	{
		/// <summary>
		/// The operation context; every request and every emitted row goes through it, and ms reads
		/// it, so L assigns it before calling ms.
		/// </summary>
		protected internal OperationContext crb;
		protected internal NamedValues crc;
		/// <summary>
		/// Connection whose properties drive settings, the catalog name and the date format used by
		/// N.
		/// </summary>
		protected internal ProviderDataConnection crd;
		/// <summary>
		/// Parsed statement; L only takes it from the context when it has not already been set.
		/// </summary>
		protected internal EvdeFen.Sql.SqlParser cre;
		protected internal string crf;
		protected internal string crg;
		/// <summary>
		/// Request settings rebuilt by ms; v and N add flags to it after ms has run.
		/// </summary>
		protected internal RequestSettings a;
		/// <summary>
		/// Table of the statement, set in L and used by LoadTableInfo and N.
		/// </summary>
		protected internal EvdeFen.Sql.SqlTable n;
		/// <summary>
		/// Governs whether G uses the types collected in cqs; L clears it only when
		/// typeDetectionScheme matches None.
		/// </summary>
		protected internal bool cqx;
		protected internal bool cqy;
		/// <summary>
		/// Row scan depth from rowScanDepth, 100 when FS.SS falls back to its default.
		/// </summary>
		protected internal int cra;
		protected internal string C;
		protected internal string cri;
		protected internal string crh;
		protected internal string crj;
		protected internal string t;
		protected internal string crk;
		protected internal string crn;
		/// <summary>
		/// Built by LoadTableInfo; Y, c, v and N call it, so they need a statement that reached
		/// LoadTableInfo.
		/// </summary>
		protected internal StatementAnalyzer cqt;
		protected internal EvdeFen.Sql.StatementType cqv;
		/// <summary>
		/// Column info for the table, used for aggregate types in Accumulate and for the collection
		/// rid in N.
		/// </summary>
		protected internal TableColumns cqu;
		/// <summary>
		/// Builds a fresh map from function name to a category label: mathematical, type_checking,
		/// string or arrays; "document" is listed under string.
		/// </summary>
		public static yzR<string, string> i()
		{
			yzR<string, string> dictionary = new yzR<string, string>();
			dictionary.V("abs", "mathematical");
			dictionary.V("ceiling", "mathematical");
			dictionary.V("floor", "mathematical");
			dictionary.V("exp", "mathematical");
			dictionary.V("log", "mathematical");
			dictionary.V("log10", "mathematical");
			dictionary.V("round", "mathematical");
			dictionary.V("trunc", "mathematical");
			dictionary.V("sqrt", "mathematical");
			dictionary.V("square", "mathematical");
			dictionary.V("power", "mathematical");
			dictionary.V("sign", "mathematical");
			dictionary.V("acos", "mathematical");
			dictionary.V("asin", "mathematical");
			dictionary.V("atan", "mathematical");
			dictionary.V("atn2", "mathematical");
			dictionary.V("cos", "mathematical");
			dictionary.V("cot", "mathematical");
			dictionary.V("degrees", "mathematical");
			dictionary.V("pi", "mathematical");
			dictionary.V("radians", "mathematical");
			dictionary.V("sin", "mathematical");
			dictionary.V("tan", "mathematical");
			dictionary.V("is_array", "type_checking");
			dictionary.V("is_bool", "type_checking");
			dictionary.V("is_null", "type_checking");
			dictionary.V("is_number", "type_checking");
			dictionary.V("is_object", "type_checking");
			dictionary.V("is_string", "type_checking");
			dictionary.V("is_defined", "type_checking");
			dictionary.V("is_primitive", "type_checking");
			dictionary.V("length", "string");
			dictionary.V("concat", "string");
			dictionary.V("substring", "string");
			dictionary.V("startswith", "string");
			dictionary.V("endswith", "string");
			dictionary.V("contains", "string");
			dictionary.V("index_of", "string");
			dictionary.V("left", "string");
			dictionary.V("right", "string");
			dictionary.V("ltrim", "string");
			dictionary.V("rtrim", "string");
			dictionary.V("lower", "string");
			dictionary.V("upper", "string");
			dictionary.V("replace", "string");
			dictionary.V("replicate", "string");
			dictionary.V("reverse", "string");
			dictionary.V("array_length", "arrays");
			dictionary.V("array_contains", "arrays");
			dictionary.V("array_concat", "arrays");
			dictionary.V("array_slice", "arrays");
			dictionary.V("document", "string");
			return dictionary;
		}
		/// <summary>
		/// A null field yields the empty string; otherwise the field goes through AQz.M and then
		/// FS.yK with "/" and the separator h, the same FS.yK form X applies to the partition key
		/// name.
		/// </summary>
		public static string N(string field)
		{
			string result = ((field == null) ? "" : FS.yK(AQz.M(field, 1), "/", h.ToString()));
			return result;
		}
		/// <summary>
		/// Splits name on the separator h and rebuilds it with delim. Segments flagged by FS.rb are
		/// wrapped as [segment]; segments where FS.yy finds a space are wrapped as ["segment"] and
		/// appended with no delimiter before them; all others get delim only when something is
		/// already in the builder.
		/// </summary>
		public static string u(string name, string delim)
		{
			StringBuilder stringBuilder = new StringBuilder();
			string[] array = FS.Vo(name, h);
			string[] array2 = array;
			foreach (string text in array2)
			{
				if (!FS.rb(text))
				{
					if (FS.yy(text, " ", false))
					{
						stringBuilder.Append("[\"").Append(text).Append("\"]");
						continue;
					}
					if (stringBuilder.Length != 0)
					{
						stringBuilder.Append(delim);
					}
					stringBuilder.Append(text);
				}
				else
				{
					stringBuilder.Append("[").Append(text).Append("]");
				}
			}
			string result = stringBuilder.ToString();
			return result;
		}
		/// <summary>
		/// Passes format through FS.yK with "T" and "'T'".
		/// </summary>
		public static string o(string format)
		{
			string result = FS.yK(format, "T", "'T'");
			return result;
		}
		/// <summary>
		/// Must be called before any other instance method; it fills the fields those methods read.
		/// </summary>
		public void L(OperationContext context)
		{
			crb = context;
			// The connection and, when not preset, the parser come from named context entries.
			crd = (ProviderDataConnection)context.wp("connection");
			if (cre == null)
			{
				cre = (EvdeFen.Sql.SqlParser)context.wp("query");
			}
			crc = context.wm();
			// crb is already assigned above, which ms needs because it stores the settings on crb.
			ms(context);
			AzO.f = "result";
			FS.yt(context.ww(), crc, false);
			ConnectionSettingsValidator.R(crd, crc);
			// t becomes the x-ms-date header for every request; when FS.iS holds for HTTPTestFile
			// it comes from NS.o(), otherwise from a fixed literal parsed with the given pattern.
			t = (FS.iS(crd.GetConnectionProperty("HTTPTestFile")) ? NS.o().A() : NS.e("1970-01-01T00:00:00", "yyyy-MM-dd'T'HH:mm:ss", true).A()).ToString();
			// Registers the error message, error code and retry paths and the retry code from the
			// static constructor for replies read as json.
			FS.V(crc, errorMessagePaths, errorCodePaths, retryCodePaths, retryCodes, "EQUALS", null, null, "json");
			crk = crc.wD("AccountEndpoint");
			// A trailing slash is dropped so that later joins such as crk + "/dbs" do not produce
			// a double slash.
			if (crk.EndsWith("/"))
			{
				crk = AQz.W(crk, 0, crk.Length - 1);
			}
			// Only when FS.iS holds for scope and authscheme does not match AccountKey is a scope
			// built from the endpoint.
			if (FS.iS(crd.GetConnectionProperty("scope")) && !FS.SG("AccountKey", crd.GetConnectionProperty("authscheme")))
			{
				crc.Uw("scope", crk + "/.default offline_access");
			}
			cqx = !FS.SG(crc.wD("typeDetectionScheme"), "None");
			cra = FS.SS(crc.wD("rowScanDepth"), 100);
			crl = FS.Su(crc.wD("calculateAggregates"), true);
			crf = FS.Sa(crc.wD("consistencyLevel"), "");
			// h is static, so this changes the separator for every OperationBase and for the
			// static helpers N and u; an empty setting makes the indexer throw
			// IndexOutOfRangeException.
			h = crc.wD("SeparatorCharacter")[0];
			cqy = FS.Su(crc.wD("SetPartitionKeyAsPK"),true);
			cqz = FS.Su(crc.wD("UseRidAsPK"),true);
			// The key column name follows UseRidAsPK: "_rid" when cqz is set, else "id".
			crn = (cqz ? "_rid" : "id");
			// Stored procedures, and statements whose type is SP, skip the table setup, leaving n,
			// cqu and cqt unset.
			if (cre != null && !cre.IsStoredProcedure())
			{
				cqv = cre.GetStatementType();
				if (cqv != EvdeFen.Sql.StatementType.SP)
				{
					// Statements whose columns P flags are rejected here, depending on what crd.nO
					// returns for FlattenObjects.
					if (crd.nO("FlattenObjects", true) && P(cre.GetStatement().GetColumns()))
					{
						throw BBB.i("500", "Cannot flatten JSON expressions or array creation. Set FlattenObjects property to 'true' in order to execute this query.");
					}
					n = cre.GetStatement().GetTable();
					// Only SELECT, INSERT, UPDATE and DELETE load table info; any other type
					// throws Nc.
					if (IsSupported(cqv))
					{
						LoadTableInfo();
						return;
					}
					throw new Nc("500", "Not a valid statement type.");
				}
			}
		}
		/// <summary>
		/// When FS.iS holds for the _schemaRid connection property the rid is looked up by name
		/// through FindSchemaRid, otherwise that property value is returned as is.
		/// </summary>
		public string f(string ns)
		{
			string result;
			if (FS.iS(crd.GetConnectionProperty("_schemaRid")))
			{
				result = FindSchemaRid(ns);
			}
			else
			{
				result = crd.GetConnectionProperty("_schemaRid");
			}
			return result;
		}
		/// <summary>
		/// Lists the account's databases with a signed GET on /dbs and returns the _rid of the
		/// first entry whose id matches ns under FS.SG.
		/// </summary>
		private string FindSchemaRid(string ns)
		{
			NamedValues options = crb.wm();
			FS.yt(crc, options, false);
			options.Uw("token", o("GET", "", "dbs"));
			options.Uw("x-ms-date", t.ToString());
			options.Uw("repeatelementxpath", "/json/Databases");
			options.Uw("requesttype", "GET");
			options.Uw("url", crk + "/dbs");
			NamedValues[] array = crb.aF((IOperation)new RequestBuilder(), options);
			// An empty listing and a listing with no matching id both throw, with different
			// messages.
			if (array.Length == 0)
			{
				throw BBB.i("500", "The requested document, does not exist.");
			}
			NamedValues[] array2 = array;
			foreach (NamedValues database in array2)
			{
				string value = database.wD("id");
				if (FS.SG(value, ns))
				{
					string result = database.wD("_rid");
					return result;
				}
			}
			throw BBB.i("500", "Schema '{0}' does not exist.", ns);
		}
		/// <summary>
		/// A dotted name that the catalog cannot resolve is cut at its first dot and cqw is set;
		/// undotted or resolvable names are returned unchanged.
		/// </summary>
		public string x(string tableName)
		{
			string result;
			if (tableName.Contains("."))
			{
				EvdeFen.Sql.TableInfo tableInfo = null;
				try
				{
					// A lookup failure with Nc is swallowed and treated like a null result.
					tableInfo = CatalogLookups.i(crd, tableName, false);
				}
				catch (Nc)
				{
				}
				if (tableInfo == null)
				{
					cqw = true;
					// For "Orders.Items" IndexOf gives 6, so AQz.W receives the name, 0 and 6.
					result = AQz.W(tableName, 0, tableName.IndexOf("."));
					return result;
				}
			}
			result = tableName;
			return result;
		}
		/// <summary>
		/// Uses the connection options in crc and the fixed date t, so L must have run.
		/// </summary>
		public string o(string verb, string resourceid, string restype)
		{
			string result = W(crc, verb, resourceid, restype, t);
			return result;
		}
		/// <summary>
		/// AccountKey with tokenType resource returns the key itself; AccountKey otherwise signs
		/// the request; every other scheme needs oauthaccesstoken and builds an aad token from it.
		/// </summary>
		public static string W(NamedValues opset, string verb, string resourceLink, string resType, string xMsDate)
		{
			string result;
			if (FS.SG(opset.wD("authscheme"), "AccountKey"))
			{
				if (FS.SG(opset.wD("tokenType"), "resource"))
				{
					result = opset.wD("AccountKey");
				}
				else
				{
					try
					{
						// The verb is passed through FS.Sa together with the requesttype option,
						// and any signing error is rethrown through BBB.i with code 500.
						result = o(FS.Sa(verb, opset.wD("requesttype")), resourceLink, resType, opset.wD("AccountKey"), xMsDate);
					}
					catch (Exception ex)
					{
						throw BBB.i("500", FS.rP(ex));
					}
				}
			}
			else
			{
				string text = opset.wD("oauthaccesstoken");
				// A missing access token stops the request before any call is made.
				if (FS.iS(text))
				{
					throw BBB.i("500", "You must either provide the OAuthAccessToken or set InitiateOAuth to GETANDREFRESH to get one.");
				}
				result = FS.iW(FS.Vf("type={0}&ver={1}&sig={2}", new string[] { "aad", "1.0", text }));
			}
			return result;
		}
		/// <summary>
		/// Builds a payload of lower-cased verb, lower-cased resource type, the resource link as
		/// given and the lower-cased date, each ended by a newline plus one more trailing newline,
		/// runs it through the Nix instance keyed from the account key, and formats the result as a
		/// master token.
		/// </summary>
		public static string o(string verb, string resourceLink, string resourceType, string key, string xMsDate)
		{
			Nix hmac = new Nix();
			hmac.H(false);
			hmac.f(13);
			hmac.N(AGm.G(FS.rj(key)));
			string payload = FS.Vf("{0}\n{1}\n{2}\n{3}\n{4}\n", new string[] { verb.ToLower(), resourceType.ToLower(), resourceLink, xMsDate.ToLower(), "" });
			hmac.P(FS.rj(payload));
			hmac.f();
			string text = FS.fd(hmac.N());
			return FS.iW(FS.Vf("type={0}&ver={1}&sig={2}", new string[] { "master", "1.0", text }));
		}
		/// <summary>
		/// Emits one row holding each aggregate alias and its value; the parameter crl hides the
		/// bool field of the same name.
		/// </summary>
		public void b(OperationContext crl, yzR<SqlFormulaColumn, string> result)
		{
			AQh keys = result.c();
			while (keys.pQ())
			{
				SqlFormulaColumn sqlFormulaColumn = (SqlFormulaColumn)keys.pI();
				string alias = sqlFormulaColumn.GetAlias();
				string text = result.R(sqlFormulaColumn);
				// A value flagged by FS.iS is written as null rather than as text.
				crl.am(alias, FS.iS(text) ? null : text);
			}
			crl.wy();
		}
		/// <summary>
		/// Row form of c: each aggregate's J() value is looked up in values to find its position in
		/// row, and the key column value comes from the position of keyColumn, which H sets.
		/// </summary>
		public void Y(yzR<SqlFormulaColumn, string> result, AQc values, AQD row)
		{
			AQU<StatementAnalyzer.Gd> aggregates = cqt.P();
			string value = (string)row.d((int)values.N(keyColumn));
			for (int i = 0; i < aggregates.x(); i++)
			{
				StatementAnalyzer.Gd item = aggregates.R(i);
				string text = item.J();
				SqlColumn sqlColumn = item.S();
				int seqNo = (int)values.N(text);
				string text2 = (string)row.d(seqNo);
				Accumulate(result, sqlColumn, text2, value);
			}
		}
		/// <summary>
		/// Named-value form of Y: each aggregate's J() value and keyColumn are read as names from
		/// elem.
		/// </summary>
		public void c(yzR<SqlFormulaColumn, string> result, NamedValues elem)
		{
			AQU<StatementAnalyzer.Gd> aggregates = cqt.P();
			for (int i = 0; i < aggregates.x(); i++)
			{
				StatementAnalyzer.Gd item = aggregates.R(i);
				string text = item.J();
				SqlColumn column = item.S();
				string text2 = elem.wD(text);
				Accumulate(result, column, text2, elem.wD(keyColumn));
			}
		}
		/// <summary>
		/// Folds one value into the running result for COUNT, MAX, MIN or SUM; columns that are not
		/// SqlFormulaColumn and other function names leave result unchanged.
		/// </summary>
		private void Accumulate(yzR<SqlFormulaColumn, string> result, SqlColumn column, string row, string autokey)
		{
			if ((object)column is SqlFormulaColumn)
			{
				string text = null;
				SqlFormulaColumn sqlFormulaColumn = (SqlFormulaColumn)(object)column;
				SqlExpression sqlExpression = sqlFormulaColumn.GetParameters().Get(0);
				// The type comes from cqu for a named argument; "*" or a non-column argument gets
				// 16.
				if (sqlExpression is SqlGeneralColumn)
				{
					text = ((SqlGeneralColumn)(object)sqlExpression).GetColumnName();
				}
				int num;
				if (text != null && !FS.SG(text, "*"))
				{
					num = cqu.aa(text);
				}
				else
				{
					num = 16;
				}
				string columnName = sqlFormulaColumn.GetColumnName();
				string text2 = result.R(sqlFormulaColumn);
				row = FS.Sa(row, "");
				// When FS.SS of the key value gives 0, the value is blanked before it is folded
				// in.
				if (FS.SS(autokey, -1) == 0)
				{
					row = "";
				}
				if (FS.SG(columnName, "COUNT"))
				{
					// COUNT adds the incoming value to the stored one through FS.SV rather than
					// adding one per row.
					long value = FS.SV(text2, 0L) + FS.SV(row, 0L);
					result.V(sqlFormulaColumn, value.ToString());
				}
				else if (FS.SG(columnName, "MAX"))
				{
					// GetTypeName calls 11 integer and 8 double; those are compared through FS.SS
					// and FS.f, every other type through FS.VS. The first value seen is always
					// stored.
					if (num == 11)
					{
						if (text2 == null || FS.SS(row, 0) > FS.SS(text2, 0))
						{
							result.V(sqlFormulaColumn, row);
						}
					}
					else if (num == 8)
					{
						if (text2 == null || FS.f(row, 0.0) > FS.f(text2, 0.0))
						{
							result.V(sqlFormulaColumn, row);
						}
					}
					else if (text2 == null || FS.VS(row, text2) > 0)
					{
						result.V(sqlFormulaColumn, row);
					}
				}
				else if (FS.SG(columnName, "MIN"))
				{
					if (num == 11)
					{
						if (text2 == null || FS.SS(row, 0) < FS.SS(text2, 0))
						{
							result.V(sqlFormulaColumn, row);
						}
					}
					else if (num == 8)
					{
						if (text2 == null || FS.f(row, 0.0) < FS.f(text2, 0.0))
						{
							result.V(sqlFormulaColumn, row);
						}
					}
					else if (text2 == null || FS.VS(row, text2) < 0)
					{
						result.V(sqlFormulaColumn, row);
					}
				}
				else if (FS.SG(columnName, "SUM"))
				{
					// SUM stays empty while both the stored and the incoming value are empty; type
					// 8 is summed as double, every other type as long.
					if ((text2 == null || FS.SG(text2, "")) && FS.SG(row, ""))
					{
						result.V(sqlFormulaColumn, "");
					}
					else if (num == 8)
					{
						double value2 = FS.f(text2, 0.0) + FS.f(row, 0.0);
						result.V(sqlFormulaColumn, value2.ToString());
					}
					else
					{
						long value3 = FS.SV(text2, 0L) + FS.SV(row, 0L);
						result.V(sqlFormulaColumn, value3.ToString());
					}
				}
			}
		}
		/// <summary>
		/// Needs n set by L; the table name goes through x so a dotted name the catalog cannot
		/// resolve is looked up by its first part.
		/// </summary>
		private void LoadTableInfo()
		{
			cqu = CatalogLookups.S(crb, crd.GetCatalogName(), n.GetSchema(), x(n.GetName()));
			// A JsonData column marked OTHER:IsRawJsonDoc triggers CatalogLookups.Y for the table.
			if (cqu.d("JsonData") && FS.Su(cqu.sp("JsonData", "OTHER:IsRawJsonDoc"), false))
			{
				CatalogLookups.Y(crb, n.GetName(), true);
			}
			cqt = new StatementAnalyzer(cre.GetStatement(), cre.GetStatementType(), cqu);
			cqt.J(cqz);
		}
		/// <summary>
		/// Flags a column list containing a literal column or a name with a comma.
		/// </summary>
		protected internal bool P(SqlCollection<SqlColumn> columns)
		{
			foreach (SqlColumn current in columns)
			{
				if (current is LiteralColumn || current.GetColumnName().Contains(","))
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// s maps column names to row positions and must be assigned before this runs, since lock
		/// on null throws ArgumentNullException.
		/// </summary>
		public void V(AQD row, AQc colset, bool detectTypes)
		{
			if (detectTypes)
			{
				lock (s)
				{
					AQh keys = AFB.cx(s);
					while (keys.pQ())
					{
						string key = (string)keys.pI();
						int num = (int)s.N(key);
						// Positions past the end of a shorter row are skipped.
						if (num >= row.A())
						{
							continue;
						}
						object value = row.d(num);
						string text = "";
						if (value is string)
						{
							text = (string)value;
						}
						else if (value is AQD)
						{
							// An AQD value is reduced to its comma-joined non-null items.
							text = JoinValues((AQD)value);
						}
						// FS.Vr's result replaces the text only when FS.ij accepts it.
						string text2 = FS.Vr(text, true);
						if (FS.ij(text2))
						{
							text = text2;
						}
						cqs.b(key, text);
						// A column found in colset records its declared type once and is removed
						// so it is not recorded again.
						if (colset != null && colset.ContainsKey(key))
						{
							cqs.c(key, GetTypeName(((EvdeFen.Sql.ColumnInfo)colset.N(key)).GetDataType()));
							colset.Remove(key);
						}
					}
					return;
				}
			}
			// Without type detection only the names are kept, for G to emit as string columns.
			lock (s)
			{
				AQh keys2 = AFB.cx(s);
				while (keys2.pQ())
				{
					string value2 = (string)keys2.pI();
					columnNames.V(value2, "");
				}
			}
		}
		/// <summary>
		/// Any code not listed, including 16 and 0, maps to "string".
		/// </summary>
		private string GetTypeName(int type)
		{
			string result;
			if (type == 11)
			{
				result = "integer";
			}
			else if (type == 8)
			{
				result = "double";
			}
			else if (type == 6)
			{
				result = "datetime";
			}
			else if (type == 5)
			{
				result = "date";
			}
			else if (type == 17)
			{
				result = "time";
			}
			else if (type == 3)
			{
				result = "boolean";
			}
			else if (type == 12)
			{
				result = "long";
			}
			else
			{
				result = "string";
			}
			return result;
		}
		/// <summary>
		/// Emits one schema row per column; cqx chooses between the types in cqs and the plain
		/// names in columnNames.
		/// </summary>
		public void G(string tableName, string schemaName, bool schema2)
		{
			yzR<string, DetectedColumn> detected = (cqx ? cqs.c() : null);
			// crg, when set, is stored as the partition key name after AQz.M, for X's key check.
			if (!FS.iS(crg))
			{
				partitionKeyName = crg;
				partitionKeyName = AQz.M(partitionKeyName, 1);
			}
			if (detected != null)
			{
				// With nothing collected, _rid and id are added so the table always reports them.
				if (detected.L() == 0)
				{
					detected.V("_rid", new DetectedColumn("_rid"));
					detected.V("id", new DetectedColumn("id"));
				}
				AQU<string> sortedKeys = SortKeys(detected.c());
				foreach (string key in sortedKeys)
				{
					DetectedColumn column = detected.R(key);
					// A detected column whose V() is flagged by FS.iS is reported under the name
					// _rid.
					string name = (FS.iS(column.V()) ? "_rid" : column.V());
					F(tableName, schemaName, name, column.S(), schema2);
				}
			}
			else
			{
				if (columnNames.L() == 0)
				{
					columnNames.V("_rid", "");
					columnNames.V("id", "");
				}
				AQh keys = columnNames.c();
				AQU<string> sortedKeys2 = SortKeys(keys);
				foreach (string name2 in sortedKeys2)
				{
					F(tableName, schemaName, name2, "string", schema2);
				}
			}
		}
		/// <summary>
		/// Joins non-null items with commas; a, null, b gives "a,b", and all nulls give "".
		/// </summary>
		private string JoinValues(AQD data)
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (object current in data)
			{
				if (current == null)
				{
					continue;
				}
				if (stringBuilder.Length == 0)
				{
					stringBuilder.Append(current);
				}
				else
				{
					stringBuilder.Append(",").Append(current);
				}
			}
			string result = stringBuilder.ToString();
			return result;
		}
		/// <summary>
		/// Drains the key enumerator and sorts the keys with Gc, then passes index 0 and "id" to
		/// list.d whenever list.J reports "id".
		/// </summary>
		private AQU<string> SortKeys(AQh keys)
		{
			AQU<string> list = new AQU<string>();
			while (keys.pQ())
			{
				list.Add((string)keys.pI());
			}
			list.Sort(new Gc());
			if (list.J("id"))
			{
				list.d(0, "id");
			}
			return list;
		}
		/// <summary>
		/// Runs a signed GET on url, rebuilding settings first and sending the partition key from
		/// cqt; without syncErrors the errorHandling flag is set and the first row is replaced by a
		/// copy carrying the request charge.
		/// </summary>
		public NamedValues[] v(string url, string resid, string restype, string selectPath, bool syncErrors)
		{
			ms(crb);
			NamedValues options = crb.wm();
			J(cqt.N(), crc);
			FS.yt(crc, options, false);
			options.Uw("token", o("GET", resid, restype));
			options.Uw("x-ms-date", t.ToString());
			options.Uw("repeatelementxpath", selectPath);
			options.Uw("requesttype", "GET");
			if (!syncErrors)
			{
				a.f(RequestFlags.errorHandling);
			}
			options.Uw("url", url);
			RequestBuilder charge = new RequestBuilder();
			// charge.f() is read only after this call returns, so the charge belongs to this
			// request.
			NamedValues[] array = crb.aF((IOperation)charge, options);
			if (array.Length == 0)
			{
				throw BBB.i("500", "The requested document, does not exist.");
			}
			if (!syncErrors)
			{
				NamedValues first = crb.wm();
				first.wZ(true);
				first.wj(array[0]);
				first.Uw("RequestCharge", charge.f());
				array[0] = first;
			}
			return array;
		}
		/// <summary>
		/// Runs the translated SQL as a POST query on the URL cut at its last slash, signed with
		/// the collection rid from cqu, asking for one item per page.
		/// </summary>
		public NamedValues[] N(string url, string resid, string elementName, string selectPath)
		{
			ms(crb);
			NamedValues options = crb.wm();
			FS.yt(crc, options, false);
			options.Uw("repeatelementxpath", selectPath);
			options.Uw("url", AQz.W(url, 0, url.LastIndexOf('/')));
			options.Uw("token", o("POST", cqu.sp("_rid", "OTHER:COLLRID").ToLower(), resid));
			options.Uw("requesttype", "POST");
			options.Uw("x-ms-max-item-count", "1");
			options.Uw("x-ms-date", t.ToString());
			options.Uw("contenttype", "application/query+json");
			options.Uw("x-ms-documentdb-isquery", "true");
			// elementname# and elementpath# are added several times; each pair names an element
			// and its path, with _rid always added last.
			if (!FS.iS(elementName))
			{
				options.Uw("elementname#", elementName);
				options.Uw("elementpath#", selectPath + "/" + u(elementName, "/"));
			}
			if (cqv == EvdeFen.Sql.StatementType.UPDATE)
			{
				options.Uw("elementname#", "result");
				options.Uw("elementpath#", selectPath);
			}
			else
			{
				a.f(RequestFlags.ignoreErrors);
			}
			options.Uw("elementname#", "_rid");
			options.Uw("elementpath#", selectPath + "/_rid");
			a.f(RequestFlags.timeout);
			StatementAnalyzer.GN partitionKey = cqt.N();
			// Cross-partition querying is enabled only when an element is requested and cqt
			// supplies no partition key.
			if (!FS.iS(elementName) && partitionKey == null)
			{
				options.Uw("enablecrosspartition", "true");
			}
			J(partitionKey, options);
			QueryTranslator query = new QueryTranslator(cqu, cqt, n, FS.Sa(crd.GetConnectionProperty("DateFormat"), "yyyy-MM-ddTHH:mm:ss.fff zzz"));
			options.Uw("postdata", query.S());
			RequestBuilder charge = new RequestBuilder();
			NamedValues[] array = crb.aF((IOperation)charge, options);
			// Settings are reset after the call so flags set here do not carry into the next
			// request.
			ms(crb);
			if (array.Length == 0)
			{
				throw BBB.i("500", "The requested document, does not exist.");
			}
			NamedValues first = crb.wm();
			first.wZ(true);
			first.wj(array[0]);
			first.Uw("RequestCharge", charge.f());
			array[0] = first;
			return array;
		}
		/// <summary>
		/// Sets the partitionkey header: "[{}]" when Y() is null, a quoted value when V() is
		/// missing or has type 16 or 0, and a bare value otherwise, so "abc" with type 16 gives
		/// ["abc"] and 5 with type 11 gives [5].
		/// </summary>
		protected internal void J(StatementAnalyzer.GN value, NamedValues opset)
		{
			if (value != null)
			{
				string text;
				if (value.Y() == null)
				{
					text = "[{}]";
				}
				else if (value.V() == null || value.V().GetDataType() == 16 || value.V().GetDataType() == 0)
				{
					text = "[\"" + value.Y() + "\"]";
				}
				else
				{
					text = "[" + value.Y() + "]";
				}
				opset.Uw("partitionkey", text);
			}
		}
		protected internal void F(string tableName, string schemaName, string name, string typeName, bool schema)
		{
			X(tableName, schemaName, name, typeName, schema, null);
		}
		/// <summary>
		/// Emits one schema row; IsKey holds for the key column chosen by cqz or, when cqy is set,
		/// for the partition key name in the separator form N also produces.
		/// </summary>
		protected internal void X(string tableName, string schemaName, string name, string typeName, bool schema, yzR<string, string> custom)
		{
			string text = (cqz ? "_rid" : "id");
			bool value = name.Equals(text) || (cqy && FS.SG(FS.yK(partitionKeyName, "/", h.ToString()), name));
			// Only the _rid row carries the partition path and the database and collection rids
			// and ids.
			if (FS.SG(name, "_rid"))
			{
				crb.am("OTHER:PARTITIONPATH", crg);
				crb.am("OTHER:DBRID", C);
				crb.am("OTHER:DBID", crh);
				crb.am("OTHER:COLLRID", crj);
				crb.am("OTHER:COLLID", cri);
			}
			crb.am("ColumnName", name);
			crb.am("DataTypeName", typeName);
			crb.am("TableName", tableName);
			crb.am("IsKey", FS.iM(value));
			crb.am("BaseCatalogName", crd.GetCatalogName());
			crb.am("BaseSchemaName", schemaName);
			// _etag, _rid, _attachments, _self and _ts are marked read-only.
			if (FS.Sy(OperationBase.readOnlyColumns, name) > -1)
			{
				crb.am("IsReadOnly", "true");
			}
			if (custom != null && custom.L() > 0)
			{
				AQh keys = custom.c();
				while (keys.pQ())
				{
					string text2 = (string)keys.pI();
					crb.am(text2, custom.R(text2));
				}
			}
			// custom entries are written after the standard ones, so a key repeated there is set
			// again afterwards.
			if (schema)
			{
				crb.am("@isschema", "true");
			}
			crb.wy();
		}
		/// <summary>
		/// Fills the result columns of a write: success needs _rid or id to pass the FS.iS check
		/// and no error, AffectedRows becomes "1" or "0", and the error columns come from ex only
		/// when ex is set.
		/// </summary>
		public static void M(NamedValues Lop, Nc ex, yRe<EvdeFen.Sql.ColumnInfo> columns)
		{
			bool hasError = ex != null;
			bool succeeded = (!FS.iS(Lop.wD("_rid")) || !FS.iS(Lop.wD("id"))) && !hasError;
			AQS<EvdeFen.Sql.ColumnInfo> columnEnum = columns.J();
			try
			{
				while (columnEnum.MoveNext())
				{
					EvdeFen.Sql.ColumnInfo current = columnEnum.Current;
					string text = current.GetColumnName();
					string value = Lop.wD(text);
					if (FS.SG(text, "AffectedRows"))
					{
						value = (succeeded ? "1" : "0");
					}
					else if (FS.SG(text, "Success"))
					{
						value = FS.iM(succeeded);
					}
					else if (hasError && FS.SG(text, "ErrorStatusCode"))
					{
						value = ex.L();
					}
					else if (hasError && (FS.SG(text, "ErrorDescription") || FS.SG(text, "ErrorMessage")))
					{
						value = ex.N();
					}
					// Each column is written back, including those left unchanged.
					Lop.Uw(text, value);
				}
			}
			finally
			{
				if (columnEnum != null)
				{
					((IDisposable)columnEnum).Dispose();
				}
			}
		}
		/// <summary>
		/// Parses json and returns the singlesource value at "/json" plus path from the first row,
		/// or null when nothing matched.
		/// </summary>
		public static string A(string singlesource, string path, string json)
		{
			JsonElementReader parser = new JsonElementReader(new JsonReaderDefaults().e());
			AQc paths = new AQc();
			paths.N("/json" + path, singlesource);
			parser.T(json, paths, "/json", false);
			string result = ((parser.i().Um() > 0) ? parser.i().aw(0).wD(singlesource) : null);
			return result;
		}
		private bool IsSupported(EvdeFen.Sql.StatementType s)
		{
			switch (s)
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
		public void H(string schema)
		{
			keyColumn = schema;
		}
		/// <summary>
		/// Gives each request fresh standard settings stored under opSettings, dropping flags such
		/// as errorHandling, ignoreErrors or timeout set for an earlier call.
		/// </summary>
		protected internal virtual void ms(OperationContext context)
		{
			this.a = new RequestSettings(context);
			this.a.f(RequestFlags.standard);
			crb.aD("opSettings", this.a);
		}
		/// <summary>
		/// Passes account, "/" and "dbs", then database, collection and document with their "colls"
		/// and "docs" markers, to builder.pw, stopping at the first part FS.iS flags; with path set
		/// each part first goes through FS.iu.
		/// </summary>
		public static string L(string account, string database, string collection, string document, bool path)
		{
			AGB builder = new AGB();
			string value = "/";
			builder.pw(account).pw(value).pw("dbs");
			if (FS.iS(database))
			{
				return builder.ToString();
			}
			builder.pw(value).pw(path ? FS.iu(database) : database).pw(value).pw("colls");
			if (FS.iS(collection))
			{
				return builder.ToString();
			}
			builder.pw(value).pw(path ? FS.iu(collection) : collection).pw(value).pw("docs");
			if (FS.iS(document))
			{
				return builder.ToString();
			}
			builder.pw(value).pw(path ? FS.iu(document) : document);
			return builder.ToString();
		}
		/// <summary>
		/// Same walk without the account: an empty database gives an empty result, and each later
		/// part is reached only when the earlier ones are present.
		/// </summary>
		public static string c(string database, string collection, string document)
		{
			AGB builder = new AGB();
			if (FS.iS(database))
			{
				return builder.ToString();
			}
			builder.pw("dbs").pw("/").pw(database);
			if (FS.iS(collection))
			{
				return builder.ToString();
			}
			builder.pw("/").pw("colls").pw("/").pw(collection);
			if (FS.iS(document))
			{
				return builder.ToString();
			}
			builder.pw("/").pw("docs").pw("/").pw(document);
			return builder.ToString();
		}
		/// <summary>
		/// Orders keys by FS.VS for SortKeys.
		/// </summary>
		internal sealed class Gc : System.Collections.IComparer
		{
			public int Compare(object s1, object s2)
			{
				int result = FS.VS((string)s1, (string)s2);
				return result;
			}
		}
		/// <summary>
		/// Pairs a column map with a row of values.
		/// </summary>
		public sealed class Gi
		{
			private AQc values;
			private AQD sum;
			public Gi(AQc values, AQD sum)
			{
				this.values = values;
				this.sum = sum;
			}
			public AQc Y()
			{
				AQc result = values;
				return result;
			}
			public AQD d()
			{
				AQD result = sum;
				return result;
			}
		}
		protected internal iS cqs = new iS();
		protected internal bool cqw = false;
		protected internal bool cqz = true;
		protected internal AQc s = null;
		protected internal bool crl = true;
		protected internal int crm = 0;
		private string partitionKeyName;
		private yzR<string, string> columnNames = new yzR<string, string>();
		private string keyColumn;
		private static string[] errorMessagePaths;
		private static string[] errorCodePaths;
		private static string[] retryCodePaths;
		private static string[] retryCodes;
		private static string[] readOnlyColumns;
		public static string p;
		public static char h;

		/// <summary>
		/// readOnlyColumns feeds X; the error and retry paths and the retry code feed the FS.V call
		/// in L.
		/// </summary>
		static OperationBase()
		{
			errorMessagePaths = new string[1] { "/json/message" };
			errorCodePaths = new string[1] { "/json/code" };
			retryCodePaths = new string[1] { "/json/code" };
			retryCodes = new string[1] { "429" };
			readOnlyColumns = new string[5] { "_etag", "_rid", "_attachments", "_self", "_ts" };
			p = "other:internalname";
			h = '.';
		}
	}
}
