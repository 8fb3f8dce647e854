using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using EvdeFen.Sql;
using rxo240o;

namespace System.Data.CData.Excel {
	using StatementType = EvdeFen.Sql.StatementType;

	/// <summary>
	/// A statement on a connection of the Excel provider (an ExcelConnection, opened past its licence check, or the
	/// provider's internal connection CCA): parses its SQL (with the Excel dialect) and runs it as the sheet
	/// operations: SELECT reads the rows of a sheet (filtered by WHERE, ordered, limited and projected here), INSERT
	/// appends a row, UPDATE and DELETE change the rows the WHERE clause selects, CREATE TABLE and DROP TABLE add and
	/// remove a sheet. Parameters (@name) are bound to the statement's parameter markers.
	/// </summary>
	public class ExcelCommand : DbCommand {
		private readonly ExcelParameterCollection parameters = new ExcelParameterCollection();
		private DbConnection connection;
		private string commandText = "";

		public ExcelCommand() {
			CommandType = CommandType.Text;
			UpdatedRowSource = UpdateRowSource.None;
		}

		public override string CommandText {
			get { return commandText; }
			set { commandText = value ?? ""; }
		}

		public override int CommandTimeout { get; set; }

		public override CommandType CommandType { get; set; }

		public override bool DesignTimeVisible { get; set; }

		public override UpdateRowSource UpdatedRowSource { get; set; }

		protected override DbConnection DbConnection {
			get { return connection; }
			set {
				if(value != null && !(value is ExcelConnection) && !(value is CCA)) {
					throw new ArgumentException("The connection is not one of the Excel provider.");
				}
				connection = value;
			}
		}

		protected override DbParameterCollection DbParameterCollection {
			get { return parameters; }
		}

		protected override DbTransaction DbTransaction {
			get { return null; }
			set {
				if(value != null) {
					throw new NotSupportedException("Excel workbooks do not support transactions.");
				}
			}
		}

		public override void Cancel() {
		}

		public override void Prepare() {
		}

		protected override DbParameter CreateDbParameter() {
			return new ExcelParameter();
		}

		public override int ExecuteNonQuery() {
			SqlParser query = Parse();
			switch(query.GetStatementType()) {
				case StatementType.INSERT:
					return RowOperation(query, "AppendRow");
				case StatementType.UPDATE:
					return RowOperation(query, "UpdateRow");
				case StatementType.DELETE:
					return RowOperation(query, "DeleteRow");
				case StatementType.CREATE:
					Run(new CreateSheetOperation(), query, MRR.m());
					return 0;
				case StatementType.SELECT:
					Select(query);
					return -1;
				default:
					if(query.GetDrop() != null) {
						Run(new DropSheetOperation(), query, MRR.m());
						return 0;
					}
					throw Unsupported(query);
			}
		}

		public override object ExecuteScalar() {
			using(DbDataReader reader = ExecuteDbDataReader(CommandBehavior.Default)) {
				return reader.Read() ? reader.GetValue(0) : null;
			}
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) {
			SqlParser query = Parse();
			if(query.GetStatementType() != StatementType.SELECT) {
				int affected = ExecuteNonQuery();
				return new ExcelDataReader(new DataTable().CreateDataReader(), affected);
			}
			DataTable table = Select(query);
			return new ExcelDataReader(table.CreateDataReader());
		}

		/// <summary>The data connection of the command's open connection.</summary>
		private DataConnectionBase DataConnection {
			get {
				ExcelConnection excel = connection as ExcelConnection;
				return excel != null ? excel.Inner.DataConnection : ((CCA)connection).DataConnection;
			}
		}

		/// <summary>The statement, parsed with the Excel dialect, its parameter markers bound to the parameters.</summary>
		private SqlParser Parse() {
			if(connection == null) {
				throw new InvalidOperationException("The command has no connection.");
			}
			SqlParser query = new SqlParser(commandText, new ExcelDialect());
			if(query.GetFailedParseException() != null) {
				throw new hU("QueryException", PY.gs(query.GetFailedParseException()), query.GetFailedParseException());
			}
			SqlCollection<SqlValueExpression> markers = query.GetStatement().GetParameterList();
			for(int i = 0; markers != null && i < markers.Size(); i++) {
				SqlValueExpression marker = markers.Get(i);
				string name = marker.GetParameterName();
				int index = PY.FM(name) || name == "?" ? i : parameters.IndexOf(name);
				if(index < 0 || index >= parameters.Count) {
					throw new hU("QueryException", "No value was given for the parameter [" + name + "].");
				}
				ExcelParameter parameter = (ExcelParameter)parameters[index];
				marker.SetParameterValue(parameter.Value == DBNull.Value ? null : parameter.Value);
			}
			return query;
		}

