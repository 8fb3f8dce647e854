namespace ft220W
{
	using EvdeFen.Sql;
	using System;
	using System.Data;
	using System.Data.Common;

	/// <summary>
	///     The QueryExecution for delete mode
	/// </summary>
	internal sealed class DeleteQueryExecution : QueryExecution
	{
		/// <summary>
		///     Creates an instance of the QueryExecution for delete mode
		/// </summary>
		/// <param name="database">
		///     Database
		/// </param>
		/// <param name="logger">
		///     Logger
		/// </param>
		/// <param name="rowtocommit">
		///     The row count to commit
		/// </param>
		public DeleteQueryExecution(Yd database, ILogger logger, int rowtocommit) : base(database, logger, rowtocommit)
		{
		}

		/// <summary>
		/// Runs the generated DELETE, or the soft-delete UPDATE, once per reader row through the
		/// base batch path. Always returns a non-null result.
		/// </summary>
		public override TCh U(IResultSet reader, SqlTable table, ColumnInfo[] columns, int[] keyIndex, TCB option)
		{
			TCh result;
			DbCommand command = null;
			try
			{
				lock (M.XQ())
				{
					DataTable dataTable;
					command = N(table, columns, keyIndex, out dataTable, option);
					// A copy of the option is used, so raising a negative K to 0 leaves the
					// caller's value unchanged.
					TCB tCB = option.k();
					bool flag = tCB.K < 0;
					if (flag)
					{
						tCB.K = 0;
					}
					try
					{
						// rS and rM are paired in try/finally so rM always runs for the table.
						M.rS(table);
						result = Y(command, dataTable, reader, columns, keyIndex, tCB);
					}
					finally
					{
						M.rM(table);
					}
				}
			}
			finally
			{
				bool flag5 = command != null;
				if (flag5)
				{
					command.Dispose();
				}
			}
			bool flag6 = result == null;
			if (flag6)
			{
				result = new TCh();
			}
			return result;
		}

		/// <summary>
		///     Returns a SQL statement
		/// </summary>
		/// <param name="table">
		///     SqlTable
		/// </param>
		/// <param name="columns">
		///     Columns
		/// </param>
		/// <param name="keyIndex">
		///     Index value for key column
		/// </param>
		/// <param name="option">
		///     Options
		/// </param>
		/// <returns>
		///     SQL statement
		/// </returns>
		protected internal override string T(SqlTable table, ColumnInfo[] columns, int[] keyIndex, TCB option)
		{
			// The key columns are joined with AND into the WHERE clause, using position-numbered
			// parameters (@p1 for position 0). When keyIndex holds only -1, the criteria stay
			// null.
			SqlConditionNode sqlConditionNode = null;
			for (int i = 0; i < columns.Length; i++)
			{
				bool flag = keyIndex[i] != -1;
				if (flag)
				{
					SqlGeneralColumn left = new SqlGeneralColumn(columns[keyIndex[i]].GetColumnName());
					SqlValueExpression right = new SqlValueExpression("@p" + (i + 1));
					bool flag2 = sqlConditionNode == null;
					if (flag2)
					{
						sqlConditionNode = new SqlCriteria(left, ComparisonType.EQUAL, right);
					}
					else
					{
						sqlConditionNode = new SqlCondition(sqlConditionNode, SqlLogicalOperator.And, new SqlCriteria(left, ComparisonType.EQUAL, right));
					}
				}
			}
			// When option.y matches "SoftDelete" by oCm.VU, rows are flagged by setting
			// _cdatasync_deleted to true rather than removed. The target table must have that
			// column.
			bool flag3 = oCm.VU(option.y, "SoftDelete");
			string result;
			if (flag3)
			{
				SqlUpdateStatement sqlUpdateStatement = new SqlUpdateStatement(null);
				sqlUpdateStatement.SetTable(table);
				SqlCollection<SqlColumn> sqlCollection = new SqlCollection<SqlColumn>();
				// The literal true is rendered by M.Ur, so the value follows the target database's
				// dialect.
				SqlExpression right2 = new SqlValueExpression(SqlValueType.BOOLEAN, oCm.fv(M.Ur(true, 3, 0)));
				SqlGeneralColumn item = new SqlGeneralColumn("_cdatasync_deleted", right2);
				sqlCollection.Add(item);
				sqlUpdateStatement.SetColumns(sqlCollection);
				sqlUpdateStatement.SetCriteria(sqlConditionNode);
				result = M.rh(sqlUpdateStatement);
			}
			else
			{
				SqlDeleteStatement sqlDeleteStatement = new SqlDeleteStatement(null);
				sqlDeleteStatement.SetTable(table);
				sqlDeleteStatement.SetCriteria(sqlConditionNode);
				result = M.rh(sqlDeleteStatement);
			}
			return result;
		}
	}
}
