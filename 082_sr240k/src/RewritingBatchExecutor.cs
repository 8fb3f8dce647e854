/*
 * Collects the parameter sets of one parsed statement and turns them into SQL text. For an INSERT,
 * each call's values are rendered as literals and appended as another "(...)" row to a pending
 * multi-row INSERT. When the estimated size would pass the limit from base.C.n().hu(), that INSERT
 * is moved into the finished list and a new one is started. Any other statement type, and any call
 * with no parameters, produces a separate statement per call. P and S read the finished list, and
 * K reads the pending statement, which is not in that list.
 */
using System.Data;
using EvdeFen.Sql;

namespace sr240k
{
	// Token: 0x02000065 RID: 101
	internal sealed partial class RewritingBatchExecutor : BatchExecutor
	{
		// Token: 0x060010B3 RID: 4275 RVA: 0x00060008 File Offset: 0x0005E208
		public RewritingBatchExecutor(MariaDBStatement helper, SqlParser sqlParser) : base(helper, sqlParser)
		{
			
		}
		
		/// <summary>
		/// Starts true and turns false once any call with parameters sees a non-INSERT statement;
		/// nothing shown sets it back.
		/// </summary>
		public bool O() {
			return batchable;
		}

		// Token: 0x060010B5 RID: 4277 RVA: 0x000600FE File Offset: 0x0005E2FE
		public override void IW(QueryParameterCollection parameters)
		{
			base.c++;
			if (parameters != null && parameters.Size() != 0)
			{
				// Non-INSERT statements are not merged, so each parameter set becomes its own
				// fully built statement.
				if (EvdeFen.Sql.StatementType.INSERT != base.l.GetStatementType())
				{
					this.batchable = false;
					this.AppendStatement(parameters);
					return;
				}
				SqlInsertStatement insert = base.l.GetInsert();
				// Table columns are fetched on the first INSERT call and reused for every later
				// row; they supply the type codes that decide quoting.
				if (this.tableColumns == null)
				{
					// The schema goes in the first argument when this.w is set and in the second
					// otherwise.
					if (this.w)
					{
						this.tableColumns = base.C.GetConnection().GetColumns(null, insert.GetTable().GetSchema(), insert.GetTable().GetName());
					}
					else
					{
						this.tableColumns = base.C.GetConnection().GetColumns(insert.GetTable().GetSchema(), null, insert.GetTable().GetName());
					}
				}
				// An empty pending statement means this row opens a new INSERT, header included.
				if (this.statement.d() == 0)
				{
					this.StartInsert(insert, parameters);
					return;
				}
				this.rowBuffer.S(0);
				this.rowBuffer.Xc(",").Xc("(");
				this.AppendValues(this.rowBuffer, this.valueBuffer, this.quotedValues, parameters, insert);
				this.rowBuffer.Xc(")");
				ServerCharacterSet charset = base.C.n().i().G();
				// The estimate is the pending statement's characters plus the new row's, times
				// charset.R(). For example, 900 + 50 characters with R() of 3 gives 2850, and 2855
				// after adding 4 + 1 is compared with hu().
				int num = (this.statement.d() + this.rowBuffer.d()) * charset.R();
				if (num + 4 + 1 > base.C.n().hu())
				{
					// Over the limit, the pending INSERT is finished without this row, and the row
					// is rebuilt as the start of a fresh INSERT.
					this.statements.Add(this.statement.ToString());
					this.statement.S(0);
					this.StartInsert(insert, parameters);
					return;
				}
				this.statement.Xc(this.rowBuffer.ToString());
				return;
			}
			else
			{
				// With no parameters, any pending statement is moved into the list first, and the
				// value of base.C.v() starts a statement of its own.
				if (this.statement.d() > 0)
				{
					this.statements.Add(this.statement.ToString());
					this.statement.S(0);
				}
				this.statement.Xc(base.C.v());
				return;
			}
		}