		/// <summary>Runs an operation on the connection for the statement's table, and gives the records it emits.</summary>
		private List<OperationRecord> Run(IOperation operation, SqlParser query, OperationRecord input) {
			SqlTable table = query.GetStatement().GetTable();
			if(table != null) {
				input.fU("Table", table.GetName());
				if(!PY.FM(table.GetSchema())) {
					input.fU("schema", table.GetSchema());
				}
			}
			return DataConnection.Run(operation, input, query);
		}

		/// <summary>
		/// A row operation (AppendRow, UpdateRow, DeleteRow) runs as RowOperation's; it gives the number of rows it changed.
		/// INSERT runs once per VALUES row, into the columns it names. UPDATE and DELETE with WHERE RowId = n name
		/// their row; any other WHERE (or none) is read as a SELECT of the table's RowIds, and the statement runs once
		/// per row found, its WHERE replaced by that RowId. A statement naming a temporary table (a batch of staged
		/// rows, which nothing here stages), an INSERT from a query and one without a column list are not run.
		/// </summary>
		private int RowOperation(SqlParser query, string operation) {
			SqlStatement statement = query.GetStatement();
			SqlXsertStatement insert = statement as SqlXsertStatement;
			if(CatalogHelpers.Cs(statement) || (insert != null && (insert.GetQuery() != null || insert.GetColumns().Size() == 0))) {
				throw Unsupported(query);
			}
			if(insert != null) {
				int added = 0;
				for(int i = 0; i < insert.GetValues().Size(); i++) {
					SqlExpression[] values = insert.GetValues().Get(i);
					for(int c = 0; c < values.Length; c++) {
						insert.GetColumns().Get(c).SetValueExpr(values[c]);
					}
					added += Write(query, operation);
				}
				return added;
			}
			if(statement.GetCriteria() is SqlCriteria && CatalogHelpers.I(statement.GetCriteria(), "RowId", false) != null) {
				return Write(query, operation);
			}
			SqlSelectStatement select = new SqlSelectStatement(new ExcelDialect());
			select.SetTable(statement.GetTable());
			select.SetCriteria(statement.GetCriteria());
			SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
			columns.Add(new SqlWildcardColumn((string)null));
			select.SetColumns(columns);
			DataTable rows = Select(new SqlParser(select));
			int affected = 0;
			// From the bottom up, so a deleted row leaves the RowIds of the rows still to delete in place.
			for(int i = rows.Rows.Count - 1; i >= 0; i--) {
				statement.SetCriteria(new SqlCriteria(new SqlGeneralColumn("RowId"), ComparisonType.EQUAL,
					new SqlValueExpression(SqlValueType.NUMBER, Convert.ToString(rows.Rows[i]["RowId"], CultureInfo.InvariantCulture))));
				affected += Write(query, operation);
			}
			return affected;
		}

		private int Write(SqlParser query, string operation) {
			OperationRecord input = MRR.m();
			input.fU("operation", operation);
			int affected = 0;
			foreach(OperationRecord result in Run(new RowOperation(), query, input)) {
				affected += PY.EO(result.vR("@affectedrows"), 0);
			}
			return affected;
		}

