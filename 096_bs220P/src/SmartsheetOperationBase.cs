/*
 * Holds the shared state and helpers for Smartsheet SQL operations. I(context) runs first: it
 * stores the context, the record m, the connection and the base URL, registers error paths with
 * WK.L, and builds a TypeScanner. a(context) then gets the parser through n, reads the table name,
 * column definitions and table info, and fills the RestRequest dcy. I(bool, string) builds the
 * request body in one of two ways. One way reads rows through a jt mapping in Y. The other uses
 * the request's column values, through j for static tables or through C with two arguments
 * otherwise. Static helpers map column type names and pack maps to and from comma- and
 * colon-separated text.
 */
using System;

namespace bs220P
{
	internal partial class SmartsheetOperationBase
	{
		public static string[] L = new string[]{"/json/message"};

		public static string[] q = new string[]{"/json/errorCode"};

		public static string[] u = new string[]{"/json/errorCode"};

		public static string[] o = new string[]{"4003"};

		public static string[] dcs = null;

		public static string[] dct = null;

		public Rzh<string, string> dcu = new Rzh<string, string>();

		public Rzh<string, string> dcv = new Rzh<string, string>();

		protected internal TypeScanner dcz = null;

		protected internal Record m = null;

		protected internal SmartsheetDataConnection dcw = null;

		protected internal OperationContext dcx = null;

		protected internal RestRequest dcy = null;

		protected internal EvdeFen.Sql.SqlParser dda = null;

		protected internal CxL P = null;

		protected internal string ddb = "";

		protected internal bool ddc = false;

		protected internal string ddd = null;

		protected internal string R = null;

		protected internal string v = null;

		private jQ dde = null;

		private bool ddf = false;

		private bool l = false;

		/// <summary>
		/// Names are compared with WK.hf. "CHECKBOX" maps to "boolean", "TEXT_NUMBER" to an empty
		/// string, and any unlisted type to "string".
		/// </summary>
		public static string E(string columnType)
		{
			string result;
			if (WK.hf(columnType, "DATE"))
			{
				result = "date";
			}
			else
			{
				if (WK.hf(columnType, "ABSTRACT_DATETIME") || WK.hf(columnType, "DATETIME"))
				{
					result = "datetime";
				}
				else
				{
					if (WK.hf(columnType, "CHECKBOX"))
					{
						result = "boolean";
					}
					else
					{
						if (WK.hf(columnType, "TEXT_NUMBER"))
						{
							result = "";
						}
						else
						{
							result = "string";
						}
					}
				}
			}
			return result;
		}

		protected internal void I(OperationContext context)
		{
			this.dcx = context;
			this.m = context.Ph();
			WK.yw(context.PP(), this.m, false);
			this.dcw = (SmartsheetDataConnection) context.PJ("connection");
			ConnectionSettingsCopier.n(context, this.m, this.dcw);
			this.ddb = this.m.Pi("baseurl");
			WK.L(this.m, SmartsheetOperationBase.L, SmartsheetOperationBase.q, SmartsheetOperationBase.u, SmartsheetOperationBase.o, "EQUALS", SmartsheetOperationBase.dcs, SmartsheetOperationBase.dct, "json");
			TypeScanSettings options = new TypeScanSettings();
			if (!WK.hq(this.m.Pi("PreferredDateFormats")))
			{
				// A semicolon-separated list such as "a;b" is split into options.o for the
				// TypeScanner. When the list is empty, options.o is left as TypeScanSettings set
				// it.
				options.o = WK.jP(this.m.Pi("PreferredDateFormats"), ";");
			}
			this.dcz = new TypeScanner(options);
		}

		protected internal void a(OperationContext context)
		{
			this.n(context);
			this.ddd = this.dda.GetStatement().GetTableName();
			this.dcy = new RestRequest();
			ColumnDefinitions definition = IM.B((EvdeFen.Sql.IDataConnection) this.dcw, this.ddd);
			this.l = !(definition.k()[0] == null) && WK.hB(definition.k()[0].GetExtraInfo("other:isSheetEmpty"), false);
			this.dcy.k(definition);
			EvdeFen.Sql.TableInfo tableInfo = IM.D(context, this.ddd, true);
			this.dcy.q(tableInfo);
			this.dcy.f(this.dda.GetStatement());
			this.ddf = WK.hB(tableInfo.GetExtraInfo("OTHER:ISSTATICTABLE"), false);
			// For the Info_Folders and Info_Templates tables, the matching table-info value is
			// copied onto the record m.
			if (WK.hf("Info_Folders", this.ddd))
			{
				this.m.tP("other:foldersandworkspaces", tableInfo.GetExtraInfo("other:foldersandworkspaces"));
			}
			if (WK.hf("Info_Templates", this.ddd))
			{
				this.m.tP("other:templatelocations", tableInfo.GetExtraInfo("other:templatelocations"));
			}
		}

