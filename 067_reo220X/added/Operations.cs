namespace reo220X {
	using System;
	using System.Collections.Generic;
	using System.Data.Common;

	using EvdeFen.Sql;

	/// <summary>
	/// An item: named attributes (names in any case), each with one or more values. An operation's input and each
	/// row it gives back are items.
	/// </summary>
	internal class AttributeItem {
		internal readonly Dictionary<string, List<string>> Attributes = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
		private bool flag;

		public string qo(string name) {
			List<string> values;
			return Attributes.TryGetValue(name, out values) && values.Count > 0 ? values[0] : null;
		}

		/// <summary>
		/// Sets the attribute's one value (null: removes it).
		/// </summary>
		public void LA(string name, string value) {
			if (value == null) {
				Attributes.Remove(name);
			} else {
				Attributes[name] = new List<string> { value };
			}
		}

		public int qY(string name) {
			List<string> values;
			return Attributes.TryGetValue(name, out values) ? values.Count : 0;
		}

		public string Li(string name, int index) {
			List<string> values;
			return Attributes.TryGetValue(name, out values) && index < values.Count ? values[index] : null;
		}

		/// <summary>
		/// Sets the index-th value of an attribute (a new last value at its count).
		/// </summary>
		public void GF(string name, string value, int index) {
			List<string> values;
			if (!Attributes.TryGetValue(name, out values)) {
				Attributes[name] = values = new List<string>();
			}
			while (values.Count <= index) {
				values.Add(null);
			}
			values[index] = value;
		}

		/// <summary>
		/// The item's mark (a row that is the last of its kind), copied with the item.
		/// </summary>
		public bool qh() {
			return flag;
		}

		public void ck(bool value) {
			flag = value;
		}

		/// <summary>
		/// Removes the attributes: all of them for null or "*", else the one named.
		/// </summary>
		public void cT(string name) {
			if (name == null || name == "*") {
				Attributes.Clear();
			} else {
				Attributes.Remove(name);
			}
		}
	}

	/// <summary>
	/// An operation's run: its statement, connection and input item; the row it is writing (qc), which it hands on
	/// with qX: to the calling operation's callback, or else into the rows of the result.
	/// </summary>
	internal class OperationRun {
		internal readonly SqlParser Statement;
		internal readonly DataConnectionBase Connection;
		internal readonly List<AttributeItem> Rows;
		private readonly AttributeItem input;
		private readonly AttributeItem output;
		private readonly IRowReceiver callback;

		internal OperationRun(SqlParser statement, DataConnectionBase connection, AttributeItem input) : this(statement, connection, input, new AttributeItem(), null, new List<AttributeItem>()) {
		}

		private OperationRun(SqlParser statement, DataConnectionBase connection, AttributeItem input, AttributeItem output, IRowReceiver callback, List<AttributeItem> rows) {
			Statement = statement;
			Connection = connection;
			this.input = input;
			this.output = output;
			this.callback = callback;
			Rows = rows;
		}

		internal AttributeItem Input {
			get { return input; }
		}

		public string qv(string name) {
			return input.qo(name);
		}

		public void jY(string name, string value) {
			output.LA(name, value);
		}

		public AttributeItem qc() {
			return output;
		}

		public AttributeItem qW() {
			return new AttributeItem();
		}

		public void qX() {
			if (callback != null) {
				callback.rA(output);
			} else {
				AttributeItem row = new AttributeItem();
				pH.Hd(output, row, false);
				Rows.Add(row);
			}
			output.cT(null);
			output.ck(false);
		}

		/// <summary>
		/// Runs another operation on the input given; its rows go to callback (when given) and are written into this
		/// run's row.
		/// </summary>
		public void Gj(IEmailOperation operation, AttributeItem operationInput, IRowReceiver rowCallback) {
			operation.rL(new OperationRun(Statement, Connection, operationInput, output, rowCallback, Rows));
		}
	}

	/// <summary>
	/// An operation the provider runs (the ones EmailADOFactory.Operations registers).
	/// </summary>
	internal interface IEmailOperation {
		string rA();
		void rL(OperationRun info);
	}

	/// <summary>
	/// An operation that takes the rows of the operation it runs.
	/// </summary>
	internal interface IRowReceiver {
		void rA(AttributeItem info);
	}

	/// <summary>
	/// The base of the provider's operations: the run, its input item (Y), statement (e), connection (D), whether
	/// the protocol is IMAP (c), the mail operation to run (f: IMAP or POP) and its name (t).
	/// </summary>
	internal class EmailOperationBase {
		protected internal OperationRun cjz;
		protected internal AttributeItem Y;
		protected internal SqlParser e;
		protected internal DataConnectionBase D;
		protected internal bool c;
		protected internal IEmailOperation f;
		protected internal string t = "";
		protected internal bool W;
		protected internal ColumnInfo[] w;
		protected internal StatementReader ad = new StatementReader();

		protected internal void J(OperationRun info) {
			cjz = info;
			Y = info.Input;
			e = info.Statement;
			D = info.Connection;
			c = !pH.kd(Y.qo("Protocol"), "POP");
			f = c ? (IEmailOperation)new ExecuteImapOperation() : new ExecutePopOperation();
		}

		/// <summary>
		/// A fetched message part: its text becomes the row's AttachmentData.
		/// </summary>
		protected internal void E(AttributeItem info) {
			if (!pH.Jn(info.qo("partdata"))) {
				info.LA("AttachmentData", info.qo("partdata"));
			}
		}
	}

	/// <summary>
	/// Reads a statement's parts for the operations: a value a WHERE clause sets, a value an INSERT or UPDATE
	/// gives a column, and the provider's tables and their columns.
	/// </summary>
	internal class StatementReader {
		/// <summary>
		/// The value of `name = value` in the criteria (under AND), or null.
		/// </summary>
		public string ep(SqlConditionNode criteria, string name) {
			SqlCondition condition = criteria as SqlCondition;
			if (condition != null) {
				if (condition.GetLogicOp() != SqlLogicalOperator.And) {
					return null;
				}
				return ep(condition.GetLeft(), name) ?? ep(condition.GetRight(), name);
			}
			SqlCriteria test = criteria as SqlCriteria;
			SqlColumn column = test == null ? null : test.GetLeft() as SqlColumn;
			if (column == null || test.GetOperator() != ComparisonType.EQUAL || !pH.kd(column.GetColumnName(), name)) {
				return null;
			}
			SqlValue value = test.GetRight().Evaluate();
			return value == null ? null : value.GetValueAsString(null);
		}

		/// <summary>
		/// The value an INSERT or UPDATE gives the column, or null.
		/// </summary>
		public string eg(SqlCollection<SqlColumn> columns, string name) {
			if (columns == null) {
				return null;
			}
			foreach (SqlColumn column in columns) {
				if (pH.kd(column.GetColumnName(), name) && column.GetValueExpr() != null) {
					return column.IsValueNull() ? null : column.EvaluateValue().GetValueAsString(null);
				}
			}
			return null;
		}

		/// <summary>
		/// The columns of a table of the provider.
		/// </summary>
		public ColumnInfo[] w(OperationRun info, string table) {
			return info.Connection.GetColumns(null, null, table);
		}

		/// <summary>
		/// The table of the provider by its name (any case); mustExist: an unknown table is an error, else null.
		/// </summary>
		public TableInfo K(OperationRun info, string table, bool mustExist) {
			foreach (TableInfo known in info.Connection.GetTables(null, null, null)) {
				if (pH.kd(known.GetTableName(), table)) {
					return known;
				}
			}
			if (mustExist) {
				throw OperationErrors.O(table, "The table {0} does not exist.", new object[] { table });
			}
			return null;
		}
	}

	/// <summary>
	/// The errors of the operations (their table or operation, a message and its arguments).
	/// </summary>
	internal static class OperationErrors {
		public static ProviderException O(string source, string format, object[] args) {
			return new ProviderException(source + ": " + string.Format(format, args));
		}
	}

	/// <summary>
	/// The errors of the POP operations.
	/// </summary>
	internal static class PopErrors {
		public static ProviderException x(string source, string format, object[] args) {
			return OperationErrors.O(source, format, args);
		}
	}

	/// <summary>
	/// An error with a code (as "403").
	/// </summary>
	internal static class CodedErrors {
		public static ProviderException M(string code, string format, object[] args) {
			return new ProviderException("[" + code + "] " + string.Format(format, args));
		}
	}

	/// <summary>
	/// What an operation asks of the connection (DataConnectionBase.Kf): to change data (w) and to create (N).
	/// </summary>
	internal static class OperationRequirements {
		public const uint w = 2;
		public const uint N = 4;
	}

	/// <summary>
	/// The base that VOq derives from: a result item of the provider's own.
	/// </summary>
	internal class Va : AttributeItem {
	}
}
