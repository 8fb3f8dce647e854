/*
 * Qualifies unqualified column references in a SELECT with the alias of the derived table or
 * nested join that supplies them, and expands a bare wildcard into one alias-prefixed wildcard per
 * listed table. UC works through the select list, the join chain, WHERE, GROUP BY, HAVING and
 * ORDER BY in that order. It reuses one ColumnQualifier whose clause and alias list change between
 * these phases. ExpressionRewriter calls the qualifier's UU to decide whether a node is rewritten
 * and UV to build the replacement. Nested joins are wrapped in a temporary select and run through
 * UC recursively, and the two halves of a union are processed separately.
 */
using System;
using EvdeFen.Sql;
using System.Collections.Generic;
namespace cg190q
{
	internal sealed class QualifyColumnsStep : NormalizationStep
	{
		/// <summary>
		/// The same instance is reused across clauses, so its settings must be updated before each
		/// rewrite phase.
		/// </summary>
		internal sealed class ColumnQualifier : IExpressionRewrite
		{
			private SqlCollection<SqlTable> tables;
			/// <summary>
			/// Select-list columns that carry an alias. In GROUP BY, HAVING and ORDER BY, a bare
			/// name equal to one of these aliases refers to the select item and is left
			/// unqualified.
			/// </summary>
			private SqlCollection<SqlColumn> aliasedColumns;
			private IDataMetadata metadata;
			private CLAUSE_TYPE clause = CLAUSE_TYPE.COLUMNS;
			public void SetClause(CLAUSE_TYPE a)
			{
				this.clause = a;
			}
			public void SetMetadata(IDataMetadata a)
			{
				this.metadata = a;
			}
			public void SetTables(SqlCollection<SqlTable> a)
			{
				this.tables = a;
			}
			public void SetAliasedColumns(SqlCollection<SqlColumn> a)
			{
				this.aliasedColumns = a;
			}
			/// <summary>
			/// Returns true only for an SqlGeneralColumn with no table. In COLUMNS and CRITERIA
			/// every such column is rewritten. In other clauses a name matching a select alias
			/// (compared by TextHelpers.ED) is skipped, so ORDER BY total with SELECT SUM(x) AS
			/// total stays as it is.
			/// </summary>
			public bool UU(SqlExpression a, SqlExpression c)
			{
				bool result;
				if (!(a is SqlGeneralColumn))
				{
					result = false;
				}
				else
				{
					SqlGeneralColumn sqlGeneralColumn = (SqlGeneralColumn)a;
					if (sqlGeneralColumn.GetTable() != null)
					{
						result = false;
					}
					else
					{
						if (this.clause == CLAUSE_TYPE.COLUMNS || this.clause == CLAUSE_TYPE.CRITERIA)
						{
							result = true;
						}
						else
						{
							if (this.aliasedColumns == null || this.aliasedColumns.Size() == 0)
							{
								result = true;
							}
							else
							{
								using (SqlCollectionEnum<SqlColumn> enumerator = this.aliasedColumns.GetEnumerator())
								{
									while (enumerator.MoveNext())
									{
										SqlColumn current = enumerator.Current;
										if (TextHelpers.ED(current.GetAlias(), sqlGeneralColumn.GetColumnName()))
										{
											result = false;
											return result;
										}
									}
								}
								result = true;
							}
						}
					}
				}
				return result;
			}
			public SqlExpression UV(SqlExpression a, SqlExpression c)
			{
				SqlGeneralColumn sqlGeneralColumn = (SqlGeneralColumn)a;
				// Tables are checked in list order and the first one that claims the column wins;
				// a null list leaves the column unchanged.
				for (int i = 0; this.tables != null && i < this.tables.Size(); i++)
				{
					SqlTable a2 = this.tables.Get(i);
					SqlTable sqlTable = this.FindOwningTable(a2, sqlGeneralColumn, this.metadata);
					if (sqlTable != null)
					{
						return this.QualifyColumn(sqlGeneralColumn, sqlTable);
					}
				}
				return sqlGeneralColumn;
			}
			/// <summary>
			/// Reports a as owner when it is a derived table whose select list has a wildcard or an
			/// alias equal to the column name. It also reports a when it is a nested join and any
			/// inner table owns the column, checked recursively. A plain source table yields null,
			/// so this step does not qualify columns that only such a table could supply.
			/// </summary>
			private SqlTable FindOwningTable(SqlTable a, SqlGeneralColumn c, IDataMetadata i)
			{
				SqlTable result = null;
				if (a.IsNestedQueryTable())
				{
					SqlCollection<SqlColumn> columns = a.GetQuery().GetColumns();
					using (SqlCollectionEnum<SqlColumn> enumerator = columns.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							SqlColumn current = enumerator.Current;
							if (current is SqlWildcardColumn)
							{
								result = a;
								break;
							}
							if (TextHelpers.ED(current.GetAlias(), c.GetColumnName()))
							{
								result = a;
								break;
							}
						}
                        return result;
                    }
                }
				if (a.IsNestedJoinTable())
				{
					// The nested join is put into an empty temporary select only so
					// SqlUtilities.GetTables can list its member tables.
					SqlSelectStatement sqlSelectStatement = new SqlSelectStatement(null);
					sqlSelectStatement.SetColumns(new SqlCollection<SqlColumn>());
					sqlSelectStatement.SetTable(a.GetNestedJoin());
					SqlCollection<SqlTable> sqlCollection = null;
					try
					{
						sqlCollection = SqlUtilities.GetTables(sqlSelectStatement, QualifyColumnsStep.TableOptions);
					}
					catch (Exception ex)
					{
						throw ex;
					}
					using (SqlCollectionEnum<SqlTable> enumerator2 = sqlCollection.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							SqlTable current2 = enumerator2.Current;
							if (null != this.FindOwningTable(current2, c, i))
							{
								// The outer nested-join table is returned rather than the inner
								// match, so the column gets the nested join's alias.
								result = a;
								break;
							}
						}
						return result;
					}
				}
				return result;
			}
			/// <summary>
			/// The new column refers to its owner only by alias, through a fresh SqlTable, and
			/// keeps its own alias if it has one.
			/// </summary>
			private SqlGeneralColumn QualifyColumn(SqlGeneralColumn a, SqlTable c)
			{
				SqlGeneralColumn result;
				if (a.HasAlias())
				{
					result = new SqlGeneralColumn(new SqlTable(c.GetAlias()), a.GetColumnName(), a.GetAlias());
				}
				else
				{
					result = new SqlGeneralColumn(new SqlTable(c.GetAlias()), a.GetColumnName());
				}
				return result;
			}
		}
		private static readonly TableListingOptions TableOptions = new TableListingOptions(true);
		public QualifyColumnsStep(NormalizationStep a, IList<Exception> c) : base(a, c)
		{
		}
		/// <summary>
		/// Returns a unchanged when it is not a nested join, or when qualifying the inner join
		/// keeps the same root table object. Otherwise it builds a new SqlTable with a's name,
		/// alias and join and the rewritten nested join.
		/// </summary>
		private SqlTable ResolveNestedJoin(SqlTable a, IDataMetadata c)
		{
			SqlSelectStatement sqlSelectStatement = null;
			SqlTable result;
			if (!a.IsNestedJoinTable())
			{
				result = a;
			}
			else
			{
				sqlSelectStatement = new SqlSelectStatement(null);
				sqlSelectStatement.SetColumns(new SqlCollection<SqlColumn>());
				sqlSelectStatement.SetTable(a.GetNestedJoin());
				this.UC(sqlSelectStatement, c);
				SqlTable table = sqlSelectStatement.GetTable();
				if (table != a.GetNestedJoin())
				{
					result = new SqlTable(null, null, a.GetName(), a.GetAlias(), a.GetJoin(), table, null, null, null);
				}
				else
				{
					result = a;
				}
			}
			return result;
		}
		/// <summary>
		/// Both sides of a union are processed recursively; any other query statement is cast to
		/// SqlSelectStatement.
		/// </summary>
		public override void UC(SqlStatement a, IDataMetadata c)
		{
			if (a is SqlQueryStatement)
			{
				if (a is SqlSelectUnionStatement)
				{
					this.UC(((SqlSelectUnionStatement)a).GetLeft(), c);
					this.UC(((SqlSelectUnionStatement)a).GetRight(), c);
				}
				else
				{
					Dl dl = new Dl(this, this.o, c);
					a.Accept(dl);
					SqlCollection<SqlTable> tables = SqlUtilities.GetTables(a, QualifyColumnsStep.TableOptions);
					SqlSelectStatement sqlSelectStatement = (SqlSelectStatement)a;
					SqlCollection<SqlColumn> columns = sqlSelectStatement.GetColumns();
					SqlCollection<SqlColumn> sqlCollection = new SqlCollection<SqlColumn>();
					QualifyColumnsStep.ColumnQualifier qualifier = new QualifyColumnsStep.ColumnQualifier();
					qualifier.SetClause(CLAUSE_TYPE.COLUMNS);
					qualifier.SetMetadata(c);
					qualifier.SetTables(tables);
					// num tracks the live list size, because expanding a wildcard grows and
					// shrinks columns inside the loop.
					int num = sqlSelectStatement.GetColumns().Size();
					for (int i = 0; i < num; i++)
					{
						SqlColumn sqlColumn = columns.Get(i);
						if (null != sqlColumn.GetTable())
						{
							continue;
						}
						if (sqlColumn is SqlWildcardColumn)
						{
							// One alias.* is inserted per table in front of the bare wildcard, and
							// then the wildcard is removed. Example: [*, x] with tables A and B
							// becomes [A.*, B.*, *, x], and removing index 2 gives [A.*, B.*, x].
							// num goes from 2 to 3 and i to 1, so the loop resumes at x. With no
							// tables the wildcard is removed and i steps back by one, so the
							// element shifted into its place is still visited.
							for (int j = 0; j < tables.Size(); j++)
							{
								SqlTable tables2 = tables.Get(j);
								SqlTable sqlTable = new SqlTable(tables2.GetAlias());
								columns.Add(i + j, new SqlWildcardColumn(sqlTable));
							}
							int num2 = tables.Size();
							columns.RemoveAt(i + num2);
							num--;
							i += num2 - 1;
							num += num2;
						}
						else
						{
							SqlColumn sqlColumn2 = (SqlColumn)ExpressionRewriter.i(sqlColumn, null, qualifier);
							if (sqlColumn != sqlColumn2)
							{
								columns.Set(i, sqlColumn2);
							}
							if (sqlColumn.HasAlias())
							{
								sqlCollection.Add(sqlColumn);
							}
						}
					}
					// The aliases matter only in the GROUP BY, HAVING and ORDER BY phases; the
					// join conditions below are still rewritten under COLUMNS.
					qualifier.SetAliasedColumns(sqlCollection);
					sqlSelectStatement.SetColumns(columns);
					SqlTable sqlTable2 = sqlSelectStatement.GetTable();
					if (sqlTable2.IsNestedJoinTable())
					{
						sqlTable2 = this.ResolveNestedJoin(sqlTable2, c);
					}
					SqlJoin sqlJoin = sqlTable2.GetJoin();
					// Each join hangs off the table it joins, so the next join is read from the
					// table after it may have been resolved.
					while (sqlJoin != null)
					{
						SqlTable table = sqlJoin.GetTable();
						if (table.IsNestedJoinTable())
						{
							table = this.ResolveNestedJoin(table, c);
						}
						SqlConditionNode sqlConditionNode = (SqlConditionNode)ExpressionRewriter.i(sqlJoin.GetCondition(), null, qualifier);
						if (sqlConditionNode != sqlJoin.GetCondition() || table != sqlJoin.GetTable())
						{
							SqlJoin join = new SqlJoin(sqlJoin.GetJoinType(), table, sqlConditionNode, sqlJoin.IsEach(), sqlJoin.HasOuter());
							// A rebuilt join is spliced in through ExpressionRewriter.M, which
							// gives a new root table; that root is stored back after the walk.
							sqlTable2 = ExpressionRewriter.M(sqlTable2, sqlJoin, join);
						}
						sqlJoin = table.GetJoin();
					}
					if (sqlTable2 != sqlSelectStatement.GetTable())
					{
						sqlSelectStatement.SetTable(sqlTable2);
					}
					if (sqlSelectStatement.GetCriteria() != null)
					{
						qualifier.SetClause(CLAUSE_TYPE.CRITERIA);
						sqlSelectStatement.SetCriteria((SqlConditionNode)ExpressionRewriter.i(sqlSelectStatement.GetCriteria(), null, qualifier));
					}
					SqlCollection<SqlExpression> groupBy = sqlSelectStatement.GetGroupBy();
					if (groupBy != null && groupBy.Size() > 0)
					{
						qualifier.SetClause(CLAUSE_TYPE.GROUPBY);
						for (int k = 0; k < groupBy.Size(); k++)
						{
							SqlExpression sqlExpression = groupBy.Get(k);
							SqlExpression sqlExpression2 = ExpressionRewriter.i(sqlExpression, null, qualifier);
							if (sqlExpression != sqlExpression2)
							{
								groupBy.Set(k, sqlExpression2);
							}
						}
						sqlSelectStatement.SetGroupByClause(groupBy, sqlSelectStatement.GetEachGroupBy());
					}
					if (sqlSelectStatement.GetHavingClause() != null)
					{
						qualifier.SetClause(CLAUSE_TYPE.HAVING);
						sqlSelectStatement.SetHavingClause((SqlConditionNode)ExpressionRewriter.i(sqlSelectStatement.GetHavingClause(), null, qualifier));
					}
					SqlCollection<SqlOrderSpec> orderBy = sqlSelectStatement.GetOrderBy();
					if (orderBy != null && orderBy.Size() > 0)
					{
						qualifier.SetClause(CLAUSE_TYPE.ORDERBY);
						for (int l = 0; l < orderBy.Size(); l++)
						{
							SqlOrderSpec sqlOrderSpec = orderBy.Get(l);
							SqlExpression expr = sqlOrderSpec.GetExpr();
							SqlExpression sqlExpression3 = ExpressionRewriter.i(expr, null, qualifier);
							if (expr != sqlExpression3)
							{
								// Order specs are rebuilt with the same direction and NULLS
								// settings.
								orderBy.Set(l, new SqlOrderSpec(sqlExpression3, sqlOrderSpec.GetOrder(), sqlOrderSpec.IsNullsFirst(), sqlOrderSpec.HasNulls()));
							}
						}
						sqlSelectStatement.SetOrderBy(orderBy);
					}
					if (sqlSelectStatement.IsJoinQuery())
					{
						zJ zJ = new zJ(sqlSelectStatement, c);
						zJ.Modify(new SqlParser(sqlSelectStatement));
						Exception ex = zJ.b();
						// An exception reported by zJ is rethrown, so the whole step fails.
						if (ex != null)
						{
							throw ex;
						}
					}
				}
			}
		}
	}
}