		// Token: 0x060010B6 RID: 4278 RVA: 0x000602CC File Offset: 0x0005E4CC
		private void StartInsert(SqlInsertStatement insert, QueryParameterCollection parameters)
		{
			TableColumns columnLookup = new TableColumns(this.tableColumns);
			this.statement.Xc("INSERT INTO ");
			if (insert.GetTable().GetSchema() != null)
			{
				this.statement.Xc("`").Xc(insert.GetTable().GetSchema()).Xc("`").Xc(".");
			}
			this.statement.Xc("`").Xc(insert.GetTable().GetName()).Xc("`").Xc(" ");
			SqlCollection<SqlColumn> columns = insert.GetColumns();
			if (columns != null && columns.Size() > 0)
			{
				this.statement.Xc("(");
				// Flags are indexed by position in the column list, matching the order of values
				// in the VALUES row.
				this.quotedValues = new bool[columns.Size()];
				for (int i = 0; i < columns.Size(); i++)
				{
					int dataType = columnLookup.O(columns.Get(i).GetColumnName()).GetDataType();
					this.quotedValues[i] = RewritingBatchExecutor.IsQuoted(dataType);
					this.statement.Xc("`").Xc(MySQLDialect.EncodeColumnName(columns.Get(i).GetColumnName())).Xc("`");
					if (i < columns.Size() - 1)
					{
						this.statement.Xc(",");
					}
				}
				this.statement.Xc(")");
			}
			else
			{
				// Without a column list, the flags follow the table's column order, so values line
				// up with the table columns by position.
				this.quotedValues = new bool[this.tableColumns.Length];
				for (int j = 0; j < this.tableColumns.Length; j++)
				{
					int dataType2 = this.tableColumns[j].GetDataType();
					this.quotedValues[j] = RewritingBatchExecutor.IsQuoted(dataType2);
				}
			}
			this.statement.Xc(" VALUES ");
			this.statement.Xc("(");
			this.AppendValues(this.statement, this.valueBuffer, this.quotedValues, parameters, insert);
			this.statement.Xc(")");
		}

		// Token: 0x060010B7 RID: 4279 RVA: 0x000604A8 File Offset: 0x0005E6A8
		private void AppendStatement(QueryParameterCollection parameters)
		{
			if (this.builder == null)
			{
				// The builder is created once and set to resolve parameter values into the SQL
				// text it builds.
				this.builder = SqlBuilder.CreateBuilder("MySQL");
				RebuildOptions buildOptions = this.builder.GetBuildOptions();
				buildOptions.SetResolveParameterValues(true);
				this.builder.SetBuildOptions(buildOptions);
			}
			if (parameters != null)
			{
				using (SqlCollectionEnum<QueryParameter> enumerator = parameters.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						QueryParameter queryParameter = enumerator.Current;
						// YH values on parameters whose direction is not 1 become text through
						// Vbq.R and are retyped as 16 before binding.
						if (queryParameter.GetDirection() != 1 && queryParameter.GetOriginalValue() is YH)
						{
							YH originalValue = (YH)queryParameter.GetOriginalValue();
							string value = Vbq.R(originalValue, base.C.n());
							queryParameter.SetValue(value);
							queryParameter.SetDataType(16);
						}
					}
				}
			}
			ParameterBinder.C(base.l, parameters, ((KP)(base.C.GetConnection())).mo());
			// Any pending statement is finished first, so the built statement always stands alone.
			if (this.statement.d() > 0)
			{
				this.statements.Add(this.statement.ToString());
				this.statement.S(0);
			}
			this.statement.Xc(this.builder.Build(base.l.GetStatement()));
		}

