/*
 * Holds the result of matching part of a SQL WHERE tree against key columns: whether the match is
 * exact, which key level it targets, its set of key values, and the remainder condition still to
 * be filtered. Factory methods build leaf results, and MergeAnd and MergeOr fold a second child
 * result into this one, taking the union of keys for OR and the intersection for AND when both
 * sides hit the same level.
 */
using fColumn = EvdeFen.Sql.SqlGeneralColumn;
using fTable = EvdeFen.Sql.SqlTable;
using fBool = EvdeFen.Sql.SqlBoolean;
using fCondition = EvdeFen.Sql.SqlCondition;
using fCriteria = EvdeFen.Sql.SqlCriteria;
using fStatement = EvdeFen.Sql.SqlStatement;
using fStatementOffsetLimit = EvdeFen.Sql.SqlStatementOffsetLimit;
using fExpression = EvdeFen.Sql.SqlExpression;
using fExpressionList = EvdeFen.Sql.SqlExpressionList;
using fNullValue = EvdeFen.Sql.SqlNullValue;
using fValue = EvdeFen.Sql.SqlValue;
using fValueType = EvdeFen.Sql.SqlValueType;
using fConditionNode = EvdeFen.Sql.SqlConditionNode;
using fComparisonType = EvdeFen.Sql.ComparisonType;
using fLogicalOperator = EvdeFen.Sql.SqlLogicalOperator;

namespace Couchbase.Provider
{
	internal class IndexMatch
	{
		public int index;
		public bool isExact;
		public fExpression remainder;
		private KeyedDictionary<string, string> keys;
		private static string[] NoKeys = new string[0];
		
		public static IndexMatch Unmatched(fExpression expression)
		{
			IndexMatch match = new IndexMatch();
			match.isExact = false;
			// int.MaxValue ranks an unmatched result below every real level, so in MergeAnd an
			// exact side with a lower index replaces it.
			match.index = int.MaxValue;
			match.remainder = expression;
			IndexMatch result = match;
			return result;
		}
		
		public static IndexMatch ForIndex(int position)
		{
			IndexMatch match = new IndexMatch();
			match.isExact = true;
			match.index = position;
			IndexMatch result = match;
			return result;
		}
		
		public static IndexMatch ForPreviousIndex(int position)
		{
			IndexMatch match = new IndexMatch();
			match.isExact = true;
			// Parent-reference columns point one level up, so position 3 yields index 2.
			match.index = position - 1;
			IndexMatch result = match;
			return result;
		}
		
		public void AddKey(string key)
		{
			if (keys == null)
				keys = new KeyedDictionary<string, string>();
			 
			// Each key is stored as both key and value, so the dictionary acts as a set and
			// duplicates collapse.
			keys.L(key, key);
		}
		
		public string[] GetKeys()
		{
			string[] result;
			if (keys == null)
				result = NoKeys;
			else
				result = StringUtils.k<string, string>(keys, true);
			
			return result;
		}
		
		private void MarkUnoptimizable(fConditionNode node)
		{
			// Criteria may not be optimized
			isExact = false;
			remainder = node;
			keys = null;
		}
		
		/// <summary>
		/// A null remainder on either side means nothing is left to filter there, so the other side
		/// passes through unchanged.
		/// </summary>
		private void CombineRemainder(IndexMatch other, fLogicalOperator op)
		{
			if (remainder == null)
				remainder = other.remainder;
			else if (other.remainder != null)
				remainder = new fCondition((fConditionNode)remainder, op, (fConditionNode)other.remainder);
		}
		
		public void MergeOr(IndexMatch other, fCondition condition)
		{
			// Example: exact {a,b} OR exact {b,c} at the same level gives {a,b,c}; a different
			// level or an inexact side turns the whole condition into the remainder.
			bool mergeable = isExact && other.isExact && index == other.index;
			if (!mergeable)
			{
				this.MarkUnoptimizable(condition);
			}
			else
			{
				KeyIterator otherKeys = StringUtils.mU<string, string>(other.keys);
				while (otherKeys.Ml())
					AddKey((string)otherKeys.MW());
				
				CombineRemainder(other, (EvdeFen.Sql.SqlLogicalOperator.Or));
			}
		}
		
		public void MergeAnd(IndexMatch other, fCondition condition)
		{
			bool eitherExact = isExact || other.isExact;
			if (!eitherExact)
			{
				this.MarkUnoptimizable(condition);
			}
			else
			{
				// At the same level only this side's keys that also appear on the other side are
				// kept, so {a,b} AND {b,c} leaves {b}.
				if (isExact && other.isExact && index == other.index)
				{
					string[] current = this.GetKeys();
					foreach(string key in current)
					{
						if (!other.keys.ContainsKey(key))
							keys.d(key);
					}
					
					CombineRemainder(other, (EvdeFen.Sql.SqlLogicalOperator.And));
				}
				else
				{
					// At different levels the side with the lower index is kept and its exactness
					// and keys are adopted, while both remainders are joined with AND.
					if (other.index < index)
					{
						isExact = other.isExact;
						index = other.index;
						keys = other.keys;
					}
				}
				
				CombineRemainder(other, (EvdeFen.Sql.SqlLogicalOperator.And));
			}
		}
	}
}
