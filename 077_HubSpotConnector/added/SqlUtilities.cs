using System;

namespace EvdeFen.Sql {
	/// <summary>Statement helpers that the part's files call: conditions on columns, and what a table or column is.</summary>
	internal static class SqlUtilities {
		/// <summary>Whether the name is the table of a query without FROM: the engine gives such a query no table name.</summary>
		public static bool IsDummyTable(string tableName) {
			return string.IsNullOrEmpty(tableName);
		}

		/// <summary>Whether the name is a temporary table's ("#name").</summary>
		public static bool IsTempTable(string tableName) {
			return tableName != null && tableName.StartsWith("#");
		}

		public static bool IsConstantColumn(SqlColumn column) {
			return column is SqlConstantColumn;
		}

		/// <summary>column op 'value'.</summary>
		public static SqlCriteria CreateColumnCondition(string columnName, ComparisonType op, string value) {
			return new SqlCriteria(new SqlGeneralColumn(columnName), op, new SqlValueExpression(SqlValueType.STRING, value));
		}

		/// <summary>column IN ('a', 'b', ...).</summary>
		public static SqlCriteria CreateInCondition(string columnName, string[] values) {
			SqlExpression[] items = new SqlExpression[values.Length];
			for (int i = 0; i < values.Length; i++) {
				items[i] = new SqlValueExpression(SqlValueType.STRING, values[i]);
			}
			return new SqlCriteria(new SqlGeneralColumn(columnName), ComparisonType.IN, new SqlExpressionList(items));
		}

		/// <summary>The conditions joined by the operator, in their order; null when there are none.</summary>
		public static SqlConditionNode JoinConditions(System.Collections.Generic.IEnumerable<SqlConditionNode> conditions, SqlLogicalOperator op) {
			SqlConditionNode joined = null;
			foreach (SqlConditionNode condition in conditions) {
				joined = joined == null ? condition : new SqlCondition(joined, op, condition);
			}
			return joined;
		}

		/// <summary>Adds the columns a condition compares.</summary>
		public static void CollectColumns(SqlExpression condition, ItemList<SqlColumn> columns) {
			if (condition is SqlCondition) {
				CollectColumns(((SqlCondition)condition).GetLeft(), columns);
				CollectColumns(((SqlCondition)condition).GetRight(), columns);
			} else if (condition is SqlCriteria) {
				CollectColumns(((SqlCriteria)condition).GetLeft(), columns);
				CollectColumns(((SqlCriteria)condition).GetRight(), columns);
			} else if (condition is SqlColumn) {
				columns.Add((SqlColumn)condition);
			}
		}

		/// <summary>The tables a statement reads, for the cache's replication, which no part holds: refused.</summary>
		public static SqlCollection<SqlTable> GetSourceTables(SqlStatement statement) {
			throw new NotSupportedException("Listing a statement's source tables for the cache is not in this part (no part holds the cache's replication).");
		}
	}
}
