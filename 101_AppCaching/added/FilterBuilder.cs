using System;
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
			// Rows are sorted, skipped, counted or made distinct only once all have come, so a LIMIT can't cut them as they come.
			complete = select == null || ((select.GetOrderBy() == null || select.GetOrderBy().Count == 0) && select.GetOffset() <= 0 && !select.IsDistinct()
				&& (select.GetColumns() == null || !select.GetColumns().Any(c => c is SqlFormulaColumn)));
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
				&& (key || StringHelper.hs(name, "ObjectId") || StringHelper.hs(name, "ProjectId")) && ("/" + request.BF("ResourceId") + "/").Contains("/" + value.GetValueAsString("") + "/")))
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
			string path = columns.m(name) < 0 ? null : FieldPath(columns, name, request);
			string literal = path == null ? null : Literal(value, columns.m(name), criteria.GetOperator());
			if (literal == null)
			{
				complete = false;
				unsent.Add(node);
				return "";
			}
			sent.Add(node);
			return path + op + literal;
		}

		/// <summary>
		/// The model's field path the "where" takes for a column (SalesDetails.UnitPrice for the xPath SalesDetails/UnitPrice
		/// under the RepeatElement); null for a path it can't name (a line item, an array, an attribute or a node elsewhere).
		/// </summary>
		private static string FieldPath(ColumnMap columns, string name, IRequestMessage request)
		{
			string repeat = request.BF("RepeatElement") + "/", sub = request.BF("SubRepeatElement");
			string path = StringHelper.hv(columns.IF(name, "other:xPath"), columns.Name(name));
			path = path.StartsWith("/") ? path : repeat + path;
			if (!path.StartsWith(repeat) || (!StringHelper.yu(sub) && path.StartsWith(sub + "/")) || StringHelper.hN(columns.IF(name, "other:isarray"), false)
				|| path.IndexOfAny(new[] { '@', '[', '(' }) >= 0)
			{
				return null;
			}
			return path.Substring(repeat.Length).Replace('/', '.');
		}

		private static string OperatorOf(ComparisonType type)
		{
			switch (type)
			{
				case ComparisonType.EQUAL: return "==";
				case ComparisonType.BIGGER: return ">";
				case ComparisonType.BIGGER_EQUAL: return ">=";
				case ComparisonType.SMALLER: return "<";
				case ComparisonType.SMALLER_EQUAL: return "<=";
				default: return null;
			}
		}

		/// <summary>
		/// The value in the service's form for a column of type (a DbType code): a number, true/false, DateTime(y, M, d, h,
		/// m, s) or, for "==" only, a quoted text; null where the service can't compare it as SQL does (NULL, a value not of
		/// the column's type, a range on text), so that it is compared on the rows.
		/// </summary>
		private static string Literal(SqlValue value, int type, ComparisonType op)
		{
			object typed = value.GetValueType() == SqlValueType.NULL ? null : RowFilter.Typed(value.GetValueAsString(""), type);
			System.Data.DbType[] text = { System.Data.DbType.AnsiString, System.Data.DbType.AnsiStringFixedLength, System.Data.DbType.String, System.Data.DbType.StringFixedLength };
			if (typed == null || (typed is string && !text.Contains((System.Data.DbType) type)) || ((typed is string || typed is bool) && op != ComparisonType.EQUAL))
			{
				return null;
			}
			if (typed is DateTime || typed is DateTimeOffset)
			{
				return (typed is DateTime ? (DateTime) typed : ((DateTimeOffset) typed).UtcDateTime).ToString("'DateTime('yyyy', 'MM', 'dd', 'HH', 'mm', 'ss')'", System.Globalization.CultureInfo.InvariantCulture);
			}
			return typed is string ? "\"" + value.GetValueAsString("").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""
				: typed is bool ? typed.ToString().ToLowerInvariant() : Convert.ToString(typed, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
