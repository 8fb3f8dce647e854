using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using EvdeFen.Sql.Metadata;

namespace EvdeFen.Sql.Metadata {
	/// <summary>
	/// A table held in the connection's cache (the rows a SELECT read, for a DELETE or UPDATE from that SELECT):
	/// bN moves to the next row, bq lists its columns, MP gives a column's index and MK its value in the row.
	/// </summary>
	internal class mS {
		private readonly string[] columns;
		private readonly List<rno220O.NamedValueSet> rows;
		private int position = -1;

		public mS(string[] columns, List<rno220O.NamedValueSet> rows) {
			this.columns = columns;
			this.rows = rows;
		}

		public bool bN() {
			return ++position < rows.Count;
		}

		public string[] bq() {
			return columns;
		}

		public int MP(string column) {
			return Array.FindIndex(columns, c => string.Equals(c, column, StringComparison.OrdinalIgnoreCase));
		}

		public string MK(int index) {
			return index < 0 ? null : rows[position].jW(columns[index]);
		}

		public int RowCount {
			get { return rows.Count; }
		}
	}
}

namespace rno220O {
	using System.Data.CData.QuickBooksOnline;

	/// <summary>
	/// The connection's cache of tables read (H gives a reader over one; the query path puts them in).
	/// </summary>
	internal class TableCache {
		private readonly Dictionary<string, KeyValuePair<string[], List<NamedValueSet>>> tables = new Dictionary<string, KeyValuePair<string[], List<NamedValueSet>>>(StringComparer.OrdinalIgnoreCase);

		public void Put(string table, string[] columns, List<NamedValueSet> rows) {
			tables[table] = new KeyValuePair<string[], List<NamedValueSet>>(columns, rows);
		}

		public mS H(SqlTable table) {
			KeyValuePair<string[], List<NamedValueSet>> cached;
			if(!tables.TryGetValue(table.GetName(), out cached)) {
				throw new CodedException("500", "The table " + table.GetName() + " is not cached; run its SELECT first.");
			}
			return new TableReader(cached.Key, cached.Value);
		}

		public TableReader ReadTable(SqlTable table) {
			return (TableReader)H(table);
		}
	}

	/// <summary>
	/// The registry of the service operations (HandlerResolver) under the name OperationBase calls.
	/// </summary>
	internal class OperationHandlers : HandlerResolver {
		public IRequestHandler Get(string operationName) {
			return B(operationName);
		}
	}

	/// <summary>
	/// The base of the table operations (update, delete, ...): the parameters (F) taken from the inputs, the
	/// connection's settings and the table's schema; the query (W), the table's object type (n: IPPEntity,
	/// IPPTransaction, IPPLineItem), entity name (i), line key (c) and line id column (u); the result rows (b).
	/// </summary>
	internal class TableOperationBase : IRowReceiver {
		public static readonly OperationHandlers csi = new OperationHandlers();
		protected internal NamedValueSet F;
		protected internal XhG<NamedValueSet> b = new XhG<NamedValueSet>();
		protected internal string c = "";
		protected internal string i = "";
		protected internal string u = "lineid";
		protected internal string n = "";
		protected internal aC R;
		protected internal SqlParser W;
		protected internal TableInfo csj;
		protected internal string[] csk = new string[0];
		protected internal SqlCollection<SqlColumn> d;
		protected internal bool csn;
		protected internal TableCache cso;
		protected internal OperationContext Z;

		/// <summary>
		/// Reads the request: its inputs, the connection and its settings, the query and the table's schema.
		/// </summary>
		protected void w(OperationContext context) {
			Z = context;
			F = new NameValues();
			Utils.ApplyDefaults(F, DefaultSettings.Names, DefaultSettings.Values);
			Utils.CopyValues(context.jj(), F, false);
			R = (aC)context.jh("connection");
			ConnectionSettings.Apply(F, R);
			W = (SqlParser)context.jh("query");
			csj = Metadata.GetSchema(context, W.GetStatement().GetTableName(), true);
			n = csj.GetExtraInfo("other:objecttype") ?? "";
			i = csj.GetExtraInfo("other:entityname") ?? "";
			F.Fj("entityname", i);
			c = csj.GetExtraInfo("other:linekey") ?? "";
			F.Fj("linekey", c);
			csk = new string[] { "Id" };
		}