		/// <summary>
		/// Reads the rows of the statement's sheet and gives them as a table with the sheet's columns (typed as the
		/// column listing reports them), filtered by the WHERE clause, ordered, limited and projected as the statement says.
		/// </summary>
		private DataTable Select(SqlParser query) {
			SqlQueryStatement statement = query.GetSelect();
			SqlTable sqlTable = statement.GetTable();
			ColumnInfo[] columns = DataConnection.GetColumns(null, sqlTable.GetSchema(), sqlTable.GetName());
			DataTable table = new DataTable(sqlTable.GetName());
			table.Locale = CultureInfo.InvariantCulture;
			foreach(ColumnInfo column in columns) {
				table.Columns.Add(column.GetColumnName(), ClrType(column.GetDataType()));
			}
			// The rows are filtered, sorted and cut to LIMIT/OFFSET here, so the read is given the statement without
			// them (the sheet read would otherwise skip the OFFSET rows in sheet order, before the sort).
			SqlParser read = query;
			if(statement.GetLimitExpr() != null || statement.GetOffsetExpr() != null) {
				read = (SqlParser)query.Clone();
				read.GetSelect().SetLimitExpr(null);
				read.GetSelect().SetOffsetExpr(null);
			}
			foreach(OperationRecord record in Run(new SelectOperation(), read, MRR.m())) {
				DataRow row = table.NewRow();
				foreach(ColumnInfo column in columns) {
					string internalName = column.GetExtraInfo("internalcolumnname") ?? column.GetColumnName();
					row[column.GetColumnName()] = Value(record.vR(internalName), table.Columns[column.GetColumnName()].DataType);
				}
				if(statement.GetCriteria() == null || Matches(statement.GetCriteria(), row)) {
					table.Rows.Add(row);
				}
			}
			DataView view = new DataView(table);
			string orderBy = new StatementReader().o(statement, true);
			if(!PY.FM(orderBy)) {
				view.Sort = SortText(statement);
			}
			DataTable result = Project(statement, view.ToTable());
			int offset = Math.Max(statement.GetOffset(), 0);
			int limit = statement.GetLimit();
			for(int i = result.Rows.Count - 1; i >= 0; i--) {
				if(i < offset || (limit >= 0 && i >= offset + limit)) {
					result.Rows.RemoveAt(i);
				}
			}
			// The key column (RowId) stays the key of the result, so an adapter's command builder (ExcelCommandBuilder) can name rows.
			foreach(ColumnInfo column in columns) {
				if(column.GetIsKey() && result.Columns.Contains(column.GetColumnName())) {
					result.PrimaryKey = new DataColumn[] { result.Columns[column.GetColumnName()] };
					break;
				}
			}
			result.AcceptChanges();
			return result;
		}

		private static string SortText(SqlQueryStatement statement) {
			List<string> parts = new List<string>();
			SqlCollection<SqlOrderSpec> specs = statement.GetOrderBy();
			for(int i = 0; i < specs.Size(); i++) {
				SqlColumn column = specs.Get(i).GetExpr() as SqlColumn;
				if(column == null) {
					throw new hU("QueryException", "Only columns can be ordered by.");
				}
				parts.Add("[" + column.GetColumnName().Replace("]", "\\]") + "]" + (specs.Get(i).GetOrder() == SortOrder.Desc ? " DESC" : " ASC"));
			}
			return string.Join(",", parts.ToArray());
		}

		/// <summary>The statement's columns (all for *), under their aliases.</summary>
		private static DataTable Project(SqlQueryStatement statement, DataTable table) {
			SqlCollection<SqlColumn> selected = statement.GetColumns();
			if(selected == null || selected.Size() == 0 || (selected.Size() == 1 && selected.Get(0) is SqlWildcardColumn)) {
				return table;
			}
			DataTable result = new DataTable(table.TableName);
			result.Locale = CultureInfo.InvariantCulture;
			List<string> sources = new List<string>();
			for(int i = 0; i < selected.Size(); i++) {
				SqlColumn column = selected.Get(i);
				if(!table.Columns.Contains(column.GetColumnName())) {
					throw new hU("QueryException", "The column [" + column.GetColumnName() + "] does not exist in [" + table.TableName + "].");
				}
				string name = PY.FM(column.GetAlias()) ? column.GetColumnName() : column.GetAlias();
				result.Columns.Add(name, table.Columns[column.GetColumnName()].DataType);
				sources.Add(column.GetColumnName());
			}
			foreach(DataRow row in table.Rows) {
				object[] values = new object[sources.Count];
				for(int i = 0; i < values.Length; i++) {
					values[i] = row[sources[i]];
				}
				result.Rows.Add(values);
			}
			return result;
		}

