/*
 * Loads rows into a destination table in two stages: rows are first written into a newly created
 * temporary table, then moved to the destination in one step. U names and recreates the temporary
 * table and buffers reader rows in a DataTable through Nb and Y. When M.Tc returns a helper for
 * the option, Z hands each buffered batch to that helper instead of taking the base adapter path.
 * TransferToDestination then either copies the temporary rows into the existing destination or
 * renames the temporary table into its place, and U afterwards drops any temporary table that
 * remains. All database work in U runs while holding the lock object returned by M.XQ().
 */
namespace ft220W
{
	using EvdeFen.Sql;
	using System;
	using System.Data;
	using System.Data.Common;

	/// <summary>
	///     The QueryExecution for bulk copy mode
	/// </summary>
	internal sealed class BulkCopyQueryExecution : QueryExecution
	{
		/// <summary>
		///     Creates an instance of the QueryExecution for bulk copy mode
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
		public BulkCopyQueryExecution(Yd database, ILogger logger, int rowtocommit) : base(database, logger, rowtocommit)
		{
		}

		public override TCh U(IResultSet reader, SqlTable table, ColumnInfo[] columns, int[] keyIndex, TCB option)
		{
			TCh result;
			DbCommand command = null;
			// The temporary table name is the destination name plus a suffix taken from the
			// option, or "evdefen_d_temp" when oCm.Ah reports that option as unusable.
			string name = option.duv;
			bool flag = oCm.Ah(name);
			if (flag)
			{
				name = "evdefen_d_temp";
			}
			SqlTable memberTable = null;
			bool flag2 = oCm.Ah(table.GetSchema());
			// When oCm.Ah reports the schema as unusable, the name is table + "_" + suffix, e.g.
			// "Leads_evdefen_d_temp". Otherwise the schema is folded into the name, e.g.
			// "dbo_Leads_evdefen_d_temp", so equal table names in different schemas do not share
			// one temporary table.
			if (flag2)
			{
				memberTable = new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName() + "_" + name);
			}
			else
			{
				memberTable = new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetSchema() + "_" + table.GetName() + "_" + name);
			}
			try
			{
				bool flag3 = I != null;
				if (flag3)
				{
					I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "Begin to transfer rows into the table {0}.", new string[]
					{
						table.GetFullName('[', ']'),
						"SQL ",
						"Bulk  "
					}, "SQL ", "Bulk  ");
				}
				// The lock covers temporary table creation, loading, transfer and cleanup, so
				// executions sharing this lock object cannot interleave their work.
				lock (M.XQ())
				{
					// Passing true drops any leftover table of the same name first. This includes
					// a table left behind when an earlier run threw before the cleanup at the end
					// of this block.
					memberTable = CreateTempTable(memberTable, columns, true, option);
					DataTable dataTable;
					command = N(memberTable, columns, keyIndex, out dataTable, option);
					TCB tCB = option.k();
					// K is raised to at least 0 on tCB before tCB reaches Y.
					bool flag4 = tCB.K < 0;
					if (flag4)
					{
						tCB.K = 0;
					}
					// m is the field that Z reads. When M.Tc gives null, Z falls back to base.Z;
					// otherwise the helper is pointed at the temporary table and given the column
					// mapping from Cv.j.
					m = M.Tc(option);
					bool flag5 = m != null;
					if (flag5)
					{
						m.u(memberTable);
						m.a(Cv.j(columns, keyIndex));
						bool flag6 = I != null;
						if (flag6)
						{
							I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "Use the BulkCopy mode to insert data to temporary table {0}", new string[]
							{
								m.X(),
								"SQL ",
								"Bulk  "
							}, "SQL ", "Bulk  ");
						}
					}
					try
					{
						// M.rS and M.rM bracket the load, and the finally keeps the rM call even
						// when Y throws.
						M.rS(memberTable);
						result = Y(command, dataTable, reader, columns, keyIndex, tCB);
					}
					finally
					{
						M.rM(memberTable);
					}
					bool flag7 = I != null;
					if (flag7)
					{
						I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[{2}|{3}] [Insert Temporary Table Mode] ", "{0} row(s) is inserted into the temporary table {1}", new string[]
						{
							(result == null) ? "0" : result.Q.ToString(),
							memberTable.GetFullName('[', ']'),
							"SQL ",
							"Bulk  "
						}, "SQL ", "Bulk  ");
					}
					// reader.GetMetadata() supplies the source column layout, which
					// TransferToDestination passes to R.W when it adjusts the destination schema.
					TransferToDestination(memberTable, table, reader.GetMetadata(), option);
					bool flag8 = I != null;
					if (flag8)
					{
						I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[{2}|{3}] [Insert Temporary Table Mode] ", "{0} row(s) is inserted into the table {1}.", new string[]
						{
							(result == null) ? "0" : result.Q.ToString(),
							table.GetFullName('[', ']'),
							"SQL ",
							"Bulk  "
						}, "SQL ", "Bulk  ");
					}
					bool flag9 = memberTable != null;
					if (flag9)
					{
						// A failure to drop the temporary table is logged at Yd.ajd and swallowed,
						// so rows already moved to the destination are still returned as a
						// success.
						try
						{
							bool flag10 = Cv.R(M, memberTable);
							if (flag10)
							{
								Cv.v(M, memberTable);
							}
							bool flag11 = I != null;
							if (flag11)
							{
								I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "The temporary table {0} is deleted.", new string[]
								{
									memberTable.GetFullName('[', ']'),
									"SQL ",
									"Bulk  "
								}, "SQL ", "Bulk  ");
							}
						}
						catch (Exception ex)
						{
							bool flag12 = I != null;
							if (flag12)
							{
								I.Log(Yd.ajd, "[" + M.wJ() + "|Q-Id]\t[{2}|{3}] [Insert Temporary Table Mode] ", "Unable to delete the temporary table: {0}. Error: {1}", new string[]
								{
									memberTable.GetFullName('[', ']'),
									oCm.qR(ex),
									"SQL ",
									"Bulk  "
								}, "SQL ", "Bulk  ");
							}
						}
					}
				}
			}
			catch (Exception ex2)
			{
				// Any other failure is logged and rethrown unchanged, and the finally below still
				// disposes the command.
				bool flag13 = I != null;
				if (flag13)
				{
					I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[SQL |Bulk  ] [Insert Temporary Table Mode] ", "Unable to transfer rows. " + oCm.qR(ex2), "SQL ", "Bulk  ");
				}
				throw;
			}
			finally
			{
				bool flag14 = command != null;
				if (flag14)
				{
					command.Dispose();
				}
			}
			// A null result from Y is replaced by an empty TCh, so a normal return never yields
			// null.
			bool flag15 = result == null;
			if (flag15)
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
			// Builds INSERT INTO table with one column for each keyIndex entry that is not -1: the
			// column is columns[keyIndex[i]] and its value is @p(i+1). For example, keyIndex {2,
			// -1, 0} gives columns[2] = @p1 and columns[0] = @p3, and @p2 is skipped. keyIndex
			// needs at least columns.Length entries.
			SqlCollection<SqlColumn> sqlCollection = new SqlCollection<SqlColumn>();
			for (int i = 0; i < columns.Length; i++)
			{
				bool flag = keyIndex[i] != -1;
				if (flag)
				{
					sqlCollection.Add(new SqlGeneralColumn(columns[keyIndex[i]].GetColumnName(), new SqlValueExpression("@p" + (i + 1))));
				}
			}
			SqlInsertStatement sqlInsertStatement = new SqlInsertStatement(null);
			sqlInsertStatement.SetTable(table);
			sqlInsertStatement.SetColumns(sqlCollection);
			return M.rh(sqlInsertStatement);
		}

		protected internal override TCh Z(DbDataAdapter adapter, DbTransaction trx, DataTable lTd)
		{
			// With no helper in m this defers to base.Z. Otherwise the helper receives the
			// transaction and the whole buffered DataTable, and the reported count is the number
			// of buffered rows.
			bool flag = m == null;
			TCh result;
			if (flag)
			{
				result = base.Z(adapter, trx, lTd);
			}
			else
			{
				try
				{
					TCh tCh = new TCh();
					m.c(trx);
					m.T(lTd);
					tCh.Q = lTd.Rows.Count;
					result = tCh;
				}
				finally
				{
					// Clearing in the finally empties the buffer even after a failed send, so Nb
					// starts the next batch on an empty table.
					lTd.Rows.Clear();
				}
			}
			return result;
		}

		protected internal override void Nb(DataTable lTd, object[] values)
		{
			// values must follow the column order of the DataTable built by N, because
			// DataTable.Rows.Add assigns them by position.
			lTd.Rows.Add(values);
		}

		private SqlTable CreateTempTable(SqlTable table, ColumnInfo[] columns, bool drop, TCB option)
		{
			// With drop set, a failure while checking or dropping the old table is logged at
			// Yd.ajd and ignored, and creation through R.L still runs.
			bool flag = drop;
			if (flag)
			{
				try
				{
					bool flag2 = Cv.R(M, table);
					if (flag2)
					{
						Cv.v(M, table);
					}
					bool flag3 = I != null;
					if (flag3)
					{
						I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "The temporary table {0} was dropped.", new string[]
						{
							table.GetFullName('[', ']'),
							"SQL ",
							"Bulk  "
						}, "SQL ", "Bulk  ");
					}
				}
				catch (Exception)
				{
					bool flag4 = I != null;
					if (flag4)
					{
						I.Log(Yd.ajd, "[" + M.wJ() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "Unable to drop the temporary table {0}.", new string[]
						{
							table.GetFullName('[', ']'),
							"SQL ",
							"Bulk  "
						}, "SQL ", "Bulk  ");
					}
				}
			}
			R.L(table, columns, option);
			bool flag5 = I != null;
			if (flag5)
			{
				I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "The temporary table {0} was created.", new string[]
				{
					table.GetFullName('[', ']'),
					"SQL ",
					"Bulk  "
				}, "SQL ", "Bulk  ");
			}
			// The same SqlTable instance is returned.
			return table;
		}

		private void TransferToDestination(SqlTable tempTable, SqlTable destTable, ColumnInfo[] destTableCols, TCB option)
		{
			// When option.V is set, the destination work runs in one transaction. It is committed
			// at the end, or rolled back on any exception before rethrowing.
			bool v = option.V;
			if (v)
			{
				M.BeginTransaction();
			}
			ColumnInfo[] columns;
			try
			{
				// Any error while reading the destination columns is treated like a missing table:
				// columns becomes null and the rename path is taken.
				columns = M.GetColumns(destTable.GetCatalog(), destTable.GetSchema(), destTable.GetName());
			}
			catch (Exception)
			{
				columns = null;
			}
			try
			{
				// flag is true only when the destination already has columns. It selects a copy
				// (true) or a rename (false).
				bool flag = columns != null && columns.Length > 0;
				if (flag)
				{
					// When G(1) and Q(1) both hold, the existing destination is dropped and flag
					// is cleared, so the temporary table is renamed into its place instead of
					// copied.
					bool flag2 = option.G(1) && option.Q(1);
					if (flag2)
					{
						Cv.v(M, destTable);
						flag = false;
						bool flag3 = I != null;
						if (flag3)
						{
							I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "Drop table {0}", new string[]
							{
								destTable.GetFullName('[', ']'),
								"SQL ",
								"Bulk  "
							}, "SQL ", "Bulk  ");
						}
					}
					else
					{
						// Otherwise, when G(2) and C(1) hold, the destination is truncated but
						// kept, and the copy below fills it again.
						bool flag4 = option.G(2) && option.C(1);
						if (flag4)
						{
							Cv.s(M, destTable);
							bool flag5 = I != null;
							if (flag5)
							{
								I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "Truncate table {0}", new string[]
								{
									destTable.GetFullName('[', ']'),
									"SQL ",
									"Bulk  "
								}, "SQL ", "Bulk  ");
							}
						}
					}
				}
				bool flag6 = flag;
				if (flag6)
				{
					bool flag7 = option.G(1);
					if (flag7)
					{
						// R.W receives both the source layout and the destination's existing
						// columns, and it runs only under G(1).
						R.W(destTable, destTableCols, columns, option);
					}
					bool flag8 = I != null;
					if (flag8)
					{
						I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[{1}|{2}] [Insert Temporary Table Mode] ", "Ensure the schema for the table {0}", new string[]
						{
							destTable.GetFullName('[', ']'),
							"SQL ",
							"Bulk  "
						}, "SQL ", "Bulk  ");
					}
					// Copying leaves the temporary table in place, and U drops it afterwards.
					Cv.E(M, tempTable, destTable);
					bool flag9 = I != null;
					if (flag9)
					{
						I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[{2}|{3}] [Insert Temporary Table Mode] ", "Copy table rows from table {0} to {1}", new string[]
						{
							tempTable.GetFullName('[', ']'),
							destTable.GetFullName('[', ']'),
							"SQL ",
							"Bulk  "
						}, "SQL ", "Bulk  ");
					}
				}
				else
				{
					// After the rename the destination holds the loaded rows directly, and the
					// drop in U runs only when Cv.R reports true for the temporary table.
					Cv.u(M, tempTable, destTable);
					bool flag10 = I != null;
					if (flag10)
					{
						I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[{2}|{3}] [Insert Temporary Table Mode] ", "Rename table {0} to {1}", new string[]
						{
							tempTable.GetFullName('[', ']'),
							destTable.GetFullName('[', ']'),
							"SQL ",
							"Bulk  "
						}, "SQL ", "Bulk  ");
					}
				}
				bool flag11 = v;
				if (flag11)
				{
					M.CommitTransaction();
				}
			}
			catch (Exception)
			{
				bool flag12 = v;
				if (flag12)
				{
					M.RollbackTransaction();
				}
				throw;
			}
		}
	}
}