		/// <summary>
		/// Puts a row's values into the parameters.
		/// </summary>
		protected void k(NamedValueSet row) {
			Utils.CopyValues(row, F, false);
		}

		public void bh(NamedValueSet row) {
			b.Add(row);
		}

		/// <summary>
		/// The rows of a sub-select grouped by their parent (the column named by keyColumn, "&lt;entity&gt;id"): one row
		/// per parent, holding every line's values.
		/// </summary>
		protected NamedValueSet[] C(TableInfo table, mS rows, string keyColumn, SubSelectColumnMap mapping) {
			Dictionary<string, NamedValueSet> byParent = new Dictionary<string, NamedValueSet>();
			List<NamedValueSet> order = new List<NamedValueSet>();
			string key = dK.TB(keyColumn, i + "id");
			while(rows.bN()) {
				string parent = rows.MK(rows.MP(key)) ?? "";
				NamedValueSet grouped;
				if(!byParent.TryGetValue(parent, out grouped)) {
					byParent[parent] = grouped = new NamedValueSet();
					order.Add(grouped);
				}
				foreach(string column in rows.bq()) {
					string value = rows.MK(rows.MP(column));
					if(dK.Tl(column, key) || dK.Tl(column, "Id")) {
						grouped.Fj(column, value);
					} else {
						grouped.Add(column, value);
					}
				}
			}
			return order.ToArray();
		}

		/// <summary>
		/// The columns the request returns ("*": all of the table's).
		/// </summary>
		protected string a(TableInfo table, TableOperationBase operation, string columns, string tableName) {
			return columns;
		}

		/// <summary>
		/// Commits the result rows of a sub-select operation as the request's output.
		/// </summary>
		protected void a(OperationContext context, string tableName, string sourceTableName) {
			o(true);
		}

		/// <summary>
		/// Commits the result rows (b) as the request's output and clears them.
		/// </summary>
		protected void o(bool fromBatch) {
			foreach(NamedValueSet row in b) {
				foreach(string name in row.Names()) {
					Z.qh(name, row.jW(name));
				}
				Z.jP();
			}
			b.Clear();
		}

		protected static TableInfo x(TableInfo table, string tableName) {
			return table;
		}
	}

	/// <summary>
	/// Puts the values an UPDATE sets (or the key columns given with D) into the parameters, their names as setcolumns.
	/// </summary>
	internal class UpdateParameterWriter {
		private readonly SqlCollection<SqlColumn> columns;
		private string[] keys = new string[0];
		private TableInfo table;
		private string countryCode;

		public UpdateParameterWriter() {
		}

		public UpdateParameterWriter(SqlCollection<SqlColumn> columns, bool fromRow) {
			this.columns = columns;
		}

		public void D(string[] keyColumns) {
			keys = keyColumns;
		}

		public void u(TableInfo table) {
			this.table = table;
		}

		public void w(string countryCode) {
			this.countryCode = countryCode;
		}

		public void u(SqlParser query, NamedValueSet parameters, TableInfo table, bool fromSubSelect) {
			if(fromSubSelect) {
				return;
			}
			foreach(SqlColumn column in query.GetStatement().GetColumns()) {
				if(Array.Exists(keys, k => dK.Tl(k, column.GetColumnName()))) {
					continue;
				}
				SqlValue value = column.GetValueExpr() == null ? null : column.GetValueExpr().Evaluate();
				parameters.Fj(column.GetColumnName(), value == null ? null : ColumnLister.TypeOf(column.GetColumnName()) == (int)System.Data.DbType.Boolean ? value.GetValueAsString(null)?.ToLowerInvariant() : value.GetValueAsString(null));
				parameters.Add("setcolumns", column.GetColumnName());
			}
		}
	}

	/// <summary>
	/// How the columns of a sub-select map onto the columns an UPDATE sets: T the pairs, u the target columns, d
	/// the source column of each.
	/// </summary>
	internal class SubSelectColumnMap {
		public readonly SqlColumn[] T;
		public readonly ColumnInfo[] u;
		public readonly string[] d;

		public SubSelectColumnMap(mS source, SqlCollection<SqlColumn> sourceColumns, SqlCollection<SqlColumn> targetColumns, SqlTable table, aC connection) {
			List<SqlColumn> pairs = new List<SqlColumn>();
			foreach(SqlColumn column in targetColumns) {
				pairs.Add(column);
			}
			T = pairs.ToArray();
			u = new ColumnInfo[T.Length];
			d = new string[T.Length];
			int index = 0;
			foreach(SqlColumn column in sourceColumns) {
				if(index < T.Length) {
					u[index] = new ColumnInfo(T[index].GetColumnName(), T[index].GetColumnName());
					d[index] = column.GetColumnName();
				}
				index++;
			}
		}
	}