		/// <summary>
		/// Throws code 500 when the context holds no "query" parser, so a and I(bool, string)
		/// depend on it being set.
		/// </summary>
		protected internal void n(OperationContext context)
		{
			this.dda = (EvdeFen.Sql.SqlParser) context.PJ("query");
			if (this.dda == null)
			{
				throw DriverMessageSource.g("500", "The SQL statement must not be empty.");
			}
		}

		/// <summary>
		/// Feeds each inserted value that can be evaluated into the type scanner, keyed by the
		/// lower-case column name.
		/// </summary>
		private void p()
		{
			foreach (EvdeFen.Sql.SqlColumn column in this.dda.GetInsert().GetColumns())
			{
				if ((column.GetValueExpr() != null) && column.GetValueExpr().IsEvaluatable())
				{
					EvdeFen.Sql.SqlValue value = column.GetValueExpr().Evaluate();
					this.dcz.q(column.GetColumnName().ToLower(), value.GetValueAsString(null));
				}
			}
		}

		protected internal string I(bool useRows, string action)
		{
			string result;
			if (useRows)
			{
				// Any action other than "insert" takes the source SELECT from the UPDATE
				// statement.
				EvdeFen.Sql.SqlQueryStatement select = WK.hf(action, "insert") ? this.dda.GetInsert().GetSelect() : this.dda.GetUpdate().GetSelect();
				string table = select.GetTable().GetName();
				try
				{
					result = this.Y(table, action);
				}
				catch (Exception ex)
				{
					// Any failure while building rows is wrapped as a ProviderException with code 500 that keeps
					// the original message.
					throw new ProviderException("500", "Operation failed. " + WK.sO(ex));
				}
			}
			else
			{
				JsonBodyWriter body = this.ddf ? j(this.dcy.j()) : C(action, this.dcy.j());
				result = body.ToString();
			}
			return result;
		}

		/// <summary>
		/// Gets a fresh jQ from the connection. For an insert into an empty sheet, V first reads
		/// every source row into the type scanner. The rows are then read again from a new reader,
		/// and each row is passed to p and then U, with index counting from 0.
		/// </summary>
		public string Y(string table, string action)
		{
			JsonBodyWriter body = new JsonBodyWriter();
			this.dde = this.dcw.eu();
			if (this.l && WK.hf(action, "insert"))
			{
				this.V(table);
			}
			js rows = this.dde.R(new EvdeFen.Sql.SqlTable(table));
			jt mapping;
			if (WK.hf(action, "insert"))
			{
				mapping = new jt(rows, this.dda.GetInsert().GetSelect().GetColumns(), this.dda.GetInsert().GetColumns(), this.dda.GetInsert().GetTable(), (EvdeFen.Sql.IDataConnection) this.dcw);
			}
			else
			{
				mapping = new jt(rows, this.dda.GetUpdate().GetSelect().GetColumns(), this.dda.GetUpdate().GetColumns(), this.dda.GetUpdate().GetTable(), (EvdeFen.Sql.IDataConnection) this.dcw);
			}
			int index = 0;
			while (rows.GA())
			{
				this.p(action, body, rows, mapping, index);
				this.U(body, rows, mapping, index);
				index += 1;
			}
			return body.ToString();
		}

		/// <summary>
		/// Reads every source row and passes each mapped column's value to dcz.q under the
		/// lower-case column name, before Y writes any body.
		/// </summary>
		private void V(string table)
		{
			js rows = this.dde.R(new EvdeFen.Sql.SqlTable(table));
			jt mapping = new jt(rows, this.dda.GetInsert().GetSelect().GetColumns(), this.dda.GetInsert().GetColumns(), this.dda.GetInsert().GetTable(), (EvdeFen.Sql.IDataConnection) this.dcw);
			while (rows.GA())
			{
				for (int index = 0; index < mapping.bex.Length; index += 1)
				{
					EvdeFen.Sql.ColumnInfo column = mapping.bex[index];
					string value = rows.ew(mapping.bey[index]);
					this.dcz.q(column.GetColumnName().ToLower(), value);
				}
			}
		}

