/*
 * A select statement that carries an extra list of GenericColumn entries. It can be built from any
 * query statement plus a table list, and S produces that list from a select's tables or from a
 * single statement's table. Cloning goes through G, which also gives the copy its own column list.
 */
using EvdeFen.Sql;

namespace ehp220I
{
	internal class JoinSelectStatement : SqlSelectStatement
	{


		/// <summary>
		/// Starts empty rather than null; c() can replace it with any list, including null, and G
		/// keeps a null as null.
		/// </summary>
		private SqlCollection<GenericColumn> genericColumns = new SqlCollection<GenericColumn>();


		/// <summary>
		/// Each clause of the source statement is carried over, but a new QueryDialect is used
		/// whatever dialect the source had.
		/// </summary>
		public JoinSelectStatement(SqlQueryStatement sqlQueryStatement, SqlCollection<SqlTable> tableList)
			: base(sqlQueryStatement.GetColumns(), sqlQueryStatement.GetCriteria(), sqlQueryStatement.GetCriteria(), sqlQueryStatement.GetOrderBy(), sqlQueryStatement.GetGroupBy(), sqlQueryStatement.GetEachGroupBy(), tableList, sqlQueryStatement.GetParameterList(), sqlQueryStatement.GetFromLast(), sqlQueryStatement.GetLimitExpr(), sqlQueryStatement.GetOffsetExpr(), sqlQueryStatement.IsDistinct(), (Dialect)new QueryDialect())
		{
		}

		public JoinSelectStatement(QueryDialect dialect)
			: base(dialect)
		{
		}

		public static SqlCollection<SqlTable> S(SqlQueryStatement sqlQueryStatement)
		{
			SqlCollection<SqlTable> tables = new SqlCollection<SqlTable>();
			if (sqlQueryStatement is SqlSelectStatement)
			{
				tables.AddAll(((SqlSelectStatement)sqlQueryStatement).GetTables());
			}
			else
			{
				tables.Add(sqlQueryStatement.GetTable());
			}
			return tables;
		}

		public SqlCollection<GenericColumn> e()
		{
			return genericColumns;
		}

		public void c(SqlCollection<GenericColumn> genericColumnList)
		{
			genericColumns = genericColumnList;
		}

		public override object Clone()
		{
			JoinSelectStatement bAw = new JoinSelectStatement(new QueryDialect());
			bAw.G(this);
			return bAw;
		}

		protected internal void G(SqlStatement objFrom)
		{
			base.Copy(objFrom);
			JoinSelectStatement bAw = (JoinSelectStatement)objFrom;
			// A null list stays null; otherwise the copy gets a cloned list rather than the
			// source's own instance, so changes to one don't reach the other.
			genericColumns = ((bAw.genericColumns != null) ? ((SqlCollection<GenericColumn>)bAw.genericColumns.Clone()) : null);
		}
	}
}
