/*
 * Turns a parsed SQL statement into request filters. d() walks the WHERE clause and returns
 * equality filters keyed by lower-case column name. For SELECT with collection switched on, it
 * also records the real names of the selected columns, which H() returns. o() returns INSERT or
 * UPDATE column values. The statement, its type, the metadata and the table scope are read
 * straight from fields, so their setters must run before d() or o(). r() gives the column count of
 * the last matched filter column, so it only has a meaning after d().
 */
using EvdeFen.Sql;
using System;
namespace fx220L
{
    /// Class that handles filterable columns
    internal class FilterableColumns
    {
        public void g(bool allowClientFilter)
        {
            this.allowClientFilter = allowClientFilter;
        }
        public int r()
        {
			int num = this.columnCount;
            return num;
        }
        public void H(StatementType statementType)
        {
			this.statementType = statementType;
		}
        public void l(TableColumns metadata)
        {
			this.metadata = metadata;
		}
        public void v(SqlStatement statement)
        {
			this.statement = statement;
		}
        /// gets filterable columns
        ///
        /// Returns:
        ///     returns a map of filterable columns
        public pEs d()
        {
            pEs text = new pEs();
            // INSERT statements and any other types give an empty map here.
            if (this.statementType == StatementType.SELECT || this.statementType == StatementType.DELETE || this.statementType == StatementType.UPDATE)
            {
                this.ParseExpression(this.statement.GetCriteria(), text);
            }
            // selectedColumns is not reset here, so calling d() more than once on the same
            // instance keeps adding names.
            if (this.collectColumns && this.statementType == StatementType.SELECT)
            {
                this.CollectColumns(this.statement.GetColumns());
            }
            return text;
        }
		private void CollectColumns(SqlCollection<SqlColumn> sqlCollection)
		{
			using (SqlCollectionEnum<SqlColumn> enumCollection = sqlCollection.GetEnumerator())
			{
				while (enumCollection.MoveNext())
				{
					SqlColumn current = enumCollection.Current;
					// A wildcard adds the real name of every metadata column and ends the walk, so
					// columns listed after it are ignored.
					if (current is SqlWildcardColumn)
					{
						ColumnInfo[] array = this.metadata.o();
						foreach (ColumnInfo columnInfo in array)
						{
							this.AddColumn(columnInfo.GetExtraInfo("OTHER:REALNAME"));
						}
						return;
					}
					// Named columns are mapped to their OTHER:REALNAME value through metadata.Oh.
					this.AddColumn(this.metadata.Oh(current.GetColumnName(), "OTHER:REALNAME"));
				}
			}
		}
		private void AddColumn(string sql_column)
		{
			// Each name is kept once, at the position where it first appeared.
			if (!bh.GX(sql_column) && !selectedColumns.Contains(sql_column))
			{
				selectedColumns.Add(sql_column);
			}
		}
        /// gets the column values of an INSERT or UPDATE statement
        ///
        /// Returns:
        ///     column values, except the Id column, keyed by upper-case column name
        protected internal pEs o()
        {
            pEs result = new pEs();
            if (this.statementType == StatementType.INSERT || this.statementType == StatementType.UPDATE)
            {
                SqlCollection<SqlColumn> columns = this.statement.GetColumns();
                if (columns != null)
                {
                    using (SqlCollectionEnum<SqlColumn> enumeration = columns.GetEnumerator())
                    {
                        while (enumeration.MoveNext())
                        {
                            SqlColumn current = enumeration.Current;
                            string column_name = current.GetColumnName();
                            // The Id column, matched through pEl.n, never appears among the
                            // returned values.
                            if (!pEl.n(column_name, "Id"))
                            {
                                try
                                {
                                    // Values are stored as strings under the upper-cased column
                                    // name; an evaluation error becomes a ProviderException with
                                    // code 500.
                                    result.y(column_name.ToUpper(), current.EvaluateValue().GetValueAsString(""));
                                }
                                catch (Exception exception)
                                {
                                    throw new ProviderException("500", bh.Wr(exception));
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
		private void ParseExpression(SqlExpression expression, pEs pes)
		{
			if (expression != null)
			{
				if (expression is SqlCondition)
				{
					SqlCondition sqlCondition = (SqlCondition)expression;
					// Under the sharepointsites scope, an AND is split and both sides go into the
					// same map, right side first.
					if (bh.GF("sharepointsites", this.tableScope) && sqlCondition.GetLogicOp() == SqlLogicalOperator.And)
					{
						this.ParseExpression(((SqlCondition)expression).GetRight(), pes);
						this.ParseExpression(((SqlCondition)expression).GetLeft(), pes);
						return;
					}
                    // Any other condition is refused when allowClientFilter is false; when it is
                    // true, the whole condition is passed over and none of its criteria reach the
                    // map.
                    if (!this.allowClientFilter)
                    {
						throw new ProviderException("500", sqlCondition.GetLogicOp().ToString() + " operator is not supported in the WHERE clause");
					}
				}
				else if (expression is SqlCriteria)
				{
					SqlCriteria sqlCriteria = (SqlCriteria)expression;
					string operatorAsString = sqlCriteria.GetOperatorAsString();
					iC iC = new iA();
					iC iC2 = new iA();
					// Only criteria that hf.N accepts are looked at; after that, iC gives the
					// column and iC2 the value.
					if (hf.N(sqlCriteria, iC, iC2, this.metadata, sqlCriteria.GetOperator(), null))
					{
						ColumnInfo sqlColumnInfo = iC.qO();
						// On the worksheets table, a workbookid filter is kept as a single value
						// for = and as a comma-joined list for IN, so values x and y are stored as
						// "x,y".
						if (this.statement.GetTableName().ToLower().Equals("worksheets"))
						{
							string columnName = sqlColumnInfo.GetColumnName().ToLower();
							if (columnName.Equals("workbookid"))
							{
								if (operatorAsString.Equals("="))
								{
									pes.y(columnName, iC2.qL());
								}
								else if (operatorAsString.ToLower().Equals("in"))
								{
									AYU<string> values = iC2.qm();
									pEZ pEZ = new pEZ();
									using (pEN<string> pEN = values.x())
									{
										while (pEN.MoveNext())
										{
											string item = pEN.get_Current();
											// The first item goes in bare, and each later item is
											// prefixed with a comma.
											pEZ.cG((pEZ.A() == 0) ? item : ("," + item));
										}
									}
									pes.y(columnName, pEZ.ToString());
								}
							}
						}
						if (operatorAsString.Equals("="))
						{
							bool b = bh.GU(sqlColumnInfo.GetExtraInfo("other:filterable"), false);
							// An equality filter is kept only for a column marked other:filterable
							// or for the Id column, and columnCount is then taken from that
							// column's other:columncount.
							if (b || bh.GF(sqlColumnInfo.GetColumnName(), "Id"))
							{
								pes.y(sqlColumnInfo.GetColumnName().ToLower(), iC2.qL());
								this.columnCount = bh.H(sqlColumnInfo.GetExtraInfo("other:columncount"), -1);
							}
						}
						else
						{
							// Any other operator is accepted only in a SELECT with
							// allowClientFilter true, and even then it adds nothing to the map.
							if (!this.statementType.Equals(StatementType.SELECT))
							{
								throw OperationErrors.r("500", "[{0}] statement supports only equal(=) operator.", new object[]
								{
									hf.b(this.statementType)
								});
							}
							if (!this.allowClientFilter)
							{
								throw OperationErrors.r("500", "[{0}] statement supports only equal(=) operator.", new object[]
								{
									hf.b(this.statementType)
								});
							}
						}
					}
				}
			}
		}
        public void J(string tableScope)
        {
			this.tableScope = tableScope;
		}
        public AYU<string> H()
        {
            return this.selectedColumns;
        }
        public void y(bool collectColumns)
        {
			this.collectColumns = collectColumns;
        }
		/// <summary>
		/// Defaults to true, so conditions and non-equal SELECT criteria are let through until
		/// g(false) is called.
		/// </summary>
		private bool allowClientFilter = true;
		private StatementType statementType;
		private AYU<string> selectedColumns = new AYU<string>();
		private TableColumns metadata;
		/// <summary>
		/// Defaults to false, so d() collects no column names unless y(true) is called first.
		/// </summary>
		private bool collectColumns = false;
		private SqlStatement statement;
		private int columnCount;
		private string tableScope;
    }
}
