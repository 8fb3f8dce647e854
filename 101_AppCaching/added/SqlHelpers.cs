using System;
using EvdeFen.Sql;

namespace App.Caching
{
	internal static class ExpressionEvaluator
	{
		/// <summary>The columns of a table or view of the connection.</summary>
		public static ColumnInfo[] S(IDataConnection connection, string catalog, string schema, string table)
		{
			return connection.GetColumns(catalog, schema, table);
		}

		/// <summary>
		/// The value that criteria compares column to with '=' where that holds for every row it keeps (the first
		/// such condition outside an OR; null when none).
		/// </summary>
		public static string S(SqlConditionNode criteria, string column)
		{
			SqlCondition condition = criteria as SqlCondition;
			if (condition != null)
			{
				return condition.GetLogicOp() == SqlLogicalOperator.Or ? null : S(condition.GetLeft(), column) ?? S(condition.GetRight(), column);
			}
			SqlCriteria comparison = criteria as SqlCriteria;
			SqlColumn left = comparison == null ? null : comparison.GetLeft() as SqlColumn;
			if (left == null || comparison.GetOperator() != ComparisonType.EQUAL || !StringHelper.hs(left.GetColumnName(), column))
			{
				return null;
			}
			return comparison.GetRight().Evaluate().GetValueAsString(null);
		}
	}

	internal static class SqlColumnReader
	{
		/// <summary>
		/// The value a statement gives column: the inserted value of an INSERT, else the value the WHERE clause
		/// compares it to with '='; null when none.
		/// </summary>
		public static string N(SqlStatement statement, string column)
		{
			if (!(statement is SqlXsertStatement))
			{
				return ExpressionEvaluator.S(statement.GetCriteria(), column);
			}
			foreach (SqlColumn c in statement.GetColumns())
			{
				if (StringHelper.hs(c.GetColumnName(), column) && c.GetValueExpr() != null)
				{
					return c.EvaluateValue().GetValueAsString(null);
				}
			}
			return null;
		}
	}

	internal static class ConnectionHelper
	{
		/// <summary>True when the table has a key column.</summary>
		public static bool e(IDataConnection connection, string table)
		{
			return m(connection, table) != null;
		}

		/// <summary>The name of the table's first key column (null when it has none).</summary>
		public static string m(IDataConnection connection, string table)
		{
			foreach (ColumnInfo column in connection.GetColumns(null, null, table))
			{
				if (column.GetIsKey())
				{
					return column.GetColumnName();
				}
			}
			return null;
		}
	}

	internal static class TenantValidator
	{
		/// <summary>
		/// True when the value can be a tenant of the Tenants view: the service gives each tenant a GUID.
		/// </summary>
		public static bool A(string tenantId)
		{
			Guid id;
			return Guid.TryParse(tenantId, out id);
		}
	}
}
