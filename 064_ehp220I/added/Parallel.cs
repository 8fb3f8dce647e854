using System;
using EvdeFen.Sql;

namespace ehp220I
{
	/// <summary>A task of a statement's run (StatementTask): ta runs it, handing its result row to output; tD names it.</summary>
	internal interface IStatementTask
	{
		void ta(StatementTaskResult output);

		string tD();
	}

	/// <summary>Takes the rows a reader (RowForwardingReader) reads.</summary>
	internal interface IRowListener
	{
		void mk(NamedValues row);
	}

	/// <summary>A task's result: tC sets its row, aC gives it.</summary>
	internal sealed class StatementTaskResult
	{
		private NamedValues row;

		public void tC(NamedValues result) {
			row = result;
		}

		public NamedValues aC() {
			return row;
		}
	}

	/// <summary>Hears how the tasks of an executor (StatementTaskExecutor) end: ks when one gives its result, sr when one fails.</summary>
	internal interface IStatementTaskListener
	{
		void ks(StatementTaskResult statementResultSet, IStatementTask statement);

		void sr(StatementTaskResult statementResultSet, IStatementTask statement, Exception e);
	}

	/// <summary>
	/// Runs a statement's tasks for a listener, as many at once as it is given (threads); this build runs each task as
	/// it is given, on the caller's thread. A task that fails before it gives a result gives an empty row, so that the
	/// listener counts it; T ends the run.
	/// </summary>
	internal sealed class StatementTaskExecutor
	{
		private readonly IStatementTaskListener listener;

		public StatementTaskExecutor(IStatementTaskListener listener, int threads) {
			this.listener = listener;
		}

		public void d(IStatementTask task) {
			StatementTaskResult output = new StatementTaskResult();
			try {
				task.ta(output);
			} catch (Exception ex) {
				if (output.aC() == null) {
					output.tC(new NamedValues());
				}
				listener.sr(output, task, ex);
				return;
			}
			listener.ks(output, task);
		}

		public void T() {
		}
	}

	/// <summary>The statements of a batch (MultithreadCudOperation.ExpandBatch): one per row of the temporary table, its values given as parameters.</summary>
	internal partial class MultithreadCudOperation
	{
		/// <summary>INSERT INTO table (the temporary table's columns) VALUES (the row's values).</summary>
		private SqlParser u(TemporaryColumnMap columns, TemporaryTableRows rows, string table) {
			string[] names = Array.ConvertAll(columns.v, n => "[" + n + "]");
			string[] markers = Array.ConvertAll(columns.v, n => "@p" + Array.IndexOf(columns.v, n));
			return Bind("INSERT INTO " + table + " (" + string.Join(", ", names) + ") VALUES (" + string.Join(", ", markers) + ")", columns, rows);
		}

		/// <summary>UPDATE table SET (the row's values of the columns that are no key) WHERE (the key columns equal the row's).</summary>
		private SqlParser c(TemporaryColumnMap columns, TemporaryTableRows rows, string table) {
			return Bind("UPDATE " + table + " SET " + string.Join(", ", Pairs(columns, false)) + Where(columns), columns, rows);
		}

		/// <summary>DELETE FROM table WHERE (the key columns equal the row's).</summary>
		private SqlParser Y(TemporaryColumnMap columns, TemporaryTableRows rows, string table) {
			return Bind("DELETE FROM " + table + Where(columns), columns, rows);
		}

		private static string Where(TemporaryColumnMap columns) {
			string[] keys = Pairs(columns, true);
			return keys.Length == 0 ? "" : " WHERE " + string.Join(" AND ", keys);
		}

		/// <summary>"[name] = @pN" of the key columns (or of the others).</summary>
		private static string[] Pairs(TemporaryColumnMap columns, bool keys) {
			System.Collections.Generic.List<string> pairs = new System.Collections.Generic.List<string>();
			for (int i = 0; i < columns.v.Length; i++) {
				if (columns.n[i].GetIsKey() == keys) {
					pairs.Add("[" + columns.v[i] + "] = @p" + i);
				}
			}
			return pairs.ToArray();
		}

		private static SqlParser Bind(string sql, TemporaryColumnMap columns, TemporaryTableRows rows) {
			SqlParser statement = SqlParser.Parse(sql);
			foreach (SqlValueExpression parameter in statement.GetStatement().GetParameterList()) {
				parameter.SetParameterValue(rows.Value(int.Parse(parameter.GetParameterName().Substring(2), System.Globalization.CultureInfo.InvariantCulture)));
			}
			return statement;
		}
	}

	/// <summary>The parts of a statement's JSON body that StatementAnalyzer's files do not hold.</summary>
	internal partial class StatementAnalyzer
	{
		/// <summary>
		/// The kind the body writes a value as (JsonPathBuilder: 0 object, 1 array, 2 string, 3 number, 4 boolean); for a column the
		/// table's sampled columns do not hold, a number or boolean literal keeps its kind.
		/// </summary>
		private int Y(ColumnInfo column, SqlValueExpression literal, string value) {
			SqlValueType type = literal.Evaluate().GetValueType();
			return column == null && type == SqlValueType.NUMBER ? 3 : column == null && type == SqlValueType.BOOLEAN ? 4 : GetJsonValueType(column, value);
		}

		/// <summary>Whether the WHERE holds conditions besides the document's key and partition key (a read of the document checks them first).</summary>
		internal bool Others() {
			return filters.x() > (partitionKey != null ? 2 : 1);
		}
	}
}
