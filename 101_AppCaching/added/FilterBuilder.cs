using System.Collections.Generic;
using System.Linq;
using EvdeFen.Sql;

namespace App.Caching
{
	/// <summary>
	/// Turns the WHERE clause of a statement into the service's filter: K builds the "where" expression of the
	/// Accounting and Payroll APIs (Name=="x" AND Total>=5); an equality on ModifiedAfter, which the request message
	/// names, sets that value instead, and the other dates it names (UpdatedDateUTC, ...) are compared on the rows.
	/// m() tells whether an OR was used, x() whether every condition went to the service (so a LIMIT can be applied to
	/// the rows as they come). Rest() gives the conditions to apply to the rows that come back: those the service does not take, and, where the "where"
	/// expression was not sent, those it holds.
	/// </summary>
	internal class FilterBuilder
	{
		private bool isOr;
		private bool complete = true;
		private int ors;
		private readonly List<SqlConditionNode> unsent = new List<SqlConditionNode>();
		private readonly List<SqlConditionNode> sent = new List<SqlConditionNode>();

		public string K(SqlStatement statement, ColumnMap columns, IRequestMessage request)
		{
			isOr = false;
			SqlQueryStatement select = statement as SqlQueryStatement;
			// Rows are sorted or skipped only once all have come, so a LIMIT can't cut them as they come.
			complete = select == null || ((select.GetOrderBy() == null || select.GetOrderBy().Count == 0) && select.GetOffset() <= 0);
			unsent.Clear();
			sent.Clear();
			ors = 0;
			return statement.GetCriteria() == null ? "" : Build(statement.GetCriteria(), columns, request);
		}

		public bool m()
		{
			return isOr;
		}

		public bool x()
		{
			return complete;
		}

		public IEnumerable<SqlConditionNode> Rest(bool whereSent)
		{
			return whereSent ? unsent : unsent.Concat(sent);
		}

		private string Build(SqlConditionNode node, ColumnMap columns, IRequestMessage request)
		{
			SqlCondition condition = node as SqlCondition;
			if (condition != null)
			{
				int unsentBefore = unsent.Count, sentBefore = sent.Count;
				bool or = condition.GetLogicOp() == SqlLogicalOperator.Or;
				ors += or ? 1 : 0;
				string left = Build(condition.GetLeft(), columns, request);
				string right = Build(condition.GetRight(), columns, request);
				ors -= or ? 1 : 0;
				isOr |= or;
				if (or && unsent.Count > unsentBefore)
				{
					// The service would return too few rows for an OR of which it does not take a part: the whole OR
					// is applied to the rows that come back.
					unsent.RemoveRange(unsentBefore, unsent.Count - unsentBefore);
					sent.RemoveRange(sentBefore, sent.Count - sentBefore);
					unsent.Add(condition);
					return "";
				}
				if (StringHelper.yu(left) || StringHelper.yu(right))
				{
					// A condition that went elsewhere leaves an OR incomplete: the service would return too few rows.
					complete &= !or;
					return left + right;
				}
				if (or)
				{
					sent.RemoveRange(sentBefore, sent.Count - sentBefore);
					sent.Add(condition);
				}
				return "(" + left + (or ? " OR " : " AND ") + right + ")";
			}
			SqlCriteria criteria = node as SqlCriteria;
			SqlColumn column = criteria == null ? null : criteria.GetLeft() as SqlColumn;
			string op = criteria == null ? null : OperatorOf(criteria.GetOperator());
			if (column == null || op == null || !(criteria.GetRight() is SqlValueExpression))
			{
				complete = false;
				unsent.Add(node);
				return "";
			}
			string name = column.GetColumnName();
			SqlValue value = criteria.GetRight().Evaluate();
			bool key = StringHelper.hs(name, "Id") || StringHelper.hs(name, request.BF("XeroKeyAttr"));
			if (StringHelper.hs(name, "TenantId") || (ors == 0 && criteria.GetOperator() == ComparisonType.EQUAL && !StringHelper.yu(request.BF("ResourceId"))
				&& (key || ((StringHelper.hs(name, "ObjectId") || StringHelper.hs(name, "ProjectId")) && request.BF("ResourceId").Contains(value.GetValueAsString(""))))))
			{
				// The tenant goes in a header, and an id that holds for every row (outside an OR) in the URL.
				return "";
			}
			if (key)
			{
				// An id the URL does not carry is compared on the rows that come back.
				complete = false;
				unsent.Add(node);
				return "";
			}
			if (request.BF(name) != null)
			{
				// ModifiedAfter (the If-Modified-Since header) is taken only from an equality every row must meet; the
				// dates the message holds out of the "where" (UpdatedDateUTC, CreatedDateUTC) are compared on the rows.
				if (!StringHelper.hs(name, "ModifiedAfter"))
				{
					complete = false;
					unsent.Add(node);
				}
				else if (ors > 0 || criteria.GetOperator() != ComparisonType.EQUAL)
				{
					throw new XeroException("Xero", "ModifiedAfter takes only '=' outside an OR.");
				}
				else
				{
					request.QB(name, value.GetValueAsString(""));
				}
				return "";
			}
			if (columns.m(name) < 0)
			{
				complete = false;
				unsent.Add(node);
				return "";
			}
			sent.Add(node);
			return name + op + Literal(value);
		}

		private static string OperatorOf(ComparisonType type)
		{
			switch (type)
			{
				case ComparisonType.EQUAL: return "==";
				case ComparisonType.NOT_EQUAL: return "!=";
				case ComparisonType.BIGGER: return ">";
				case ComparisonType.BIGGER_EQUAL: return ">=";
				case ComparisonType.SMALLER: return "<";
				case ComparisonType.SMALLER_EQUAL: return "<=";
				default: return null;
			}
		}

		private static string Literal(SqlValue value)
		{
			switch (value.GetValueType())
			{
				case SqlValueType.NULL: return "null";
				case SqlValueType.NUMBER: return value.GetValueAsString("");
				case SqlValueType.BOOLEAN: return value.GetValueAsString("").ToLowerInvariant();
				default:
					return "\"" + value.GetValueAsString("").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
			}
		}
	}
}