		/// <summary>Whether the row meets the condition (comparisons of a column with a value, AND, OR, NOT).</summary>
		private static bool Matches(SqlConditionNode condition, DataRow row) {
			SqlCondition logical = condition as SqlCondition;
			if(logical != null) {
				bool left = Matches(logical.GetLeft(), row);
				return logical.GetLogicOp() == SqlLogicalOperator.Or ? left || Matches(logical.GetRight(), row) : left && Matches(logical.GetRight(), row);
			}
			SqlConditionNot not = condition as SqlConditionNot;
			if(not != null) {
				return !Matches(not.GetCondition(), row);
			}
			SqlCriteria criteria = condition as SqlCriteria;
			if(criteria == null) {
				throw new hU("QueryException", "The condition [" + condition + "] is not supported.");
			}
			object left2 = Operand(criteria.GetLeft(), row);
			object right = Operand(criteria.GetRight(), row);
			switch(criteria.GetOperator()) {
				case ComparisonType.IS:
					return left2 == null;
				case ComparisonType.IS_NOT:
					return left2 != null;
			}
			if(left2 == null || right == null) {
				return false;
			}
			int order = Compare(left2, right);
			switch(criteria.GetOperator()) {
				case ComparisonType.EQUAL: return order == 0;
				case ComparisonType.NOT_EQUAL: return order != 0;
				case ComparisonType.BIGGER: return order > 0;
				case ComparisonType.BIGGER_EQUAL: return order >= 0;
				case ComparisonType.SMALLER: return order < 0;
				case ComparisonType.SMALLER_EQUAL: return order <= 0;
				default:
					throw new hU("QueryException", "The operator [" + criteria.GetOperator() + "] is not supported.");
			}
		}

		/// <summary>A column's value in the row, or a literal's (null for NULL).</summary>
		private static object Operand(SqlExpression expression, DataRow row) {
			if(expression == null) {
				return null;
			}
			SqlColumn column = expression as SqlColumn;
			if(column != null && !(expression is SqlValueExpression)) {
				if(!row.Table.Columns.Contains(column.GetColumnName())) {
					throw new hU("QueryException", "The column [" + column.GetColumnName() + "] does not exist in [" + row.Table.TableName + "].");
				}
				object value = row[column.GetColumnName()];
				return value == DBNull.Value ? null : value;
			}
			SqlValue literal = expression.Evaluate();
			return literal == null ? null : literal.GetValueAsString(null);
		}

		/// <summary>Compares as numbers when both sides are numbers, as dates when one side is a date, else as text without regard to case.</summary>
		private static int Compare(object left, object right) {
			double a, b;
			if(double.TryParse(Convert.ToString(left, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out a)
				&& double.TryParse(Convert.ToString(right, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out b)) {
				return a.CompareTo(b);
			}
			DateTime d1, d2;
			if((left is DateTime || right is DateTime) && TryDate(left, out d1) && TryDate(right, out d2)) {
				return d1.CompareTo(d2);
			}
			return string.Compare(Convert.ToString(left, CultureInfo.InvariantCulture), Convert.ToString(right, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
		}

		private static bool TryDate(object value, out DateTime date) {
			if(value is DateTime) {
				date = (DateTime)value;
				return true;
			}
			return DateTime.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
		}

		private static Type ClrType(int dbType) {
			switch((DbType)dbType) {
				case DbType.Int16:
				case DbType.Int32: return typeof(int);
				case DbType.Int64: return typeof(long);
				case DbType.Boolean: return typeof(bool);
				case DbType.Double:
				case DbType.Single: return typeof(double);
				case DbType.Decimal:
				case DbType.Currency: return typeof(decimal);
				case DbType.Date:
				case DbType.DateTime:
				case DbType.DateTime2: return typeof(DateTime);
				default: return typeof(string);
			}
		}

		/// <summary>A cell's text as a value of the column's type (DBNull for no value).</summary>
		private static object Value(string text, Type type) {
			if(text == null || (text.Length == 0 && type != typeof(string))) {
				return DBNull.Value;
			}
			try {
				if(type == typeof(string)) {
					return text;
				}
				if(type == typeof(bool)) {
					return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
				}
				if(type == typeof(DateTime)) {
					return DateTime.Parse(text, CultureInfo.InvariantCulture);
				}
				if(type == typeof(int) || type == typeof(long)) {
					return Convert.ChangeType(decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
				}
				return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
			} catch(FormatException ex) {
				throw new hU("QueryException", "The value [" + text + "] is not a " + type.Name + ".", ex);
			}
		}

		private static hU Unsupported(SqlParser query) {
			return new hU("QueryException", "The statement is not supported: " + query.GetOriginal());
		}
	}
}