	internal class mp : Metadata {
		public static string wM(SqlConditionNode criteria, string column) {
			return GetCriteriaValue(criteria, column);
		}
	}
}

namespace System.Data.CData.QuickBooksOnline {
	using System.Data.CData.QuickBooksOnline;
	using rno220O;

	internal interface IOperation {
		void RetrieveData(RequestCommand request);
		string PreProcess();
	}

	/// <summary>
	/// An operation that numbers the placeholder rows of a batch (the failed items' numbers skipped).
	/// </summary>
	internal interface INotificationErrors {
		void FillPlaceHolderRow(NameValues row);
	}

	/// <summary>
	/// TableOperationBase under the names QuickBooksOnlineCmdProxy calls.
	/// </summary>
	internal class OperationBase : TableOperationBase {
		protected internal TableInfo columns;
		protected internal RequestCommand ReqCmd;
		protected internal SqlParser Query;
		protected internal TableCache Cache;
		protected internal string KeyColumnName;

		public static OperationHandlers Handlers {
			get { return csi; }
		}

		protected internal NameValues Parameters {
			get { return (NameValues)F; }
			set { F = value; }
		}

		protected internal XhG<NamedValueSet> Results {
			get { return b; }
		}

		protected internal ProviderConnection Connection {
			get { return (ProviderConnection)R; }
			set { R = value; }
		}

		protected internal string ObjectType {
			get { return n; }
		}

		protected void Setup(RequestCommand request) {
			ReqCmd = request;
			w(request);
			Query = W;
			columns = csj;
			KeyColumnName = c;
		}

		/// <summary>
		/// Adds a placeholder row per source row that has no result yet (numbered by the operation), then commits
		/// the results.
		/// </summary>
		protected void FillPlaceHolderRows(RequestCommand request, string tableName, string sourceTableName) {
			INotificationErrors numbering = this as INotificationErrors;
			if(numbering != null) {
				mS source = Connection.GetCache().H(new SqlTable(sourceTableName));
				int missing = source.RowCount - Results.Fh();
				for(int index = 0; index < missing; index++) {
					numbering.FillPlaceHolderRow(request.CreateValues());
				}
			}
			o(true);
		}

		public static TableInfo GetTableInfo(RequestCommand request, string tableName) {
			return Metadata.GetSchema(request, tableName, true);
		}
	}

	/// <summary>
	/// The defaults every operation's parameters start from.
	/// </summary>
	internal class DefaultSettings {
		public static readonly string[] Names = { "UseSandbox", "minorversion" };
		public static readonly string[] Values = { "false", "8" };
	}

	/// <summary>
	/// Puts the connection's properties into an operation's parameters (CompanyId also as the realm id).
	/// </summary>
	internal class ConnectionSettings {
		public static void Apply(NamedValueSet parameters, aC connection) {
			foreach(string name in connection.ListConnectionPropertyNames()) {
				parameters.Fj(name, connection.GetConnectionProperty(name));
			}
			string company = connection.GetConnectionProperty("CompanyId");
			if(!dK.jV(company)) {
				parameters.Fj("companyid", company);
				parameters.Fj("realmid", company);
			}
		}
	}

	internal class StringValue {
		public string Value;

		public string ToValueString() {
			return Value;
		}
	}

	/// <summary>
	/// The schema of a table and the values its WHERE clause gives.
	/// </summary>
	internal class Metadata {
		/// <summary>
		/// The table's schema entry (its columns are read from the service only when listed, by ColumnLister).
		/// </summary>
		public static TableInfo GetSchema(OperationContext request, string tableName, bool withColumns) {
			aC connection = (aC)request.jh("connection");
			return new TableLister(connection).Find(tableName);
		}

