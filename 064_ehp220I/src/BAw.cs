using EvdeFen.Sql;

namespace ehp220I
{
	internal class BAw : SqlSelectStatement
	{


		private SqlCollection<GenericColumn> genericColumns = new SqlCollection<GenericColumn>();


		public BAw(SqlQueryStatement sqlQueryStatement, SqlCollection<SqlTable> tableList)
			: base(sqlQueryStatement.GetColumns(), sqlQueryStatement.GetCriteria(), sqlQueryStatement.GetCriteria(), sqlQueryStatement.GetOrderBy(), sqlQueryStatement.GetGroupBy(), sqlQueryStatement.GetEachGroupBy(), tableList, sqlQueryStatement.GetParameterList(), sqlQueryStatement.GetFromLast(), sqlQueryStatement.GetLimitExpr(), sqlQueryStatement.GetOffsetExpr(), sqlQueryStatement.IsDistinct(), (Dialect)new QueryDialect())
		{
		}

		public BAw(QueryDialect dialect)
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
			SqlCollection<GenericColumn> result = genericColumns;
			return result;
		}

		public void c(SqlCollection<GenericColumn> genericColumnList)
		{
			genericColumns = genericColumnList;
		}

		public override object Clone()
		{
			BAw bAw = new BAw(new QueryDialect());
			bAw.G(this);
			object result = bAw;
			return result;
		}

		protected internal void G(SqlStatement objFrom)
		{
			base.Copy(objFrom);
			BAw bAw = (BAw)objFrom;
			genericColumns = ((bAw.genericColumns != null) ? ((SqlCollection<GenericColumn>)bAw.genericColumns.Clone()) : null);
		}
	}
}
