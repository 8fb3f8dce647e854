/*
 * Applies reader rows to an existing table as one parameterized UPDATE per row, matching rows on
 * the key columns. BuildUpdateStatement produces the statement, and U parses it and ties each
 * parameter back to an entry of keyIndex and then to a reader column. U executes the statement
 * once per reader row and sums the affected rows into the returned TCh. The work runs under the
 * lock object from M.XQ(), inside one transaction when option.V is set.
 */
namespace ft220W
{
	using EvdeFen.Sql;
	using System;

	/// <summary>
	///     The QueryExecution for update mode
	/// </summary>
	internal sealed class UpdateQueryExecution : QueryExecution
	{
		/// <summary>
		///     Creates an instance of the QueryExecution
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
		public UpdateQueryExecution(Yd database, ILogger logger, int rowtocommit) : base(database, logger, rowtocommit)
		{
		}

		public override TCh U(IResultSet reader, SqlTable table, ColumnInfo[] columns, int[] keyIndex, TCB option)
		{
			TCh result = new TCh();
			lock (M.XQ())
			{
				// Parameters are named @p plus the destination column index, and the matching loop
				// below relies on that naming.
				string sql = BuildUpdateStatement(table, columns, keyIndex);
				SqlParser sqlParser = SqlParser.Parse(sql);
				QueryParameterCollection queryParameterCollection = new QueryParameterCollection();
				RebuildOptions rebuildOptions = M.TZ();
				bool useParameterName = M.wI().G;
				dQC<string> parameterNames = new dQC<string>();
				foreach (SqlValueExpression sqlValueExpression in sqlParser.GetStatement().GetParameterList())
				{
					parameterNames.Add(sqlValueExpression.GetParameterName());
					// M.wI().G chooses whether parameters are bound by their raw names or by the
					// named form built with rebuildOptions. parameterNames keeps the raw names in
					// the same order for matching.
					queryParameterCollection.Add(new QueryParameter(useParameterName ? sqlValueExpression.GetParameterName() : sqlValueExpression.GetValueAsNamedParameter(rebuildOptions), null));
				}
				ColumnInfo[] metadata = reader.GetMetadata();
				int[] array = new int[queryParameterCollection.Size()];
				int num = array.Length - 1;
				// array[i] becomes the position j in keyIndex whose "p" + keyIndex[j] matches
				// parameter i through oCm.W, or -1 when none matches. If keyIndex repeats a value,
				// the first match wins.
				for (int i = 0; i <= num; i++)
				{
					string text = parameterNames.bw(i);
					array[i] = -1;
					int num2 = keyIndex.Length - 1;
					for (int j = 0; j <= num2; j++)
					{
						bool flag = oCm.W(text, 1, "p" + keyIndex[j], 0);
						if (flag)
						{
							array[i] = j;
							break;
						}
					}
				}
				// Holds the reader column position for each destination column name, found by Cv.Q
				// with option.U. Every destination column has an entry.
				int[] array2 = new int[columns.Length - 1 + 1];
				int num3 = columns.Length - 1;
				for (int k = 0; k <= num3; k++)
				{
					array2[k] = Cv.Q(reader.GetMetadata(), columns[k].GetColumnName(), option.U);
				}
				SQLQuery query = new SQLQuery(sqlParser, 1);
				bool v = option.V;
				if (v)
				{
					M.BeginTransaction();
				}
				M.rS(table);
				try
				{
					// Each reader row runs the same parsed query with new parameter values. The
					// statement is created per row and closed in the finally together with its
					// result set.
					while (reader.Next())
					{
						IDataStatement dataStatement = null;
						IResultSet resultSet = null;
						try
						{
							dEB parameterLog = null;
							int num4 = array.Length - 1;
							for (int l = 0; l <= num4; l++)
							{
								QueryParameter queryParameter = queryParameterCollection.Get(l);
								// Example: with columns [Id (key), Name] and keyIndex {1, 0},
								// BuildUpdateStatement gives SET Name = @p1 WHERE Id = @p0.
								// Parameter @p1 matches j = 0, keyIndex[0] is 1, and array2[1] is
								// the reader position of Name. A -1 there binds null and logs the
								// column as unknown.
								int num5 = array2[keyIndex[array[l]]];
								object value = null;
								ColumnInfo columnInfo = null;
								bool flag3 = num5 != -1;
								if (flag3)
								{
									columnInfo = metadata[num5];
									value = reader.GetValue(num5);
								}
								queryParameter.SetValue(value);
								// The data type always comes from the destination column, even
								// when the reader has no matching column and the value is null.
								queryParameter.SetDataType(columns[keyIndex[array[l]]].GetDataType());
								bool flag2 = I != null;
								if (flag2)
								{
									bool flag4 = parameterLog == null;
									if (flag4)
									{
										parameterLog = new dEB();
									}
									else
									{
										parameterLog.lT(", ");
									}
									bool flag5 = columnInfo == null;
									if (flag5)
									{
										parameterLog.lT(YF.O("[Parameter Column:{0}, DataType:{1}, Value:{2}]", new object[] { queryParameter.GetName(), "<UNKNOWN>", "<NULL>" }));
									}
									else
									{
										parameterLog.lT(YF.O("[Parameter Column:{0}, DataType:{1}, Value:{2}]", new object[] { columnInfo.GetColumnName(), columnInfo.GetDataType(), (value == null) ? "<NULL>" : value }));
									}
								}
							}
							bool flag10 = I != null;
							if (flag10)
							{
								I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[SQL |Transc] ", YF.O("Prepared Parameters: {0}.", new object[] { parameterLog.ToString() }), "SQL ", "Transc");
							}
							dataStatement = M.CreateStatement(query);
							resultSet = M.ExecuteQuery(dataStatement, queryParameterCollection, 0);
							// GetRowsAffected is added for each row, so the total counts rows
							// reported by the database, not rows read.
							result.Q += resultSet.GetRowsAffected();
						}
						catch (Exception ex2)
						{
							bool flag6 = I != null;
							if (flag6)
							{
								I.Log(2, "", "[" + M.wJ() + "|Q-Id]\t[{1}|{2}] Updating duplicate row is failed. Error:{0}", new string[]
								{
									oCm.qR(ex2),
									"SQL ",
									"Transc"
								}, "SQL ", "Transc");
							}
							// Rethrowing stops the loop at the first failing row, and the outer
							// catch rolls back when option.V started a transaction.
							throw;
						}
						finally
						{
							bool flag7 = resultSet != null;
							if (flag7)
							{
								resultSet.Close();
							}
							bool flag8 = dataStatement != null;
							if (flag8)
							{
								dataStatement.Close();
							}
						}
					}
					// The commit happens only after every row has succeeded, including when the
					// reader yielded no rows.
					bool v2 = option.V;
					if (v2)
					{
						M.CommitTransaction();
					}
				}
				catch (Exception)
				{
					bool v3 = option.V;
					if (v3)
					{
						M.RollbackTransaction();
					}
					throw;
				}
				bool flag9 = I != null;
				if (flag9)
				{
					I.Log(5, "", "[" + M.wJ() + "|Q-Id]\t[{1}|{2}] Updating duplicate row is successful. Effected Row: {0}", new string[]
					{
						result.Q.ToString(),
						"SQL ",
						"Transc"
					}, "SQL ", "Transc");
				}
			}
			return result;
		}

