/*
 * Walks a parsed SQL condition tree in one of two modes, chosen by the constructor used. Given a
 * filters map, it records each SqlCriteria that compares a column with a value or with an
 * expression list as a ColumnFilter under the lower-cased column name, and leaves the node
 * unchanged. Given a column name and values, it replaces an IN criteria for which yi(left,
 * columnName) holds with a freshly parsed criteria. The replacement is an IN list when valueCount
 * is positive and a single quoted equality otherwise.
 */
using System;
using EvdeFen.Sql;

namespace AnalyticsConnector
{
	internal sealed class FilterConditionModifier : EvdeFen.Sql.SqlModifier
	{

		/// <summary>
		/// The rewriting constructor sets only columnName, values and valueCount, and the
		/// collecting constructor sets only filters; a null filters is what selects rewrite mode in
		/// Visit.
		/// </summary>
		private string columnName;
		private string values;
		private int valueCount;
		private KeyValueMap<string, ColumnFilter> filters;


		public FilterConditionModifier(KeyValueMap<string, ColumnFilter> filters)
		{
			this.filters = filters;
		}


		public FilterConditionModifier(string columnName, string values, int valueCount)
		{
			this.columnName = columnName;
			this.values = values;
			this.valueCount = valueCount;
		}


		protected override EvdeFen.Sql.SqlConditionNode Visit(SqlConditionNode node)
		{
			if (node is SqlCriteria)
			{
				SqlCriteria sqlCriteria = (SqlCriteria)node;
				EvdeFen.Sql.ComparisonType comparisonType = sqlCriteria.GetOperator();
				string left = null;
				string right = null;
				// Column on the left and a scalar on the right: the right side is evaluated to its
				// string, so col = 5 gives left "col" and right "5".
				if (sqlCriteria.GetLeft() is EvdeFen.Sql.SqlGeneralColumn && !(sqlCriteria.GetRight() is EvdeFen.Sql.SqlExpressionList))
				{

					left = ((EvdeFen.Sql.SqlGeneralColumn)sqlCriteria.GetLeft()).GetColumnName();
					EvdeFen.Sql.SqlExpression exp = sqlCriteria.GetRight();
					right = exp.Evaluate().GetValueAsString();
				}
				else if (sqlCriteria.GetRight() is EvdeFen.Sql.SqlGeneralColumn && !(sqlCriteria.GetLeft() is EvdeFen.Sql.SqlExpressionList))
				{

					// Mirrored shape with the value on the left: 5 = col is recorded under "col"
					// like col = 5, but the operator is kept as written.
					left = ((EvdeFen.Sql.SqlGeneralColumn)sqlCriteria.GetRight()).GetColumnName();
					EvdeFen.Sql.SqlExpression exp = sqlCriteria.GetLeft();
					right = exp.Evaluate().GetValueAsString();
				}
				else if (sqlCriteria.GetLeft() is EvdeFen.Sql.SqlGeneralColumn && sqlCriteria.GetRight() is EvdeFen.Sql.SqlExpressionList)
				{


					left = ((EvdeFen.Sql.SqlGeneralColumn)sqlCriteria.GetLeft()).GetColumnName();

					// The list is gathered into collectedValues, and only a single entry becomes
					// the comparison value; with two or more entries right stays null, and the
					// filter is still recorded.
					ObjectList<System.String> collectedValues = new ObjectList<System.String>();
					CriteriaConverter.M(sqlCriteria, collectedValues, left, -1);
					if (collectedValues.Ex() == 1)
					{

						right = collectedValues.VY(0);
					}
				}

				// A criteria that matched none of the shapes above leaves left null and is
				// skipped. Criteria on the same column in any letter case share one key.
				if (filters != null)
				{
					if (left != null)
					{
						ColumnFilter filter = new ColumnFilter();
						filter.SetColumnName(left);
						filter.SetComparisonValue(right);
						filter.SetComparisonType(comparisonType);
						filters.t(left.ToLower(), filter);
					}
				}
				else if (comparisonType == EvdeFen.Sql.ComparisonType.IN && ConnectionStringParser2.yi(left, columnName))
				{
					// Doubling each ] keeps the name inside its [ ] brackets in the parsed text.
					string quotedColumn = columnName == null ? null : columnName.Replace("]", "]]");
					if (valueCount > 0)
					{
						// values is inserted as written between the parentheses, and only the
						// criteria of the parsed select is returned in place of the node.
						return EvdeFen.Sql.SqlParser.Parse("select * from t where [" + quotedColumn + "] IN (" + values + ")").GetSelect().GetCriteria();
					}
					else
					{
						// With valueCount zero or less, values is one raw value: its quotes are
						// doubled, so O'Neil becomes [col]='O''Neil'.
						string quotedValue = values == null ? null : values.Replace("'", "''");
						return EvdeFen.Sql.SqlParser.Parse("select * from t where [" + quotedColumn + "]='" + quotedValue + "'").GetSelect().GetCriteria();
					}

				}
			}

			return base.Visit(node);

		}
	}


	internal class RankedOperand
	{


		public object Operand;
		public EvdeFen.Sql.OperationRank Rank;



		public RankedOperand(object operand, EvdeFen.Sql.OperationRank rank)
		{
			this.Operand = operand;
			this.Rank = rank;
		}
	}


	/// <summary>
	/// comparisonType stays NONE until it is set, and columnInfo is set only by the four-argument
	/// constructor.
	/// </summary>
	internal class ColumnFilter
	{


		public void SetColumnName(string columnName)
		{
			this.columnName = columnName;
		}
		public void SetComparisonType(EvdeFen.Sql.ComparisonType comparisonType)
		{
			this.comparisonType = comparisonType;
		}
		public string GetComparisonValue()
		{
			string value = this.comparisonValue;
			return value;
		}
		public void SetComparisonValue(string comparisonValue)
		{
			this.comparisonValue = comparisonValue;
		}
		private EvdeFen.Sql.ColumnInfo columnInfo;
		private string columnName;
		private string comparisonValue;
		private EvdeFen.Sql.ComparisonType comparisonType = EvdeFen.Sql.ComparisonType.NONE;
		public ColumnFilter()
		{
		}
		public ColumnFilter(string columnName, string comparisonValue, EvdeFen.Sql.ComparisonType comparisonType, EvdeFen.Sql.ColumnInfo columnInfo)
		{
			this.columnName = columnName;
			this.comparisonType = comparisonType;
			this.comparisonValue = comparisonValue;
			this.columnInfo = columnInfo;
		}
	}
}
