/*
 * Walks a WHERE expression tree and produces an IndexMatch telling which key level of a table the
 * filter pins down and with which key values. Leaf comparisons of a key or parent-reference column
 * against constants become exact matches. AND and OR nodes are analysed on both sides and merged
 * through IndexMatch, and anything else becomes remainder. Analyze must run before the getters,
 * which all read the stored match.
 */
using System;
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
using fComparisonType = EvdeFen.Sql.ComparisonType;
using fLogicalOperator = EvdeFen.Sql.SqlLogicalOperator;

namespace Couchbase.Provider
{
	internal class KeyIndexAnalyzer
	{
		private IndexMatch match;
		private SchemaCache schemaCache;
		private KeyedDictionary<string, TableInfo2> tables;
		/// <summary>
		/// Kept from Analyze so that column tables can be resolved against the statement.
		/// </summary>
		private fStatement statement;
		
		public KeyIndexAnalyzer(SchemaCache cache, KeyedDictionary<string, TableInfo2> tableMap)
		{
			schemaCache = cache;
			tables = tableMap;
		}
		
		public IndexMatch GetMatch()
		{
			IndexMatch result = match;
			return result;
		}
		
		public bool IsExactMatch()
		{
			bool result = match.isExact;
			return result;
		}
		
		public int GetIndexPosition()
		{
			int result = match.index;
			return result;
		}
		
		public string[] GetKeys()
		{
			string[] result = match.GetKeys();
			return result;
		}
		
		public fExpression GetRemainder()
		{
			fExpression result = match.remainder;
			return result;
		}
		
		public void Analyze(fStatement stmt, fExpression expression)
		{
			statement = stmt;
			match = AnalyzeExpression(expression);
		}
		
		private IndexMatch AnalyzeExpression(fExpression expression)
		{
			fCriteria criteria = expression as fCriteria;
			if (criteria != null)
			{
				fColumn column = null;
				fExpression operand = null;
				bool columnOnLeft = true;
				// The column may sit on either side; when both sides are columns the left one is
				// taken and the right one becomes the operand.
				if (criteria.GetLeft() is fColumn && criteria.GetRight() != null)
				{
					column = (fColumn)criteria.GetLeft();
					operand = criteria.GetRight();
				}
				else if (criteria.GetRight() is fColumn && criteria.GetLeft() != null)
				{
					column = (fColumn)criteria.GetRight();
					operand = criteria.GetLeft();
					columnOnLeft = false;
				}
				else
					return IndexMatch.Unmatched(expression);
				
				// Only IN and = criteria are supported.
				bool supported = criteria.GetOperator() == EvdeFen.Sql.ComparisonType.EQUAL || (columnOnLeft && criteria.GetOperator() == EvdeFen.Sql.ComparisonType.IN);
				if (!supported)
					return IndexMatch.Unmatched(expression);
				
				string columnName = column.GetColumnName();
				fTable table = ResolveTable(column.GetTable());
				TableInfo2 info = FindTableInfo(table);
				if (info == null)
					return IndexMatch.Unmatched(expression);
				
				if (!info.U(columnName))
					return IndexMatch.Unmatched(expression);
				
				// The number of column groups sets the level: a key column matches level
				// groupCount and a parent-reference column level groupCount - 1, so 3 groups give
				// 3 and 2. Columns of neither kind stay unmatched.
				int groupCount = schemaCache.CountColumnGroups(table.GetName());
				EvdeFen.Sql.ColumnInfo columnInfo = info.m(columnName);
				bool isParentRef;
				if (CouchbaseContext.IsParentRefColumn(columnInfo))
					isParentRef = true;
				else if (CouchbaseContext.IsKeyColumn(columnInfo))
					isParentRef = false;
				else
					return IndexMatch.Unmatched(expression);
				
				IndexMatch result;
				if (isParentRef)
					result = IndexMatch.ForPreviousIndex(groupCount);
				else
					result = IndexMatch.ForIndex(groupCount);
				// Every IN list item must evaluate to a non-null value; one null result makes the
				// whole criterion unmatched rather than partly keyed.
				if (operand is fExpressionList)
				{
					fExpressionList list = (fExpressionList)operand;
					foreach(fExpression item in list.GetExprList())
					{
						fValue val = item.Evaluate();
						if (val == null || val.GetValueType() == EvdeFen.Sql.SqlValueType.NULL)
							return IndexMatch.Unmatched(expression);
						
						string key = val.GetValueAsString("");
						result.AddKey(key);
					}
				}
				else
				{
					fValue val = operand.Evaluate();
					if (val == null || val.GetValueType() == EvdeFen.Sql.SqlValueType.NULL)
						return IndexMatch.Unmatched(expression);
					
					string key = val.GetValueAsString("");
					result.AddKey(key);
				}
				
				return result;
			}
			else
			{
				fCondition condition = expression as fCondition;
				if (condition != null)
				{
					// Both sides are analysed first and the right result is merged into the left
					// one; any logical operator other than And is merged as OR. Example: k = 'x'
					// AND price > 5 gives an exact match with key x and price > 5 as remainder.
					IndexMatch left = AnalyzeExpression(condition.GetLeft());
					IndexMatch right = AnalyzeExpression(condition.GetRight());
					if (condition.GetLogicOp() == EvdeFen.Sql.SqlLogicalOperator.And)
						left.MergeAnd(right, condition);
					else
						left.MergeOr(right, condition);
					
					return left;
				}
				else
					return IndexMatch.Unmatched(expression);
			}
		}
		
		private fTable ResolveTable(fTable table)
		{
			fTable resolved = CouchbaseContext.ResolveTable(statement, table);
			return resolved;
		}
		
		protected internal TableInfo2 FindTableInfo(fTable table)
		{
			TableInfo2 info;
			// Tables from nested queries have no schema entry; other tables are looked up by
			// lower-cased name.
			if (table.IsNestedQueryTable())
				info = null;
			else
				info = tables.L(table.GetName().ToLower());
				
			return info;
		}
	}
}