		// Token: 0x060010B8 RID: 4280 RVA: 0x000605D0 File Offset: 0x0005E7D0
		private void AppendValues(SqlTextBuilder sql, SqlTextBuilder valueSql, bool[] isStringValues, QueryParameterCollection parameters, SqlInsertStatement astInsert)
		{
			SqlCollection<SqlExpression[]> values = astInsert.GetValues();
			// Only the first VALUES row of the parsed INSERT is used as the template for every
			// call.
			SqlExpression[] array = values.Get(0);
			int num = 0;
			SqlTextBuilder hexBuffer = new SqlTextBuilder();
			for (int i = 0; i < array.Length; i++)
			{
				SqlValueExpression sqlValueExpression = (SqlValueExpression)(object)array[i];
				if (sqlValueExpression.IsEvaluatable())
				{
					// Evaluatable expressions are written from their own value; in a quoted
					// column, a null value becomes NULL.
					if (isStringValues[i])
					{
						string parameterValueAsString = sqlValueExpression.GetParameterValueAsString();
						if (parameterValueAsString != null)
						{
							valueSql.S(0);
							OKF.S(valueSql, parameterValueAsString);
							sql.Xc(valueSql.ToString());
						}
						else
						{
							sql.Xc("NULL");
						}
					}
					else
					{
						sql.Xc(sqlValueExpression.GetParameterValueAsString());
					}
				}
				else
				{
					// num counts only non-evaluatable expressions, so the n-th such expression
					// takes the n-th parameter. For example, VALUES (1, ?, 'a', ?) uses parameters
					// 0 and 1 for positions 1 and 3.
					object originalValue = parameters.Get(num).GetOriginalValue();
					string text;
					if (originalValue != null)
					{
						if (originalValue is YH)
						{
							YH dateValue = (YH)originalValue;
							text = Vbq.R(dateValue, base.C.n());
						}
						else if (originalValue is Wq)
						{
							Wq otherValue = (Wq)originalValue;
							text = otherValue.ToString();
						}
						else if (originalValue is qMG)
						{
							// qMG values are written as an X'...' literal around the parameter's
							// string value.
							hexBuffer.S(0);
							text = hexBuffer.Xc("X'").Xc(parameters.Get(num).GetValueAsString()).Xc("'").ToString();
						}
						else
						{
							text = parameters.Get(num).GetValueAsString();
						}
						// Quoted columns pass the text through OKF.S into the reused valueSql
						// buffer.
						if (isStringValues[i])
						{
							valueSql.S(0);
							OKF.S(valueSql, text);
							sql.Xc(valueSql.ToString());
						}
						else
						{
							sql.Xc(text);
						}
					}
					else
					{
						sql.Xc("NULL");
					}
					num++;
				}
				if (i < array.Length - 1)
				{
					sql.Xc(",");
				}
			}
		}

		// Token: 0x060010B9 RID: 4281 RVA: 0x000607D4 File Offset: 0x0005E9D4
		private static bool IsQuoted(int type)
		{
			// Returns true for exactly five type codes: 5, 6, 16, 17 and 23.
			switch (type)
			{
				case 5:
				case 6:
				case 16:
				case 17:
				case 23:
					return true;
				default:
					return false;
				}
		}
		/// <summary>
		/// Returns the pending statement, which P and S do not include.
		/// </summary>
		public string K() {
			return statement.ToString();
		}
		public int P() {
			return statements.AI();
		}

		public string S(int i) {
			return statements.EF(i);
		}
		// Token: 0x04000BE9 RID: 3049
		private readonly SqlTextBuilder statement = new SqlTextBuilder();
		/// <summary>
		/// Cached after the first INSERT call and kept for the executor's lifetime.
		/// </summary>
		private ColumnInfo[] tableColumns = null;
		private bool[] quotedValues = null;
		private SqlBuilder builder = null;
		private SqlTextBuilder valueBuffer = new SqlTextBuilder();
		private SqlTextBuilder rowBuffer = new SqlTextBuilder();
		/// <summary>
		/// Finished statements, in the order they were completed.
		/// </summary>
		private OtW<string> statements = new OtW<string>();
		private bool batchable = true;

	}
}
