/*
 * Builds the read commands for a SELECT, choosing one Redis command per type code and validating
 * WHERE clauses per type. Hash and list reads search the criteria stored by BuildCriteria for
 * ValueIndex comparisons, so they can fetch only the named fields or positions. Without such
 * comparisons the whole value is read. Each command enters the group through
 * QueryGroup.AddCommand, which may merge it into the previous command of the same kind.
 */
using System;
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
	internal sealed class SelectTranslator : TableKeyTranslator
	{
		private EvdeFen.Sql.SqlQueryStatement selectStatement;

		protected internal SelectTranslator(EvdeFen.Sql.SqlParser parser, SqlContext metadata, ConnectionSettings2 options) : base(parser, metadata, options)
		{
			selectStatement = parser.GetSelect();
		}

		/// <summary>
		/// Codes 1 to 5 each select one command builder; any other code throws an error naming the
		/// key.
		/// </summary>
		internal override void ApplyOperation(int dataType, string key, EvdeFen.Sql.QueryParameterCollection parameters, QueryGroup group)
		{
			if (dataType == 1)
			{
				this.AddStringCommand(key, group);
			}
			else if (dataType == 2)
			{
				AddHashCommand(key, group);
			}
			else if (dataType == 3)
			{
				AddListCommand(key, group);
			}
			else if (dataType == 5)
			{
				AddSortedSetCommand(key, group);
			}
			else if (dataType == 4)
			{
				AddSetCommand(key, group);
			}
			else
			{
				string errorKey = "CoreException";
				string format = "The Key '{0}' does not exist.";
				string[] args = new string[1];
				args[0] = key;
				throw new RedisCommandException(errorKey, ConnectionStringParser.jc(format, args));
			}
		}

		internal override int GetLimit()
		{
			return selectStatement.GetLimit();
		}

		/// <summary>
		/// IN is always accepted, and so is a negated LIKE. For codes 1, 4 and 5, only a negated
		/// EQUAL passes. For 2 and 3, the comparison must be EQUAL and either negated or on
		/// ValueIndex, so ValueIndex = 3 passes while Name = x does not. Codes outside 1 to 5 pass
		/// everything.
		/// </summary>
		internal override bool IsValidFor(int dataType, ComparisonFilter filter)
		{
			bool valid = true;
			if (filter.Comparison == EvdeFen.Sql.ComparisonType.IN)
			{
				return valid;
			}
			if (filter.IsNegated && filter.Comparison == EvdeFen.Sql.ComparisonType.LIKE)
			{
				return valid;
			}
			switch (dataType)
			{
			case 1:
			case 4:
			case 5:
				if (!filter.IsNegated)
				{
					valid = false;
				}
				else if (!(filter.Comparison == EvdeFen.Sql.ComparisonType.EQUAL || filter.Comparison == EvdeFen.Sql.ComparisonType.IN))
				{
					valid = false;
				}
				break;
			case 2:
			case 3:
				if (!(filter.Comparison == EvdeFen.Sql.ComparisonType.IN || filter.Comparison == EvdeFen.Sql.ComparisonType.EQUAL))
				{
					valid = false;
				}
				if (!(filter.IsNegated || ConnectionStringParser.Yr(filter.ColumnName, "ValueIndex")))
				{
					valid = false;
				}
				break;
			}
			return valid;
		}

		internal override bool IsSupported(RowFilter filter)
		{
			return true;
		}

		private void AddStringCommand(string key, QueryGroup group)
		{
			string[] arguments = new string[1];
			arguments[0] = key;
			group.AddCommand(RedisCommand.CommandKind.GET, arguments);
		}

		private void AddHashCommand(string key, QueryGroup group)
		{
			ItemList<string> fields = new ItemList<string>();
			// Every ValueIndex comparison adds its value as a field, whatever its operator.
			// ValueIndex = 'a' gives HMGET key a, and an IN list gives one field per item.
			TableKeyTranslator.CollectColumns("valueindex", criteria, fields);
			if (fields.kC() > 0)
			{
				string[] arguments = new string[fields.kC() + 1];
				arguments[0] = key;
				for (int i = 0; i < fields.kC(); i++)
				{
					arguments[i + 1] = fields.jj(i);
				}
				group.AddCommand(RedisCommand.CommandKind.HMGET, arguments);
			}
			else
			{
				string[] arguments = new string[1];
				arguments[0] = key;
				group.AddCommand(RedisCommand.CommandKind.HGETALL, arguments);
			}
		}

		private void AddListCommand(string key, QueryGroup group)
		{
			ItemList<string> indexes = new ItemList<string>();
			TableKeyTranslator.CollectColumns("valueindex", criteria, indexes);
			string[] arguments;
			if (indexes.kC() > 0)
			{
				for (int i = 0; i < indexes.kC(); i++)
				{
					// One is subtracted from what G yields for each value, so a yielded 3 becomes
					// LINDEX index 2. A result below 0 throws, with the adjusted number in the
					// message.
					int index = ConnectionStringParser.G(indexes.jj(i), 0) - 1;
					if (index < 0)
					{
						string errorKey = "CoreException";
						string format = "The index '{0}' is invalid.";
						arguments = new string[1];
						arguments[0] = index.ToString();
						throw new RedisCommandException(errorKey, ConnectionStringParser.jc(format, arguments));
					}
					arguments = new string[2];
					arguments[0] = key;
					arguments[1] = index.ToString();
					group.AddCommand(RedisCommand.CommandKind.LINDEX, arguments);
				}
			}
			else
			{
				// The range 0 to -1 makes LRANGE return the whole list.
				arguments = new string[3];
				arguments[0] = key;
				arguments[1] = "0";
				arguments[2] = "-1";
				group.AddCommand(RedisCommand.CommandKind.LRANGE, arguments);
			}
		}

		private void AddSetCommand(string key, QueryGroup group)
		{
			string[] arguments = new string[1];
			arguments[0] = key;
			group.AddCommand(RedisCommand.CommandKind.SMEMBERS, arguments);
		}

		private void AddSortedSetCommand(string key, QueryGroup group)
		{
			// ZRANGE 0 -1 WITHSCORES returns every member together with its score.
			string[] arguments = new string[4];
			arguments[0] = key;
			arguments[1] = "0";
			arguments[2] = "-1";
			arguments[3] = "WITHSCORES";
			group.AddCommand(RedisCommand.CommandKind.ZRANGE, arguments);
		}
	}
}