		/// <summary>
		/// Each value is converted by s and written at "/json" plus its OTHER:INSERTXPATH after
		/// WK.FY. Columns without that path are skipped.
		/// </summary>
		public JsonBodyWriter j(RtV<RestRequest.ColumnValue> values)
		{
			JsonBodyWriter body = new JsonBodyWriter();
			int index = 0;
			while (index < values.th())
			{
				RestRequest.ColumnValue item = values.XP(index);
				string value = this.s(item.I, item.H.GetDataType());
				string path = item.H.GetExtraInfo("OTHER:INSERTXPATH");
				if (!WK.hq(path))
				{
					body.Y("/json" + path, WK.FY(value));
				}
				index += 1;
			}
			return body;
		}

		/// <summary>
		/// A non-empty value with data type 5 is reformatted with the ISO-style pattern. Type 3
		/// becomes "true" or "false" through WK.hB with a default of false, so an empty value gives
		/// "false". Other values pass through unchanged.
		/// </summary>
		private string s(string value, int dataType)
		{
			string result;
			if (!WK.hq(value) && dataType == 5)
			{
				value = DateTimeValue.x(value, false, true).Fh("yyyy-MM-dd'T'HH:mm:ssZ");
			}
			else
			{
				if (dataType == 3)
				{
					value = WK.hB(value, false) ? "true" : "false";
				}
			}
			result = value;
			return result;
		}

		/// <summary>
		/// The input is upper-cased first, so a null input throws. "timestamp" gives "DATETIME",
		/// and anything not listed gives "TEXT_NUMBER".
		/// </summary>
		protected internal string C(string dataType)
		{
			dataType = dataType.ToUpper();
			string result;
			if (dataType.Equals("DATE"))
			{
				result = "DATE";
			}
			else
			{
				if (dataType.Equals("DATETIME") || dataType.Equals("TIME") || dataType.Equals("TIMESTAMP"))
				{
					result = "DATETIME";
				}
				else
				{
					result = "TEXT_NUMBER";
				}
			}
			return result;
		}

		protected internal void U()
		{
			if (!WK.hq(this.R))
			{
				this.dcx.Xh("@affectedrows", "1");
				this.dcx.PK();
				this.dcx.Xh(this.R, this.v);
				this.dcx.PK();
			}
		}

		/// <summary>
		/// Parses "a:1,b:2" into a map of a to 1 and b to 2. Each pair needs a colon, and empty
		/// input returns an empty map.
		/// </summary>
		public static CxL B(string text)
		{
			CxL map = new CxL();
			if (WK.hq(text))
			{
				return map;
			}
			string[] pairs = WK.jP(text, ",");
			for (int index = 0; index < pairs.Length; index += 1)
			{
				string pair = pairs[index];
				string[] parts = WK.jP(pair, ":");
				map.B(parts[0], parts[1]);
			}
			return map;
		}

		/// <summary>
		/// The reverse of B. A comma goes before every entry except the first, tested by the text
		/// length being 0, and the key order comes from WK.z.
		/// </summary>
		public static string Y(CxL map)
		{
			CxP text = new CxP();
			string[] keys = WK.z(map);
			int index = 0;
			while (index < keys.Length)
			{
				string key = keys[index];
				string value = (string) map.B((object) key);
				text.JP((text.V() == 0) ? "" : ",");
				text.JP(key).JP(":").JP(value);
				index++;
			}
			return text.ToString();
		}

		/// <summary>
		/// Like B, but each entry needs three parts; "k:x:y" maps k to the array [x, y].
		/// </summary>
		public static CxL H(string text)
		{
			CxL map = new CxL();
			if (WK.hq(text))
			{
				return map;
			}
			string[] entries = WK.jP(text, ",");
			for (int index = 0; index < entries.Length; index += 1)
			{
				string entry = entries[index];
				string[] parts = WK.jP(entry, ":");
				string[] values = new string[]{parts[1], parts[2]};
				map.B(parts[0], values);
			}
			return map;
		}

		/// <summary>
		/// The reverse of H. Each entry is written as key:first:second, with both values passed
		/// through WK.ha with "".
		/// </summary>
		public static string U(CxL map)
		{
			CxP text = new CxP();
			string[] keys = WK.z(map);
			int index = 0;
			while (index < keys.Length)
			{
				string key = keys[index];
				string[] values = (string[]) map.B((object) key);
				text.JP((text.V() == 0) ? "" : ",");
				text.JP(key).JP(":").JP(WK.ha(values[0], "")).JP(":").JP(WK.ha(values[1], ""));
				index++;
			}
			return text.ToString();
		}
	}
}
