/*
 * Clears DISTINCT or GROUP BY on a single-source-table select when the selected or grouped columns
 * name every key column the metadata reports for that table. As a visitor, it analyses statements
 * in Visit(SqlStatement). Derived tables and EXISTS or IN subqueries are handed to a new instance
 * with the same metadata, and failures there are swallowed so the outer query is still handled.
 * Key matching combines KeyColumnComparer with CountCoveredKeys.
 */
using System;
using EvdeFen.Sql;
namespace cg190q
{
	internal sealed partial class RedundantDistinctRemover : ISqlQueryVisitor
	{
		internal sealed class KeyColumnComparer<TColumn> : ISqlElementComparable<TColumn> where TColumn : SqlColumn
		{
			private readonly ASI<ColumnInfo> keyColumns;
			public KeyColumnComparer(ASI<ColumnInfo> c)
			{
				this.keyColumns = c;
			}
			/// <summary>
			/// Returns 0 only for an SqlGeneralColumn whose name matches, through TextHelpers.ED, a
			/// listed column flagged as key; every other column gives -1.
			/// </summary>
			public int CompareTo(TColumn c)
			{
				ColumnInfo columnInfo;
				int result;
				if (!(c is SqlGeneralColumn))
				{
					result = -1;
				}
				else
				{
					columnInfo = this.FindColumn(c.GetColumnName());
					if (null == columnInfo)
					{
						result = -1;
					}
					else
					{
						if (columnInfo.GetIsKey())
						{
							result = 0;
						}
						else
						{
							result = -1;
						}
					}
				}
				return result;
			}
			private ColumnInfo FindColumn(string c)
			{
				foreach (ColumnInfo columnInfo in this.keyColumns)
				{
					if (TextHelpers.ED(c, columnInfo.GetColumnName()))
					{
						return columnInfo;
					}
				}
				return null;
			}
		}
		private IDataMetadata metadata;
		public RedundantDistinctRemover(IDataMetadata a)
		{
			this.metadata = a;
		}
		/// <summary>
		/// Counts the keys matched by at least one column name. The break counts each key once, so
		/// keys {id, region} against columns [id, id, name] give 1.
		/// </summary>
		private static int CountCoveredKeys(SqlCollection<SqlColumn> columns, ASI<ColumnInfo> keys)
		{
			int count = 0;
			foreach (ColumnInfo key in keys)
			{
				foreach (SqlColumn column in columns)
				{
					if (TextHelpers.ED(column.GetColumnName(), key.GetColumnName()))
					{
						count++;
						break;
					}
				}
			}
			return count;
		}
		/// <summary>
		/// Recurses into derived-table subqueries through a new remover, into nested joins, and
		/// along the join chain, which hangs off each joined table.
		/// </summary>
		public void Visit(SqlTable a)
		{
			if (a.IsNestedQueryTable())
			{
				SqlQueryStatement query = a.GetQuery();
				try
				{
					query.Accept(new RedundantDistinctRemover(this.metadata));
				}
				catch (Exception)
				{
				}
			}
			if (a.IsNestedJoinTable())
			{
				SqlTable nestedJoin = a.GetNestedJoin();
				this.Visit(nestedJoin);
			}
			if (a.HasJoin())
			{
				SqlJoin join = a.GetJoin();
				this.Visit(join.GetTable());
			}
		}
		public void Visit(SqlStatement a)
		{
			if (!(a is SqlSelectStatement))
			{
				return;
			}
			SqlSelectStatement sqlSelectStatement = (SqlSelectStatement)a;
			// Only a statement with DISTINCT or a non-empty GROUP BY has anything to remove.
			if (!sqlSelectStatement.IsDistinct() && 0 == sqlSelectStatement.GetGroupBy().Size())
			{
				return;
			}
			if (zS.c(sqlSelectStatement.GetColumns()))
			{
				return;
			}
			SqlTable table = a.GetTable();
			// Column metadata is looked up only for a plain source table.
			if (!table.IsSourceTable())
			{
				return;
			}
			ColumnInfo[] array = new ColumnInfo[0];
			try
			{
				// If the lookup fails, the array stays empty and no key columns are collected.
				array = this.metadata.GetColumnMetadata(table.GetCatalog(), table.GetSchema(), table.GetName());
			}
			catch (Exception)
			{
			}
			ASI<ColumnInfo> aSI = new ASI<ColumnInfo>();
			ColumnInfo[] array2 = array;
			for (int i = 0; i < array2.Length; i++)
			{
				ColumnInfo columnInfo = array2[i];
				if (columnInfo.GetIsKey())
				{
					aSI.Add(columnInfo);
				}
			}
			RedundantDistinctRemover.KeyColumnComparer<SqlColumn> comparer = new RedundantDistinctRemover.KeyColumnComparer<SqlColumn>(aSI);
			SqlCollection<SqlColumn> sqlCollection = new SqlCollection<SqlColumn>();
			SqlUtilities.FetchElement<SqlColumn>(a.GetColumns(), sqlCollection, comparer);
			// Counts key columns covered by the select columns against the key count.
			if (RedundantDistinctRemover.CountCoveredKeys(sqlCollection, aSI) == aSI.q() && aSI.q() > 0)
			{
				sqlSelectStatement.SetDistinct(false);
			}
			// DISTINCT is also dropped when every GROUP BY item is either a non-column expression
			// or a column whose alias matches a select-list alias; the first unmatched column
			// stops the count. Example: GROUP BY a, b with select aliases a and b counts 2 of 2.
			if (sqlSelectStatement.IsDistinct() && sqlSelectStatement.GetGroupBy().Size() > 0)
			{
				int num = 0;
				using (SqlCollectionEnum<SqlExpression> enumerator = sqlSelectStatement.GetGroupBy().GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						SqlExpression current = enumerator.Current;
						if (!(current is SqlColumn))
						{
							num++;
						}
						else
						{
							bool flag = false;
							SqlColumn sqlColumn = (SqlColumn)current;
							using (SqlCollectionEnum<SqlColumn> enumerator2 = sqlSelectStatement.GetColumns().GetEnumerator())
							{
								while (enumerator2.MoveNext())
								{
									SqlColumn current2 = enumerator2.Current;
									if (TextHelpers.ED(sqlColumn.GetAlias(), current2.GetAlias()))
									{
										flag = true;
										break;
									}
								}
							}
							if (flag)
							{
								num++;
							}
							else
							{
								break;
							}
						}
					}
				}
				if (num == sqlSelectStatement.GetGroupBy().Size())
				{
					sqlSelectStatement.SetDistinct(false);
				}
			}
			// Each general-column GROUP BY item is swapped for the select-list general column with
			// the same alias, so key matching uses that column's name; other GROUP BY items are
			// not collected.
			SqlCollection<SqlColumn> sqlCollection2 = new SqlCollection<SqlColumn>();
			for (int j = 0; j < sqlSelectStatement.GetGroupBy().Size(); j++)
			{
				SqlExpression expr = sqlSelectStatement.GetGroupBy().Get(j);
				if (expr is SqlGeneralColumn)
				{
					SqlGeneralColumn sqlGeneralColumn = (SqlGeneralColumn)expr;
					foreach (SqlColumn current3 in a.GetColumns())
					{
						if (!(current3 is SqlWildcardColumn))
						{
							if (!(current3 is SqlGeneralColumn))
							{
								continue;
							}
							if (TextHelpers.ED(current3.GetAlias(), sqlGeneralColumn.GetAlias()))
							{
								sqlGeneralColumn = (SqlGeneralColumn)current3;
								break;
							}
						}
					}
					sqlCollection2.Add(sqlGeneralColumn);
				}
			}
			sqlCollection.Clear();
			SqlUtilities.FetchElement<SqlColumn>(sqlCollection2, sqlCollection, comparer);
			if (RedundantDistinctRemover.CountCoveredKeys(sqlCollection, aSI) == aSI.q() && aSI.q() > 0)
			{
				sqlSelectStatement.GetGroupBy().Clear();
			}
		}
		public void Visit(SqlColumn a)
		{
		}
		/// <summary>
		/// Only EXISTS and IN conditions carry a subquery to process; exceptions from the nested
		/// remover are ignored.
		/// </summary>
		public void Visit(SqlConditionNode a)
		{
			SqlQueryStatement sqlQueryStatement = null;
			if (a is SqlConditionExists)
			{
				SqlConditionExists sqlConditionExists = (SqlConditionExists)a;
				sqlQueryStatement = sqlConditionExists.GetSubQuery();
			}
			if (a is SqlConditionInSelect)
			{
				SqlConditionInSelect sqlConditionInSelect = (SqlConditionInSelect)a;
				sqlQueryStatement = sqlConditionInSelect.GetRightQuery();
			}
			if (sqlQueryStatement == null)
			{
				return;
			}
			try
			{
				sqlQueryStatement.Accept(new RedundantDistinctRemover(this.metadata));
			}
			catch (Exception)
			{
			}
		}
	}
}