		/// <summary>
		/// The value the criteria give a column ("column = value" that every row must meet, at any depth of the ANDs; not
		/// under an OR or NOT); null when none.
		/// </summary>
		public static string GetCriteriaValue(SqlConditionNode criteria, string column) {
			SqlCondition condition = criteria as SqlCondition;
			if(condition != null && condition.GetLogicOp() == SqlLogicalOperator.And) {
				return GetCriteriaValue(condition.GetLeft(), column) ?? GetCriteriaValue(condition.GetRight(), column);
			}
			SqlCriteria leaf = criteria as SqlCriteria;
			if(leaf != null && leaf.GetOperator() == ComparisonType.EQUAL) {
				StringValue name = new StringValue();
				StringValue value = new StringValue();
				ParseCriteria(leaf, name, value, null, leaf.GetOperator(), null);
				if(dK.Tl(name.Value, column)) {
					return value.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// The column and the value of a "column op value" criterion (either side may hold the column).
		/// </summary>
		public static void ParseCriteria(SqlCriteria criteria, StringValue name, StringValue value, TableInfo table, ComparisonType op, object options) {
			SqlColumn column = criteria.GetLeft() as SqlColumn;
			SqlExpression other = criteria.GetRight();
			if(column == null) {
				column = criteria.GetRight() as SqlColumn;
				other = criteria.GetLeft();
			}
			name.Value = column == null ? null : column.GetColumnName();
			SqlValue evaluated = other == null ? null : other.Evaluate();
			value.Value = evaluated == null ? null : evaluated.GetValueAsString(null);
		}
	}

	internal static class TableInfoColumns {
		/// <summary>
		/// A column of the table by name: the service's columns carry no extra information (other:isNotAFilter), so
		/// every column can filter a report.
		/// </summary>
		public static ColumnInfo GetColumn(this TableInfo table, string name) {
			return new ColumnInfo(name, name);
		}
	}

	/// <summary>
	/// The cached-table reader (mS) under the names QuickBooksOnlineCmdProxy calls.
	/// </summary>
	internal class TableReader : mS {
		public TableReader(string[] columns, List<NamedValueSet> rows) : base(columns, rows) {
		}

		public bool Read() { return bN(); }
		public string[] GetColumnNames() { return bq(); }
		public int GetIndex(string column) { return MP(column); }
		public string GetValue(int index) { return MK(index); }
	}

	/// <summary>
	/// The delete operation (DeleteObjectHandler) as the batch-delete handler: BuildItemRequest gives one item's request body.
	/// </summary>
	internal class BatchDeleteHandler : DeleteObjectHandler {
		public string BuildItemRequest(RequestCommand request, NameValues values) {
			return T(request, values);
		}
	}

	/// <summary>
	/// Runs a report: GET /v3/company/{realmId}/reports/{reporttype} with the report's filters, its rows pushed
	/// from the ReportResponse Rows.
	/// </summary>
	internal class ReportHandler : ServiceOperationBase, IRequestHandler {
		public void br(OperationContext context) {
			U = context;
			H(true);
			string baseUrl = dK.jV(U.jd("CustomBaseURL")) ? "https://quickbooks.api.intuit.com" : U.jd("CustomBaseURL");
			string url = baseUrl + "/v3/company/" + dK.jd(U.jd("realmid")) + "/reports/" + dK.jd(dK.xl(U.jd("reporttype"), "The report type is required."));
			NamedValueMap parameters = new NamedValueMap();
			foreach(string name in new string[] { "StartDate", "EndDate", "StartDueDate", "EndDueDate", "ReportDate", "DateMacro", "AccountingMethod", "Columns", "SummarizeColumnsBy" }) {
				if(!dK.jV(U.jd(name))) {
					parameters.B(name.ToLowerInvariant(), dK.jd(U.jd(name)));
				}
			}
			parameters.B("minorversion", dK.TB(U.jd("minorversion"), "8"));
			ServiceOperationBase.HttpExchange request = new ServiceOperationBase.HttpExchange(U.jj());
			string response = u(request, "GET", url, parameters, U.jd("qbedition"), "", I);
			QueryRowReader rows = new QueryRowReader(U, "/Report/Rows/Row/ColData", "/Report/Rows/Row", "Report", request, new NamedValueMap(), new NamedValueMap(), true, "xml");
			if(rows.L() != null) {
				throw rows.L();
			}
			rows.R();
		}

		public string bt() {
			return "";
		}
	}
}

namespace rno220O {
	internal static class EngineCalls {
		/// <summary>
		/// Sets an option to a list of values (formats, report names, tables).
		/// </summary>
		public static DbOptionBuilder Config(this DbOptionBuilder builder, DbOptions option, params string[] values) {
			return builder.Config(option, (object)values);
		}
	}
}
