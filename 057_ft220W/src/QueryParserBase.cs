using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace ft220W
{
	internal class QueryParserBase
	{
		protected internal osa S;

		protected internal SqlStatement cnr;

		protected internal StatementType cns;

		protected internal TableInfo a;

		protected internal string cnt;

		protected internal string cnu;

		protected internal dQB<string, ColumnValue> W = new dQB<string, ColumnValue>();

		protected internal dQC<EzC> g = new dQC<EzC>();

		protected internal string cnv;

		protected internal int cnw;

		private bool includeNulls = false;

		public QueryParserBase()
		{
		}

		public virtual void Q()
		{
			if (cns == StatementType.SELECT)
			{
				n(cnr);
			}
			else if (cns == StatementType.INSERT)
			{
				O();
			}
			else if (cns == StatementType.UPDATE)
			{
				B();
			}
			else if (cns == StatementType.DELETE)
			{
				G();
			}
		}

		public virtual void G()
		{
			if (cnr.GetCriteria() != null)
			{
				dQC<ColumnValue> matched = new dQC<ColumnValue>();
				bZ(cnr.GetCriteria(), matched, false);
			}
			cnu = Md();
		}

		public virtual void B()
		{
			if (cnr.GetCriteria() != null)
			{
				dQC<ColumnValue> matched = new dQC<ColumnValue>();
				bZ(cnr.GetCriteria(), matched, false);
			}
			this.i();
			cnu = Md();
		}

		public virtual void O()
		{
			this.i();
			cnu = Md();
		}

		public virtual void i()
		{
			this.k(W);
		}

		public virtual void k(dQB<string, ColumnValue> values)
		{
			foreach (SqlColumn column in cnr.GetColumns())
			{
				ogd parsed = new ogd();
				if (column.GetValueExpr() == null)
				{
					// Skips a column without a value expression; later columns are still read.
					continue;
				}
				oYo.kk((SqlValueExpression)column.GetValueExpr(), parsed);
				// Null values are left out of the body, so SET col = NULL sends nothing for col.
				if (parsed.h == null && !includeNulls)
				{
					continue;
				}
				ColumnValue item = new ColumnValue();
				ColumnInfo columnInfo = S.x(column.GetColumnName());
				item.i(columnInfo.GetColumnName());
				item.k(columnInfo);
				item.n(parsed.h);
				dc(item);
				// Keys are lower-cased, so a repeated column overwrites the earlier one.
				values.R(item.i().ToLower(), item);
			}
		}

		public virtual void dc(ColumnValue item)
		{
			string text = item.y();
			int dataType = item.k().GetDataType();
			// Types 5 and 6 are reformatted as ISO timestamps with an offset, e.g.
			// "2020-01-02T03:04:05+0000".
			if (text != null && (dataType == 5 || dataType == 6))
			{
				text = oCo.x(text, false, true).MM("yyyy-MM-dd'T'HH:mm:ssZ");
			}
			item.n(text);
		}

		public virtual void n(SqlStatement statement)
		{
			A(statement.GetColumns());
			if (statement.GetCriteria() != null)
			{
				dQC<ColumnValue> matched = new dQC<ColumnValue>();
				bZ(statement.GetCriteria(), matched, false);
			}
			if (((SqlQueryStatement)statement).GetLimitExpr() != null)
			{
				R(((SqlQueryStatement)statement).GetLimitExpr());
			}
			if (((SqlQueryStatement)statement).GetOffsetExpr() != null)
			{
				this.x(((SqlQueryStatement)statement).GetOffsetExpr());
			}
			if (((SqlQueryStatement)statement).GetOrderBy() != null)
			{
				foreach (SqlOrderSpec orderSpec in ((SqlQueryStatement)statement).GetOrderBy())
				{
					db(orderSpec);
				}
			}
			cnu = Md();
		}

		public virtual string Md()
		{
			throw new ENT("Generic Core", "You must override this method.");
		}

		public virtual void A(SqlCollection<SqlColumn> columns)
		{
			foreach (SqlColumn column in columns)
			{
				this.dN(column);
			}
		}

		public virtual bool dN(SqlColumn column)
		{
			return true;
		}

		public virtual bool bZ(SqlExpression expression, dQC<ColumnValue> matched, bool negated)
		{
			if (expression is SqlCondition)
			{
				SqlCondition sqlCondition = (SqlCondition)expression;
				SqlLogicalOperator logicOp = sqlCondition.GetLogicOp();
				dQC<ColumnValue> leftMatched = new dQC<ColumnValue>();
				bool leftResult = false;
				bool rightResult = false;
				// Only AND trees are walked here; OR goes to G and the call reports false.
				if (logicOp == SqlLogicalOperator.And)
				{
					leftResult = this.bZ(sqlCondition.GetLeft(), leftMatched, negated);
					// The left side collects into a local list; only the right side's matches
					// reach the caller.
					rightResult = this.bZ(sqlCondition.GetRight(), matched, negated);
				}
				else
				{
					this.G((SqlCondition)expression);
				}
				// Non-short-circuit &, so both sides are always evaluated.
				return rightResult & leftResult;
			}
			if (expression is SqlConditionNot)
			{
				return this.bZ(((SqlConditionNot)expression).GetCondition(), matched, true);
			}
			SqlCriteria sqlCriteria = (SqlCriteria)expression;
			if (sqlCriteria.GetLeft() is SqlFormulaColumn)
			{
				if (sqlCriteria.GetResolvedLeftName().ToUpper().Equals("CONTAINS"))
				{
					return this.i(sqlCriteria);
				}
				return this.y(sqlCriteria);
			}
			ComparisonType comparison = sqlCriteria.GetOperator();
			ogd left = new ogd();
			ogd right = new ogd();
			if (comparison == ComparisonType.CUSTOM)
			{
				return K(sqlCriteria, left, right, S, comparison, "other:internalname", sqlCriteria.GetCustomOp());
			}
			if (oYo.B(sqlCriteria, left, right, S, comparison, "other:internalname"))
			{
				return UI(comparison, left, right, negated, expression);
			}
			// Anything not pushed to the server is queued for client-side WHERE filtering.
			g.Add(new EzC(expression, OperationRank.Where));
			return false;
		}

		public virtual void G(SqlCondition condition)
		{
		}

		public virtual bool K(SqlCriteria criteria, ogd column, ogd value, osa table, ComparisonType comparison, string infoKey, string customOp)
		{
			return false;
		}

		public virtual bool Q(ComparisonType comparison, ogd column, ogd value, bool negated)
		{
			bool result = true;
			// A filter is pushed down only if the column is filterable and lists this operator as
			// supported.
			if (negated || !oCm.bH(column.F.GetExtraInfo("other:filterable"), false) || !oYo.kU(column.F.GetExtraInfo("other:supportedoperators"), comparison))
			{
				result = false;
				return result;
			}
			W.R(column.F.GetColumnName().ToLower(), new ColumnValue(column.h, value.h, comparison, column.F));
			return result;
		}

		public virtual bool UI(ComparisonType comparison, ogd column, ogd value, bool negated, SqlExpression expression)
		{
			bool handled = this.Q(comparison, column, value, negated);
			if (!handled)
			{
				g.Add(new EzC(expression, OperationRank.Where));
			}
			return handled;
		}

		public virtual bool y(SqlCriteria criteria)
		{
			return false;
		}

		public virtual bool i(SqlCriteria criteria)
		{
			ogd column = new ogd();
			ogd value = new ogd();
			SqlCollection<SqlExpression> parameters = ((SqlFormulaColumn)criteria.GetLeft()).GetParameters();
			oYo.x((SqlGeneralColumn)parameters.Get(0), column, S, "other:filtername");
			oYo.kk((SqlValueExpression)parameters.Get(1), value);
			// CONTAINS(col, v) = 'false' turns into a negated CONTAINS.
			bool contains = oCm.bH((string)((SqlValueExpression)criteria.GetRight()).GetParameterValue(), true);
			return UI(ComparisonType.CONTAINS, column, value, !contains, criteria);
		}

		public virtual bool db(SqlOrderSpec orderSpec)
		{
			return true;
		}

		public virtual bool R(SqlExpression limit)
		{
			return true;
		}

		public virtual bool x(SqlExpression offset)
		{
			return true;
		}

		public void t(SqlStatement statement)
		{
			cnr = statement;
		}

		public void j(osa table)
		{
			S = table;
		}

		public virtual void u(TableInfo info)
		{
			a = info;
		}

		public void D(string tableName)
		{
			cnt = tableName;
		}

		public void z(StatementType type)
		{
			cns = type;
		}

		public virtual void pk(string value)
		{
			cnv = value;
		}

		public virtual void pp(int value)
		{
			cnw = value;
		}

		public string E()
		{
			return cnu;
		}

		public dQB<string, ColumnValue> n()
		{
			return W;
		}

		public dQC<EzC> XQ()
		{
			return g;
		}

		public static string i(dQB<string, ColumnValue> values, string[] fields, bool option)
		{
			return x(values, fields, option, false, false);
		}

		public static string x(dQB<string, ColumnValue> values, string[] fields, bool option, bool useInternalNames, bool appendKeys)
		{
			return p(values, fields, option, useInternalNames, appendKeys, false);
		}

		public static string p(dQB<string, ColumnValue> values, string[] fields, bool option, bool useInternalNames, bool appendKeys, bool removeUnmatched)
		{
			return V(values, fields, option, useInternalNames, appendKeys, removeUnmatched, false);
		}

		public static string V(dQB<string, ColumnValue> values, string[] fields, bool option, bool useInternalNames, bool appendKeys, bool removeUnmatched, bool sorted)
		{
			dQC<oCN> entries = new dQC<oCN>();
			string result;
			// Sorting keys gives a stable parameter order independent of insertion order.
			if (sorted)
			{
				string[] keys = new string[values.y()];
				dQw keyEnumerator = values.B();
				int index = 0;
				while (keyEnumerator.VI())
				{
					keys[index] = (string)keyEnumerator.eZ();
					index++;
				}
				keys = oCm.qk(keys);
				foreach (string key in keys)
				{
					P(entries, useInternalNames, values.A(key));
				}
			}
			else
			{
				dQw keyEnumerator = values.B();
				while (keyEnumerator.VI())
				{
					ColumnValue item = values.A((string)keyEnumerator.eZ());
					P(entries, useInternalNames, item);
				}
			}
			result = oYo.D(entries, fields, useInternalNames, option);
			if (appendKeys)
			{
				// After the keys are appended the entry list is emptied, so with removeUnmatched
				// every value is then removed.
				result += oYo.kg(entries, true);
				entries = new dQC<oCN>();
			}
			if (removeUnmatched)
			{
				dQC<string> unmatched = new dQC<string>();
				dQw keyEnumerator = values.B();
				while (keyEnumerator.VI())
				{
					bool notFound = true;
					string key = (string)keyEnumerator.eZ();
					IEnumerator<oCN> entryEnumerator = entries.GetEnumerator();
					while (entryEnumerator.MoveNext())
					{
						if (oCm.VU(key, entryEnumerator.Current.p))
						{
							notFound = false;
							break;
						}
					}
					if (notFound)
					{
						unmatched.Add(key);
					}
				}
				IEnumerator<string> unmatchedEnumerator = unmatched.GetEnumerator();
				while (unmatchedEnumerator.MoveNext())
				{
					string key = unmatchedEnumerator.Current;
					values.i(key);
				}
			}
			return result;
		}

		private static void P(dQC<oCN> entries, bool useInternalNames, ColumnValue item)
		{
			// Items without column metadata keep their own name as both the field and column name.
			if (item.k() == null)
			{
				entries.Add(new oCN(item.i(), item.y(), item.i(), ""));
				return;
			}
			string name = item.i();
			if (useInternalNames)
			{
				string internalName = item.k().GetExtraInfo("other:internalname");
				if (!oCm.Ah(internalName))
				{
					name = internalName;
				}
			}
			entries.Add(new oCN(name, item.y(), item.k().GetColumnName(), ""));
		}

		public virtual string pe(dQC<ColumnValue> items)
		{
			dEB builder = new dEB();
			int count = items.cw();
			if (count > 0)
			{
				builder.lT("?");
			}
			for (int index = 0; index < count; index++)
			{
				// Values are encoded but names are not; e.g. two items give "?a=1&b=x%20y", and an
				// empty list gives "".
				string text = items.bw(index).i() + "=" + oCm.Aj(items.bw(index).y());
				builder.lT((index == count - 1) ? text : (text + "&"));
			}
			return builder.ToString();
		}
	}
}