		protected internal override string T(SqlTable table, ColumnInfo[] columns, int[] keyIndex, TCB option)
		{
			// U builds its SQL with BuildUpdateStatement and does not call this, which returns
			// null.
			return null;
		}

		/// <summary>
		///     Returns an update SQL statement
		/// </summary>
		/// <param name="table">
		///     Table
		/// </param>
		/// <param name="columns">
		///     Columns
		/// </param>
		/// <param name="columnDest">
		///     Column dest
		/// </param>
		/// <returns>
		///     An SQL update statement
		/// </returns>
		protected internal string BuildUpdateStatement(SqlTable table, ColumnInfo[] columns, int[] columnDest)
		{
			SqlUpdateStatement sqlUpdateStatement = new SqlUpdateStatement(null);
			SqlCollection<SqlColumn> sqlCollection = new SqlCollection<SqlColumn>();
			SqlConditionNode sqlConditionNode = null;
			int num = columnDest.Length - 1;
			// Entries of -1 are skipped. Key columns (GetIsKey) become equality tests joined with
			// AND in the WHERE clause, and all other columns become SET assignments. Each uses @p
			// plus the column index, so one index gives the same name in both parts.
			for (int i = 0; i <= num; i++)
			{
				bool flag = columnDest[i] != -1;
				if (flag)
				{
					ColumnInfo columnInfo = columns[columnDest[i]];
					bool isKey = columnInfo.GetIsKey();
					if (isKey)
					{
						SqlCriteria sqlCriteria = new SqlCriteria(new SqlGeneralColumn(columnInfo.GetColumnName()), ComparisonType.EQUAL, new SqlValueExpression("@p" + columnDest[i]));
						bool flag2 = sqlConditionNode == null;
						if (flag2)
						{
							sqlConditionNode = sqlCriteria;
						}
						else
						{
							sqlConditionNode = new SqlCondition(sqlConditionNode, SqlLogicalOperator.And, sqlCriteria);
						}
					}
					else
					{
						SqlColumn value = new SqlGeneralColumn(columnInfo.GetColumnName(), new SqlValueExpression("@p" + columnDest[i]));
						sqlCollection.Add(value);
					}
				}
			}
			sqlUpdateStatement.SetColumns(sqlCollection);
			sqlUpdateStatement.SetTable(table);
			sqlUpdateStatement.SetCriteria(sqlConditionNode);
			SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder();
			sqlBuilder.SetStatement(sqlUpdateStatement);
			return sqlBuilder.Build();
		}
	}
}
