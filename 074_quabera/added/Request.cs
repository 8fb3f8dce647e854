using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace quabera {
	/// <summary>
	/// Builds a statement's request (ContactsRequestBuilder): T reads the statement's conditions into request filters (lc, daj), its
	/// column values (iU, dak) and then the endpoint (iV, which picks from the table's ';' list with D). H gives the
	/// endpoint with its {placeholders} filled from the filters and the other filters as query parameters.
	/// </summary>
	internal abstract class RequestBuilderBase : IRequestCapabilities {
		protected internal SqlStatement dam;
		protected internal TableColumns dao;
		protected internal TableInfo dap;
		protected internal StatementType dan;
		protected internal ColumnValueMap daj = new ColumnValueMap();
		protected internal ColumnValueMap dak = new ColumnValueMap();
		protected internal bool dal;
		private string endpoint;
		/// <summary>Whether the endpoint names one item (it has placeholders).</summary>
		public bool Single;
		private readonly List<string> usedFilters = new List<string>();

		protected RequestBuilderBase(SqlStatement a, TableColumns b) {
			dam = a;
			dao = b;
		}

		public void G(TableInfo a) { dap = a; }
		public void L(StatementType a) { dan = a; }
		public ColumnValueMap u() { return dak; }

		public bool T() {
			if(dam.GetCriteria() != null) {
				Walk(dam.GetCriteria());
			}
			if(dan == StatementType.INSERT || dan == StatementType.UPDATE) {
				iU();
			}
			iV();
			return dal;
		}

		private void Walk(object a) {
			if(a is SqlCondition && ((SqlCondition)a).GetLogicOp() == SqlLogicalOperator.And) {
				Walk(((SqlCondition)a).GetLeft());
				Walk(((SqlCondition)a).GetRight());
			} else if(a is SqlCriteria) {
				Criteria((SqlCriteria)a);
			}
		}

		public bool iJ(SqlExpression a) {
			return false;
		}

		private bool Criteria(SqlCriteria c) {
			if(!(c.GetLeft() is SqlGeneralColumn)) {
				return false;
			}
			ConditionSide left = new ConditionSide();
			left.m = dao.B(((SqlGeneralColumn)c.GetLeft()).GetColumnName());
			ConditionSide right = new ConditionSide();
			StatementHelper.Q(c.GetRight(), right);
			return lc(c.GetOperator(), left, right, false);
		}

		public bool ir(SqlOrderSpec a) { return false; }
		public bool iV(SqlColumn a) { return true; }
		public xdd<UnsupportedOperation> ir() { return new xdd<UnsupportedOperation>(); }

		public virtual bool lc(ComparisonType comp, ConditionSide lCnd, ConditionSide rCnd, bool nDw) { return false; }
		protected internal virtual void iV() { }
		protected internal virtual void iU() { }
		public void S(ColumnFilter a) { dak.f(a.iE(), a); }

		/// <summary>
		/// Picks the endpoint: of the listed ones, the one whose {placeholders} the filters fill, using the most of them
		/// (the first of equals).
		/// </summary>
		protected internal bool D(ColumnValueMap filters, string[] ops, bool success, bool and, bool pushDown, bool format, bool wrap) {
			int best = -1;
			foreach(string op in ops) {
				List<string> holders = Placeholders(op);
				if(holders.TrueForAll(h => filters.ContainsKey(h)) && holders.Count > best) {
					best = holders.Count;
					endpoint = op;
					Single = holders.Count > 0;
				}
			}
			if(endpoint == null) {
				throw GoogleContactsErrorMgr.j("500", "The table {0} has no endpoint for this statement.", dap.GetTableName());
			}
			return success;
		}

		public string H() {
			string path = endpoint;
			List<string> holders = Placeholders(endpoint);
			foreach(string h in holders) {
				path = path.Replace("{" + h + "}", ((ColumnFilter)daj.T(h)).ih());
			}
			string query = "";
			foreach(KeyValuePair<string, object> f in daj) {
				if(holders.Exists(h => CT.Og(h, f.Key))) {
					continue;
				}
				ColumnFilter v = (ColumnFilter)f.Value;
				query += (query.Length == 0 ? "?" : "&") + Uri.EscapeDataString(v.iE()) + "=" + Uri.EscapeDataString(v.ih() ?? "");
			}
			return path + query;
		}

		private static List<string> Placeholders(string op) {
			List<string> r = new List<string>();
			int start = op.IndexOf('{');
			while(start >= 0) {
				int end = op.IndexOf('}', start);
				r.Add(op.Substring(start + 1, end - start - 1));
				start = op.IndexOf('{', end);
			}
			return r;
		}
	}

	/// <summary>The paging of a lookup by Id (RequestBuilderFactory.xl): a mode and a page size (-1: none).</summary>
	internal sealed class LookupPaging {
		internal enum qf { f, F, o }
		public readonly qf Mode;
		public readonly int Size;
		public LookupPaging(qf a, int b) { Mode = a; Size = b; }
	}

	/// <summary>Makes the request builder that evaluates a statement (Vd) and the paging of a lookup (xl) for the evaluation layer.</summary>
	internal abstract class RequestBuilderFactoryBase {
		protected internal abstract IRequestCapabilities Vd(TableColumns a, SqlStatement b);
		protected internal abstract object xl(string a, string b);
	}

	/// <summary>
	/// The layer that maps a table to the source tables it is read from (ResourceMapper, iU); b is the connection, V the
	/// statement's values set with "=". A SELECT on a mapped table reads the values of the linking column from the
	/// source table (under its condition B) through the layers below, keeps those that meet the statement's AND-joined
	/// comparisons of that column, and asks for them (column IN (...)) in place of those comparisons; a source that
	/// gives none gives no row.
	/// </summary>
	internal abstract class ResourceMapperBase : ProxyIDataAccess {
		protected internal object b;
		protected internal KeyValueMap<string, string> V = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);

		protected ResourceMapperBase(IDataConnection a, IDataAccess c) : base(a, c) {
			b = a;
		}

		public abstract xdd<TableSource> iU(string a);

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlQueryStatement select = statement.GetQuery().GetQuery().GetSelect();
			SqlParser query = statement.GetQuery().GetQuery();
			if((query.GetUpdate() != null || (query.GetDelete() != null && query.GetDelete().GetSelect() == null)) && query.GetStatement().GetCriteria() != null) {
				return Each(query.GetStatement(), statement, commandParameters, behavior);
			}
			if(statement.GetQuery().GetQuery().GetStatementType() != StatementType.SELECT || select.GetTable() == null || select.GetTable().GetQuery() != null) {
				return base.ExecuteQuery(statement, commandParameters, behavior);
			}
			V = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);
			OperationDataAccess.Bind(select, commandParameters ?? statement.GetQueryParameters());
			Values(select.GetCriteria());
			foreach(TableSource source in iU(select.GetTable().GetName())) {
				SqlCollection<SqlExpression> ids = new SqlCollection<SqlExpression>();
				IResultSet found = next.ExecuteQuery(next.CreateStatement(new SQLQuery(SqlParser.Parse("SELECT [" + source.SourceColumn + "] FROM [" + source.Table + "] " + source.B), 0)), null, behavior);
				while(found.Next()) {
					string value = Convert.ToString(found.GetValue(0));
					// A list of values (a group's member names) comes as its JSON text.
					foreach(string id in value.StartsWith("[") ? Newtonsoft.Json.Linq.JArray.Parse(value).ToObject<string[]>() : new string[] { value }) {
						if(id.Length > 0 && Meets(select.GetCriteria(), source.Column, id.Substring(id.LastIndexOf('/') + 1))) {
							ids.Add(new SqlValueExpression(SqlValue.Of(id)));
						}
					}
				}
				if(ids.Size() == 0) {
					return RowFilter.Apply(next.GetColumns(null, null, select.GetTable().GetName(), null), new object[0][], select, 0);
				}
				SqlConditionNode inIds = new SqlCriteria(new SqlGeneralColumn(source.Column), ComparisonType.IN, new SqlExpressionList(ids));
				SqlConditionNode others = select.GetCriteria() == null ? null : RowFilter.Without(select.GetCriteria(), c => c.GetLeft() is SqlGeneralColumn && CT.Og(((SqlGeneralColumn)c.GetLeft()).GetColumnName(), source.Column));
				select.SetCriteria(others == null ? inIds : new SqlCondition(others, SqlLogicalOperator.And, inIds));
			}
			return base.ExecuteQuery(statement, commandParameters, behavior);
		}

		/// <summary>
		/// An UPDATE or DELETE with a WHERE: reads the Ids of the rows that meet the whole WHERE (through the connection's
		/// chain, so a group table's rows are its members) and runs the statement on each by "Id = value".
		/// </summary>
		private IResultSet Each(SqlStatement write, IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlConditionNode criteria = write.GetCriteria();
			OperationDataAccess.Bind(write, commandParameters ?? statement.GetQueryParameters());
			SqlParser read = SqlParser.Parse("SELECT [Id] FROM [" + write.GetTableName().Replace("]", "]]") + "]");
			read.GetSelect().SetCriteria(criteria);
			IResultSet ids = ((ContactsConnection)b).Nd().ExecuteQuery(new DataStatement((ContactsConnection)b, new SQLQuery(read, 0)), null, behavior);
			int count = 0;
			try {
				while(ids.Next()) {
					write.SetCriteria(new SqlCriteria(new SqlGeneralColumn("Id"), ComparisonType.EQUAL, new SqlValueExpression(SqlValue.Of(Convert.ToString(ids.GetValue(0))))));
					count += Math.Max(base.ExecuteQuery(statement, commandParameters, behavior).GetRowsAffected(), 0);
				}
			} finally {
				write.SetCriteria(criteria);
			}
			return new RowsResultSet(new ColumnInfo[0], new xdd<QFu>(), count);
		}

		/// <summary>Whether a value of the column meets the condition tree's AND-joined comparisons of the column.</summary>
		private static bool Meets(SqlConditionNode a, string column, string value) {
			if(a is SqlCondition && ((SqlCondition)a).GetLogicOp() == SqlLogicalOperator.And) {
				return Meets(((SqlCondition)a).GetLeft(), column, value) && Meets(((SqlCondition)a).GetRight(), column, value);
			}
			SqlCriteria c = a as SqlCriteria;
			return c == null || !(c.GetLeft() is SqlGeneralColumn) || !CT.Og(((SqlGeneralColumn)c.GetLeft()).GetColumnName(), column) || RowFilter.Matches(c, name => value);
		}

		/// <summary>Keeps the values the conditions set with "=" in V.</summary>
		private void Values(SqlConditionNode a) {
			if(a is SqlCondition) {
				Values(((SqlCondition)a).GetLeft());
				Values(((SqlCondition)a).GetRight());
			} else if(a is SqlCriteria && ((SqlCriteria)a).GetLeft() is SqlGeneralColumn) {
				string value = StatementHelper.RM(a, ((SqlGeneralColumn)((SqlCriteria)a).GetLeft()).GetColumnName());
				if(value != null) {
					V.Put(((SqlGeneralColumn)((SqlCriteria)a).GetLeft()).GetColumnName(), value);
				}
			}
		}

		/// <summary>A source of a table: the column that links it, the source table, its column, and a condition (B).</summary>
		internal sealed class TableSource {
			public readonly string Column;
			public readonly string Table;
			public readonly string SourceColumn;
			public string B;
			public TableSource(string a, string c, string d) { Column = a; Table = c; SourceColumn = d; }
		}
	}

	/// <summary>The part's helpers over the engine's statements, connection and columns.</summary>
	internal static class StatementHelper {
		public static ConnectionObjectStore Xe(OperationContext a) { return (ContactsConnection)a.ME("connection"); }
		public static TableInfo C(IDataConnection a, string table, bool required) { return ((ContactsConnection)a).Table(table); }
		public static TableColumns w(OperationContext a, string table) { return D((ContactsConnection)a.ME("connection"), table); }
		public static TableColumns D(ContactsConnection a, string table) { return new TableColumns(a.GetColumns(null, null, table)); }
		public static TableColumns H(IDataConnection a, SqlTable table) { return D((ContactsConnection)a, table.GetName()); }
		public static ServiceRequest Xc(ContactsConnection a) { return new ServiceRequest(); }
		public static bool XM(OperationContext a) { return a.MaxRows < 0 || a.Rows.Vs() < a.MaxRows; }
		public static string Q(StatementType a) { return a.ToString(); }

		/// <summary>The value a condition tree sets for a column with =, or null.</summary>
		public static string RM(SqlConditionNode a, string column) {
			if(a is SqlCondition) {
				return RM(((SqlCondition)a).GetLeft(), column) ?? RM(((SqlCondition)a).GetRight(), column);
			}
			SqlCriteria c = a as SqlCriteria;
			if(c != null && c.GetOperator() == ComparisonType.EQUAL && c.GetLeft() is SqlGeneralColumn && CT.Og(((SqlGeneralColumn)c.GetLeft()).GetColumnName(), column)) {
				ConditionSide v = new ConditionSide();
				Q(c.GetRight(), v);
				return v.T;
			}
			return null;
		}

		/// <summary>Reads an expression's value (T) and, for a list, its values (v).</summary>
		public static void Q(SqlExpression a, ConditionSide b) {
			if(a is SqlExpressionList) {
				foreach(SqlExpression e in ((SqlExpressionList)a).GetExprList()) {
					ConditionSide item = new ConditionSide();
					Q(e, item);
					b.v.Add(item.T);
				}
				return;
			}
			SqlValue v = a == null ? null : a.Evaluate();
			b.T = v == null ? null : v.GetValueAsString(null);
			b.v.Add(b.T);
		}

		/// <summary>How a column's value is written into a body: numbers and bools as such, the rest as given.</summary>
		public static BodyValueKind Rv(int dataType, BodyValueKind other) {
			switch(dataType) {
				case (int)System.Data.DbType.Int32: case (int)System.Data.DbType.Int64: case (int)System.Data.DbType.Double: case (int)System.Data.DbType.Decimal:
					return BodyValueKind.Number;
				case (int)System.Data.DbType.Boolean:
					return BodyValueKind.Boolean;
			}
			return other;
		}

		/// <summary>Whether a ',' list of operators ("=,in") holds the comparison.</summary>
		public static bool RT(string a, ComparisonType b) {
			foreach(string op in CT.pm(a, ",")) {
				if(Xt(op.Trim()) == b) {
					return true;
				}
			}
			return false;
		}

		public static ComparisonType Xt(string a) {
			switch((a ?? "").ToUpperInvariant()) {
				case "=": return ComparisonType.EQUAL;
				case "IN": return ComparisonType.IN;
				case "<": return ComparisonType.SMALLER;
				case ">": return ComparisonType.BIGGER;
				case "LIKE": return ComparisonType.LIKE;
			}
			return ComparisonType.NONE;
		}

		/// <summary>Keeps the rows of a statement run in batches on the source connection, for the run's result.</summary>
		public static void u(object a, TempTables b, QVm<QFu> rows) { b.Results = rows; }
	}

	/// <summary>The column values of SELECT ... in SqlDataAccessImplBase: it points at the part's schema reader.</summary>
	internal class QZi : SqlDataAccessImplBase {
		public static QFu[] v(string a, ContactsConnection b) { return QueryProperties(a, b); }
		public static void A(string a, string b, xdd<ColumnDefinition> c, ContactsConnection d) { ListColumns(a, b, c, d); }
		public static void L(xdd<ColumnDefinition> a, OperationContext b) { SetColumnProperties(a, b); }
	}

	/// <summary>
	/// The connection's temporary tables (the rows an INSERT ... SELECT or DELETE ... IN reads; names end in "#TEMP"):
	/// S opens one; Results keeps the rows of a batch run.
	/// </summary>
	internal sealed class TempTables {
		public readonly KeyValueMap<string, xdd<QFu>> Tables = new KeyValueMap<string, xdd<QFu>>(StringComparer.OrdinalIgnoreCase);
		public QVm<QFu> Results;

		public TempTableReader S(SqlTable a) {
			xdd<QFu> rows = Tables.Get(a.GetName());
			if(rows == null) {
				throw GoogleContactsErrorMgr.j("404", "The temporary table {0} does not exist.", a.GetName());
			}
			return new TempTableReader(rows);
		}
	}

	/// <summary>Reads a temporary table: bJ moves on, br names the columns, xs finds one, xY says it has a value, xp reads it.</summary>
	internal sealed class TempTableReader {
		private readonly xdd<QFu> rows;
		private int position = -1;
		private string[] names = new string[0];

		public TempTableReader(xdd<QFu> a) {
			rows = a;
			if(a.Vs() > 0) {
				names = a[0].MO();
			}
		}

		public bool bJ() { return ++position < rows.Vs(); }
		public string[] br() { return names; }
		public int xs(string a) { return Array.FindIndex(names, n => CT.Og(n, a)); }
		public bool xY(int a) { return a >= 0 && rows[position].Mp(names[a]) != null; }
		public string xp(int a) { return rows[position].Mp(names[a]); }
	}

	/// <summary>The columns an INSERT ... SELECT takes from its source (W) and the columns of the table they go to (bfn).</summary>
	internal sealed class InsertSelectColumns {
		public readonly string[] W;
		public readonly ColumnInfo[] bfn;

		public InsertSelectColumns(TempTableReader a, SqlParser b, TableColumns c, ContactsConnection d) {
			SqlCollection<SqlColumn> columns = b.GetStatement().GetColumns();
			W = new string[columns.Size()];
			bfn = new ColumnInfo[columns.Size()];
			for(int i = 0; i < columns.Size(); i++) {
				W[i] = columns.Get(i).GetColumnName();
				bfn[i] = c.B(columns.Get(i).GetColumnName());
			}
		}
	}

	/// <summary>Reads the rows of a temporary table (W).</summary>
	internal static class TempTableRows {
		public static QFu[] W(TempTables a, string table, string alias, string criteria, bool all, bool close) {
			return a.Tables.Get(table) == null ? new QFu[0] : a.Tables.Get(table).Q();
		}
	}
}
