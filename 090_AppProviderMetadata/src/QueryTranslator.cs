/*
 * Turns a parsed SQL statement's WHERE clause into a tree of RowFilter objects and uses it to
 * decide which keys get a Redis operation. Create picks the concrete subclass, and BuildCriteria
 * builds and checks the filter tree. ApplyClauses then walks parallel key and type lists, checks
 * each clause against the key's data type and calls ApplyOperation for keys that match. Subclasses
 * supply the limit, the key and table lookups, the support checks and the operation itself.
 * Unsupported clauses surface as RedisCommandException.
 */
using System;
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
	internal abstract class QueryTranslator
	{
		protected internal EvdeFen.Sql.SqlParser Parser;

		protected internal SqlContext Metadata;

		/// <summary>
		/// Set by BuildCriteria. While it is null, ApplyToKeys applies the operation to every key
		/// with a usable type.
		/// </summary>
		protected internal RowFilter criteria;

		protected internal ConnectionSettings2 Options;

		internal abstract int GetLimit();

		internal abstract ItemList<string> GetKeyColumns(EvdeFen.Sql.QueryParameterCollection parameters);

		internal abstract ItemList<string> GetTableNames(EvdeFen.Sql.QueryParameterCollection parameters);

		internal abstract bool IsSupported(RowFilter filter);

		internal abstract bool IsValidFor(int dataType, ComparisonFilter filter);

		internal abstract void ApplyOperation(int dataType, string key, EvdeFen.Sql.QueryParameterCollection parameters, QueryGroup group);

		protected internal QueryTranslator(EvdeFen.Sql.SqlParser parser, SqlContext metadata, ConnectionSettings2 options)
		{
			Metadata = metadata;
			this.Options = options;
			Parser = parser;
		}

		/// <summary>
		/// Example: with TableCache null and the table absent from DefinedTables, RequiresFallback
		/// returns false, so RedisStatementBase supplies the translator.
		/// </summary>
		public static QueryTranslator Create(EvdeFen.Sql.SqlParser parser, SqlContext metadata, ConnectionSettings2 options)
		{
			QueryTranslator translator;
			if (RequiresFallback(parser.GetStatement(), options))
			{
				translator = TableKeyTranslator.CreateTranslator(parser, metadata, options);
			}
			else
			{
				translator = RedisStatementBase.CreateStatement(parser, metadata, options);
			}
			return translator;
		}

		/// <summary>
		/// Must run before ApplyClauses, since criteria is only set here. Validation throws before
		/// any key is touched.
		/// </summary>
		public void BuildCriteria(EvdeFen.Sql.QueryParameterCollection parameters)
		{
			criteria = BuildFilter(Parser.GetStatement().GetCriteria(), parameters);
			ValidateCriteria(criteria);
		}

		public void ApplyClauses(QueryGroup group, ItemList<string> keys, ItemList<string> types, EvdeFen.Sql.QueryParameterCollection parameters)
		{
			ApplyToKeys(group, keys, types, parameters);
		}

		/// <summary>
		/// keys and types are read at the same index and the loop runs over types.kC(), so keys
		/// needs at least as many entries. A type code of 255 from ToRedisTypeCode skips the key.
		/// ValidateClause runs before Matches, so an unsupported clause throws even for a key that
		/// would not match.
		/// </summary>
		private void ApplyToKeys(QueryGroup group, ItemList<string> keys, ItemList<string> types, EvdeFen.Sql.QueryParameterCollection parameters)
		{
			for (int i = 0; i < types.kC(); i++)
			{
				string key = keys.jj(i);
				int dataType = QueryUtil.ToRedisTypeCode(types.jj(i));
				if (dataType != 255)
				{
					if (criteria != null)
					{
						ValidateClause(dataType, criteria);
						if (criteria.Matches(key))
						{
							ApplyOperation(dataType, key, parameters, group);
						}
					}
					else
					{
						ApplyOperation(dataType, key, parameters, group);
					}
				}
			}
		}

		/// <summary>
		/// Recursive. SqlCondition nodes become a LogicalFilter carrying GetLogicOp() and both
		/// converted sides, and a column compared to a value becomes a ComparisonFilter. A column
		/// compared to an SqlExpressionList becomes a FilterGroup with one ComparisonFilter per
		/// item. Comparisons whose left side is not a column, or whose right side is anything else,
		/// throw.
		/// </summary>
		private RowFilter BuildFilter(EvdeFen.Sql.SqlConditionNode expression, EvdeFen.Sql.QueryParameterCollection parameters)
		{
			if (expression == null || !(expression is EvdeFen.Sql.SqlConditionNode))
			{
				return null;
			}
			if (expression is EvdeFen.Sql.SqlCondition)
			{
				EvdeFen.Sql.SqlCondition condition = (EvdeFen.Sql.SqlCondition)expression;
				return new LogicalFilter(condition.GetLogicOp(), BuildFilter(condition.GetLeft(), parameters), BuildFilter(condition.GetRight(), parameters));
			}
			if (expression is EvdeFen.Sql.SqlConditionNot)
			{
				EvdeFen.Sql.SqlConditionNot negation = (EvdeFen.Sql.SqlConditionNot)expression;
				// ValidateCriteria rejects the Unknown operator, so any NOT in the WHERE clause
				// makes BuildCriteria throw.
				return new LogicalFilter(EvdeFen.Sql.SqlLogicalOperator.Unknown, BuildFilter(negation.GetCondition(), parameters), null);
			}
			if (expression is EvdeFen.Sql.SqlCriteria)
			{
				EvdeFen.Sql.SqlCriteria comparison = (EvdeFen.Sql.SqlCriteria)expression;
				EvdeFen.Sql.SqlExpression left = comparison.GetLeft();
				EvdeFen.Sql.SqlExpression right = comparison.GetRight();
				if (left is EvdeFen.Sql.SqlGeneralColumn)
				{
					string value = null;
					EvdeFen.Sql.SqlGeneralColumn column = (EvdeFen.Sql.SqlGeneralColumn)left;
					if (right is EvdeFen.Sql.SqlValueExpression)
					{
						value = GetValue((EvdeFen.Sql.SqlValueExpression)right, parameters);
						return new ComparisonFilter(Metadata.dR(column.GetColumnName()), QueryUtil.IsPatternKey(value, this.Options), comparison.GetOperator(), column.GetColumnName(), value, comparison.GetOperatorAsString());
					}
					if (right is EvdeFen.Sql.SqlExpressionList)
					{
						EvdeFen.Sql.SqlExpressionList list = (EvdeFen.Sql.SqlExpressionList)right;
						FilterGroup filters = new FilterGroup();
						EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> items = list.GetExprList();
						for (int i = 0; i < items.Size(); i++)
						{
							EvdeFen.Sql.SqlExpression item = items.Get(i);
							if (item is EvdeFen.Sql.SqlValueExpression)
							{
								value = GetValue((EvdeFen.Sql.SqlValueExpression)item, parameters);
							}
							filters.AddFilter(new ComparisonFilter(Metadata.dR(column.GetColumnName()), QueryUtil.IsPatternKey(value, this.Options), comparison.GetOperator(), column.GetColumnName(), value, comparison.GetOperatorAsString()));
						}
						return filters;
					}
					if (right is EvdeFen.Sql.SqlGeneralColumn)
					{
						throw new RedisCommandException("CoreException", "The non-value expression is not supported for the Where clause.");
					}
				}
				throw new RedisCommandException("CoreException", "The non-value expression is not supported for the Where clause.");
			}
			// Other condition nodes yield no filter.
			return null;
		}

		/// <summary>
		/// A parameter reference is matched by name against every entry in parameters. If several
		/// match, the last one's value wins, and no match gives null. An evaluatable literal gives
		/// its string form, and an SQL NULL gives null.
		/// </summary>
		private static string GetValue(EvdeFen.Sql.SqlValueExpression expression, EvdeFen.Sql.QueryParameterCollection parameters)
		{
			string value = null;
			if (expression.IsParameter())
			{
				string name = expression.GetParameterName();
				if (name.StartsWith("@"))
				{
					name = StringHelper.o(name, 1, name.Length);
				}
				for (int i = 0; i < parameters.Size(); i++)
				{
					EvdeFen.Sql.QueryParameter parameter = parameters.Get(i);
					if (ConnectionStringParser.Yr(parameter.GetName(), name))
					{
						value = parameter.GetValueAsString();
					}
				}
			}
			else if (expression.IsEvaluatable())
			{
				EvdeFen.Sql.SqlValue evaluated = expression.Evaluate();
				if (evaluated.GetValueType() != EvdeFen.Sql.SqlValueType.NULL)
				{
					value = evaluated.GetValueAsString("");
				}
			}
			return value;
		}

		/// <summary>
		/// Checks every ComparisonFilter in the tree against one key's data type through
		/// IsValidFor. A null side, such as the missing Right of a NOT node, matches none of the
		/// branches and is ignored.
		/// </summary>
		protected internal void ValidateClause(int dataType, RowFilter filter)
		{
			if (filter is ComparisonFilter)
			{
				ComparisonFilter comparison = (ComparisonFilter)filter;
				if (!IsValidFor(dataType, comparison))
				{
					string errorKey = "CoreException";
					string format = "The clause '{0} {1} {2}' isn't supported.";
					string[] args = new string[3];
					args[0] = comparison.ColumnName;
					args[1] = comparison.Alias;
					args[2] = comparison.CompareValue;
					throw new RedisCommandException(errorKey, ConnectionStringParser.jc(format, args));
				}
			}
			else if (filter is FilterGroup)
			{
				FilterGroup group = (FilterGroup)filter;
				for (int i = 0; i < group.Filters.kC(); i++)
				{
					ValidateClause(dataType, group.Filters.jj(i));
				}
			}
			else if (filter is LogicalFilter)
			{
				LogicalFilter logical = (LogicalFilter)filter;
				ValidateClause(dataType, logical.Left);
				ValidateClause(dataType, logical.Right);
			}
		}

		/// <summary>
		/// Runs once from BuildCriteria and does not depend on data type. Each comparison must pass
		/// IsSupported, and no LogicalFilter may carry the Unknown operator.
		/// </summary>
		protected internal void ValidateCriteria(RowFilter filter)
		{
			if (filter is ComparisonFilter)
			{
				ComparisonFilter comparison = (ComparisonFilter)filter;
				if (!IsSupported(filter))
				{
					string errorKey = "CoreException";
					string format = "The clause '{0} {1} {2}' isn't supported.";
					string[] args = new string[3];
					args[0] = comparison.ColumnName;
					args[1] = comparison.Alias;
					args[2] = comparison.CompareValue;
					throw new RedisCommandException(errorKey, ConnectionStringParser.jc(format, args));
				}
			}
			else if (filter is FilterGroup)
			{
				FilterGroup group = (FilterGroup)filter;
				for (int i = 0; i < group.Filters.kC(); i++)
				{
					ValidateCriteria(group.Filters.jj(i));
				}
			}
			else if (filter is LogicalFilter)
			{
				LogicalFilter logical = (LogicalFilter)filter;
				if (logical.Operator == EvdeFen.Sql.SqlLogicalOperator.Unknown)
				{
					throw new RedisCommandException("CoreException", "The Logical Operator isn't supported.");
				}
				ValidateCriteria(logical.Left);
				ValidateCriteria(logical.Right);
			}
		}

		/// <summary>
		/// The table name is upper-cased before lookup. Fallback is needed only when TableCache
		/// exists and neither it nor DefinedTables holds the name. A null TableCache counts as
		/// known.
		/// </summary>
		public static bool RequiresFallback(EvdeFen.Sql.SqlStatement statement, ConnectionSettings2 options)
		{
			string tableName = statement.GetTableName().ToUpper();
			bool known = options.DefinedTables.ContainsKey(tableName) || (options.TableCache == null || options.TableCache.ContainsKey(tableName));
			return !known;
		}
	}
}
