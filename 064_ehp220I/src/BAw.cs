using EvdeFen.Sql;

namespace ehp220I
{
	internal class BAw : SqlSelectStatement
	{


		private SqlCollection<BAV> genericColumns = new SqlCollection<BAV>();


		public BAw(SqlQueryStatement sqlQueryStatement, SqlCollection<SqlTable> tableList)
			: base(sqlQueryStatement.GetColumns(), sqlQueryStatement.GetCriteria(), sqlQueryStatement.GetCriteria(), sqlQueryStatement.GetOrderBy(), sqlQueryStatement.GetGroupBy(), sqlQueryStatement.GetEachGroupBy(), tableList, sqlQueryStatement.GetParameterList(), sqlQueryStatement.GetFromLast(), sqlQueryStatement.GetLimitExpr(), sqlQueryStatement.GetOffsetExpr(), sqlQueryStatement.IsDistinct(), (Dialect)new BAy())
		{
		}

		public BAw(BAy dialect)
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

		public SqlCollection<BAV> e()
		{
			SqlCollection<BAV> result = genericColumns;
			return result;
		}

		public void c(SqlCollection<BAV> genericColumnList)
		{
			genericColumns = genericColumnList;
		}

		public override object Clone()
		{
			BAw bAw = new BAw(new BAy());
			bAw.G(this);
			object result = bAw;
			return result;
		}

		protected internal void G(SqlStatement objFrom)
		{
			base.Copy(objFrom);
			BAw bAw = (BAw)objFrom;
			genericColumns = ((bAw.genericColumns != null) ? ((SqlCollection<BAV>)bAw.genericColumns.Clone()) : null);
		}
	}
}
