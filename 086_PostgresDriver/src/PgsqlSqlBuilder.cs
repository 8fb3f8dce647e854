/*
 * Renders formula and operation columns for PostgreSQL by asking SqlFunctionMapper for a
 * translation first and falling back to SqlBuilderBase when the mapper returns null. A formula
 * column tries a full formula translation, then a simple function translation, and finally the
 * base rendering passed through TranslateSuffixFormula.
 */
using EvdeFen.Sql;
namespace PostgresDriver
{
	internal sealed class PgsqlSqlBuilder : SqlBuilderBase
	{
		public override string RenderFormulaColumn(SqlFormulaColumn column)
		{
			string text = SqlFunctionMapper.TranslateFormulaColumn(column);
			string result;
			if (text != null)
			{
				result = text;
			}
			else
			{
				text = SqlFunctionMapper.TranslateSimpleFunction(column);
				if (text != null)
				{
					result = text;
				}
				else
				{
					text = base.RenderFormulaColumn(column);
					result = SqlFunctionMapper.TranslateSuffixFormula(column, text);
				}
			}
			return result;
		}

		public override string RenderOperationColumn(SqlOperationColumn column)
		{
			if (column != null)
			{
				// The column's expression is cast so it shares the TranslateOperation path with
				// RenderOperationExpression. A null column goes straight to the base method.
				string text = SqlFunctionMapper.TranslateOperation((SqlOperationExpression)(object)column.GetExpr());
				if (text != null)
				{
					return text;
				}
			}
			return base.RenderOperationColumn(column);
		}

		public override string RenderOperationExpression(SqlOperationExpression expression)
		{
			if (expression != null)
			{
				string text = SqlFunctionMapper.TranslateOperation(expression);
				if (text != null)
				{
					return text;
				}
			}
			return base.RenderOperationExpression(expression);
		}

		public PgsqlSqlBuilder(SqlBuilder builder)
			: base(builder)
		{
		}
	}
}
