/*
 * Handles statements on tables outside the known set. An ordinary table yields its own name, while
 * the table named keys takes key patterns or plain keys from its WHERE criteria. CreateTranslator
 * picks the SELECT, INSERT, UPDATE or DELETE subclass from the statement type. CollectColumns lets
 * subclasses pull the compared values for one column out of the filter tree.
 */
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
	internal abstract class TableKeyTranslator : QueryTranslator
	{
		protected internal TableKeyTranslator(EvdeFen.Sql.SqlParser parser, SqlContext metadata, ConnectionSettings2 options) : base(parser, metadata, options)
		{
		}

		/// <summary>
		/// For the keys table, collects patterns from criteria and falls back to "*" when none are
		/// found, so an unfiltered query covers every key. For any other table it returns null, not
		/// an empty list.
		/// </summary>
		internal override ItemList<string> GetKeyColumns(EvdeFen.Sql.QueryParameterCollection parameters)
		{
			ItemList<string> patterns = null;
			string tableName = Parser.GetStatement().GetTableName();
			if (ConnectionStringParser.Yr(tableName, "keys"))
			{
				patterns = new ItemList<string>();
				if (criteria != null)
				{
					criteria.CollectPatterns(patterns);
				}
				if (patterns.kC() == 0)
				{
					patterns.Add("*");
				}
			}
			return patterns;
		}

		/// <summary>
		/// For the keys table without criteria, the returned list stays empty.
		/// </summary>
		internal override ItemList<string> GetTableNames(EvdeFen.Sql.QueryParameterCollection parameters)
		{
			ItemList<string> names = new ItemList<string>();
			string tableName = Parser.GetStatement().GetTableName();
			if (!ConnectionStringParser.Yr(tableName, "keys"))
			{
				names.Add(tableName);
			}
			else if (criteria != null)
			{
				criteria.CollectPlainKeys(names);
			}
			return names;
		}

		protected internal static QueryTranslator CreateTranslator(EvdeFen.Sql.SqlParser parser, SqlContext metadata, ConnectionSettings2 options)
		{
			EvdeFen.Sql.StatementType statementType = parser.GetStatementType();
			QueryTranslator translator;
			if (statementType == EvdeFen.Sql.StatementType.SELECT)
			{
				translator = new SelectTranslator(parser, metadata, options);
			}
			else if (statementType == EvdeFen.Sql.StatementType.INSERT)
			{
				translator = new RedisInsertCommand(parser, metadata, options);
			}
			else if (statementType == EvdeFen.Sql.StatementType.UPDATE)
			{
				translator = new RedisUpdateCommand(parser, metadata, options);
			}
			else if (statementType == EvdeFen.Sql.StatementType.DELETE)
			{
				translator = new RedisDeleteCommand(parser, metadata, options);
			}
			else
			{
				// Any other statement type throws, and the message carries the original SQL text.
				string errorKey = "CoreException";
				string format = "The statement '{0}' isn't supported.";
				string[] args = new string[1];
				args[0] = parser.GetOriginal();
				throw new RedisCommandException(errorKey, ConnectionStringParser.jc(format, args));
			}
			return translator;
		}

		/// <summary>
		/// Adds the CompareValue of each comparison on the named column, regardless of operator or
		/// negation, walking groups and both logical sides. A null node adds nothing.
		/// </summary>
		protected internal static void CollectColumns(string columnName, RowFilter filter, ItemList<string> values)
		{
			if (filter is ComparisonFilter)
			{
				ComparisonFilter comparison = (ComparisonFilter)filter;
				if (ConnectionStringParser.Yr(columnName, comparison.ColumnName))
				{
					values.Add(comparison.CompareValue);
				}
			}
			else if (filter is FilterGroup)
			{
				FilterGroup group = (FilterGroup)filter;
				for (int i = 0; i < group.Filters.kC(); i++)
				{
					CollectColumns(columnName, group.Filters.jj(i), values);
				}
			}
			else if (filter is LogicalFilter)
			{
				LogicalFilter logical = (LogicalFilter)filter;
				CollectColumns(columnName, logical.Left, values);
				CollectColumns(columnName, logical.Right, values);
			}
		}
	}
}
