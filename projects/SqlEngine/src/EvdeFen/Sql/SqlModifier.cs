/*
 * Walks a parsed statement in place. Each Visit overload returns the node to keep, and most
 * callers write that result back into the owning collection or setter. A subclass can therefore
 * swap nodes by overriding a Visit method, and calls the base to keep walking the children.
 * Modify(SqlParser) is the entry point, and nested statements re-enter Modify(SqlStatement), so an
 * override of it sees every statement. _statement and _clause are state the walk shares with
 * subclasses; _statement is set on entry to each statement, nested ones included, and is not
 * restored on return.
 */
namespace EvdeFen.Sql {
	/// <summary>
	/// Walks a statement and lets a subclass replace nodes. Each statement met (the outer one, the query of a derived
	/// table, a sub-query) goes through Modify(SqlStatement), which walks it and gives true, or, overridden, can give
	/// false without calling the base to leave it as it is. The walk visits the tables first (Visit(SqlTable)), then
	/// every column (Visit(SqlColumn)), the criteria (Visit(SqlConditionNode)) and every other expression (criteria
	/// sides, function arguments, operation sides, INSERT values, LIMIT/OFFSET, ORDER BY and GROUP BY items) through
	/// Visit(SqlExpression); the returned node takes the visited one's place.
	/// </summary>
	public class SqlModifier {
		/// <summary>The clause being visited: CRITERIA while the WHERE clause is.</summary>
		protected CLAUSE_TYPE _clause = CLAUSE_TYPE.NONE;

		/// <summary>The clause being visited, as part 083 reads it (_statuses.a().Clause).</summary>
		protected SqlModifierStatuses _statuses;

		public SqlModifier() {
			_statuses = new SqlModifierStatuses(this);
		}

		/// <summary>
		/// Read-only access to _clause for code in the same assembly.
		/// </summary>
		internal CLAUSE_TYPE Clause {
			get { return _clause; }
		}

		/// <summary>
		/// Gives false, visiting nothing, when the parser or its statement is null; otherwise the
		/// result of Modify on the statement, which an override may make false.
		/// </summary>
		public virtual bool Modify(SqlParser parser) {
			if(parser != null && parser.GetStatement() != null) {
				return Modify(parser.GetStatement());
			}
			return false;
		}

		/// <summary>The statement being modified.</summary>
		protected SqlStatement _statement;

		/// <summary>
		/// Tables are visited before columns, so a subclass sees the FROM list, and walks
		/// derived-table queries, before the select list and criteria that refer to it.
		/// </summary>
		protected virtual bool Modify(SqlStatement s) {
			_statement = s;
			SqlCollection<SqlTable> tables = s.GetTables();
			for(int i = 0; i < tables.Size(); i++) {
				// Each table is replaced by position; Link is then called again on the list after
				// the replacements, as ReadFromList does after reading it.
				tables.Set(i, Visit(tables.Get(i)));
			}
			SqlTable.Link(tables);
			SqlCollection<SqlColumn> columns = s.GetColumns();
			// The visited columns go into a new collection that is then set on the statement, so a
			// Visit that returns a different column replaces it.
			SqlCollection<SqlColumn> newColumns = new SqlCollection<SqlColumn>();
			foreach(SqlColumn c in columns) {
				newColumns.Add(Visit(c));
			}
			s.SetColumns(newColumns);
			SqlCollection<SqlColumn> returning = s.GetReturning();
			for(int i = 0; i < returning.Size(); i++) {
				returning.Set(i, Visit(returning.Get(i)));
			}
			if(s.GetCriteria() != null) {
				// _clause is CRITERIA only while the WHERE tree is walked and NONE afterwards;
				// HAVING, join ON criteria and the select list are walked with NONE.
				_clause = CLAUSE_TYPE.CRITERIA;
				s.SetCriteria(Visit(s.GetCriteria()));
				_clause = CLAUSE_TYPE.NONE;
			}
			if(s is SqlQueryStatement) {
				SqlQueryStatement q = (SqlQueryStatement)s;
				// The query of each common table expression, and both sides of a UNION, EXCEPT or
				// INTERSECT, are walked as statements of their own through Modify.
				foreach(SqlCommonTableExpression cte in q.GetWithClause()) {
					Modify(cte.GetQuery());
				}
				if(q is SqlSelectUnionStatement) {
					Modify(((SqlSelectUnionStatement)q).GetLeft());
					Modify(((SqlSelectUnionStatement)q).GetRight());
				}
				if(q is SqlSelectStatement) {
					SqlSelectStatement sel = (SqlSelectStatement)q;
					SqlCollection<SqlExpression> groupBy = sel.GetGroupBy();
					// The GROUP BY items are first visited into an array, then the collection is
					// cleared and refilled in order, so replaced items keep their positions.
					// Procedure arguments, function arguments and IN lists use the same pattern.
					SqlExpression[] items = new SqlExpression[groupBy.Size()];
					for(int i = 0; i < items.Length; i++) {
						items[i] = Visit(groupBy.Get(i));
					}
					groupBy.Clear();
					foreach(SqlExpression e in items) {
						groupBy.Add(e);
					}
					if(sel.GetHavingClause() != null) {
						sel.SetHavingClause(Visit(sel.GetHavingClause()));
					}
				}
				// ORDER BY, LIMIT and OFFSET belong to SqlQueryStatement, so they are walked for
				// unions as well as for plain SELECTs.
				foreach(SqlOrderSpec o in q.GetOrderBy()) {
					o.SetExpr(Visit(o.GetExpr()));
				}
				if(q.GetLimitExpr() != null) {
					q.SetLimitExpr(Visit(q.GetLimitExpr()));
				}
				if(q.GetOffsetExpr() != null) {
					q.SetOffsetExpr(Visit(q.GetOffsetExpr()));
				}
			}
			if(s is SqlXsertStatement) {
				SqlXsertStatement ins = (SqlXsertStatement)s;
				// INSERT/UPSERT rows are rewritten in place, item by item; a query source is
				// walked as its own statement.
				foreach(SqlExpression[] row in ins.GetValues()) {
					for(int i = 0; i < row.Length; i++) {
						row[i] = Visit(row[i]);
					}
				}
				if(ins.GetQuery() != null) {
					Modify(ins.GetQuery());
				}
			}
			// Arguments of a CALL statement, refilled in order like GROUP BY.
			if(s is SqlCallSPStatement) {
				SqlCollection<SqlExpression> args = ((SqlCallSPStatement)s).GetParameters();
				SqlExpression[] items = new SqlExpression[args.Size()];
				for(int i = 0; i < items.Length; i++) {
					items[i] = Visit(args.Get(i));
				}
				args.Clear();
				foreach(SqlExpression e in items) {
					args.Add(e);
				}
			}
			// The base walk always gives true.
			return true;
		}

		/// <summary>
		/// A table: the query of a derived table, the arguments of a table function, the join criteria.
		/// </summary>
		protected virtual SqlTable Visit(SqlTable table) {
			// A derived table's query is walked as a statement.
			if(table.GetQuery() != null) {
				Modify(table.GetQuery());
			}
			if(table.IsFunctionValueTable()) {
				VisitAll(table.GetTableValueFunction().GetValues());
			}
			if(table.GetJoinCriteria() != null) {
				// The join criteria are replaced, keeping the same join type.
				table.SetJoin(table.GetJoinType(), Visit(table.GetJoinCriteria()));
			}
			return table;
		}

		protected virtual SqlColumn Visit(SqlColumn column) {
			// The value expression (an INSERT or UPDATE target's value, or an EXEC argument) is
			// visited before the column kind is checked.
			if(column.GetValueExpr() != null) {
				column.SetValueExpr(Visit(column.GetValueExpr()));
			}
			if(column is SqlFormulaColumn) {
				SqlCollection<SqlExpression> args = ((SqlFormulaColumn)column).GetParameters();
				SqlExpression[] items = new SqlExpression[args.Size()];
				for(int i = 0; i < items.Length; i++) {
					items[i] = Visit(args.Get(i));
				}
				args.Clear();
				foreach(SqlExpression e in items) {
					args.Add(e);
				}
				return column;
			}
			if(column is SqlConstantColumn) {
				// A constant column is replaced by a new one with the same alias that wraps the
				// visited expression.
				return new SqlConstantColumn(column.GetAlias(), Visit(column.GetExpr()));
			}
			if(column is SqlOperationColumn || column is SqlSubQueryColumn) {
				Visit(column.GetExpr());
			}
			return column;
		}

		protected virtual SqlExpression Visit(SqlExpression expr) {
			// A column met inside an expression goes through Visit(SqlColumn). Column overrides
			// therefore also see columns inside criteria, function arguments and operations.
			if(expr is SqlColumn) {
				return Visit((SqlColumn)expr);
			}
			if(expr is SqlOperationExpression) {
				SqlOperationExpression op = (SqlOperationExpression)expr;
				// The left side is null for a unary minus, so only the right side is visited
				// unconditionally.
				if(op.GetLeft() != null) {
					op.SetLeft(Visit(op.GetLeft()));
				}
				op.SetRight(Visit(op.GetRight()));
			} else if(expr is SqlCaseExpression) {
				SqlCaseExpression c = (SqlCaseExpression)expr;
				// CASE parts, in order: the WHEN values of a simple CASE, the THEN results, the
				// WHEN conditions of a searched CASE, then ELSE.
				VisitAll(c.GetWhenValues());
				VisitAll(c.GetResults());
				SqlCollection<SqlConditionNode> whens = c.GetWhenConditions();
				for(int i = 0; i < whens.Size(); i++) {
					whens.Set(i, Visit(whens.Get(i)));
				}
				if(c.GetElse() != null) {
					c.SetElse(Visit(c.GetElse()));
				}
			} else if(expr is SqlSubQueryExpression) {
				Modify(((SqlSubQueryExpression)expr).GetQuery());
			} else if(expr is SqlExpressionList) {
				SqlCollection<SqlExpression> list = ((SqlExpressionList)expr).GetExprList();
				SqlExpression[] items = new SqlExpression[list.Size()];
				for(int i = 0; i < items.Length; i++) {
					items[i] = Visit(list.Get(i));
				}
				list.Clear();
				foreach(SqlExpression e in items) {
					list.Add(e);
				}
			}
			// Values, literals and intervals reach here untouched; the inner value of an interval
			// is not visited.
			return expr;
		}

		/// <summary>
		/// Replaces each item of the list in place with its visited form.
		/// </summary>
		private void VisitAll(SqlCollection<SqlExpression> list) {
			for(int i = 0; i < list.Size(); i++) {
				list.Set(i, Visit(list.Get(i)));
			}
		}

		protected virtual SqlConditionNode Visit(SqlConditionNode node) {
			// AND/OR nodes walk both sides and NOT walks its operand; EXISTS and IN (SELECT) walk
			// their sub-query as a statement.
			if(node is SqlCondition) {
				SqlCondition c = (SqlCondition)node;
				c.SetLeft(Visit(c.GetLeft()));
				c.SetRight(Visit(c.GetRight()));
			} else if(node is SqlConditionNot) {
				SqlConditionNot n = (SqlConditionNot)node;
				n.SetCondition(Visit(n.GetCondition()));
			} else if(node is SqlConditionExists) {
				Modify(((SqlConditionExists)node).GetSubQuery());
			} else if(node is SqlConditionInSelect) {
				SqlConditionInSelect c = (SqlConditionInSelect)node;
				c.SetLeft(Visit(c.GetLeft()));
				Modify(c.GetRightQuery());
			} else if(node is SqlCriteria) {
				SqlCriteria c = (SqlCriteria)node;
				// The right side of a criteria is null for a bare boolean test, so each side is
				// checked before it is visited.
				if(c.GetLeft() != null) {
					c.SetLeft(Visit(c.GetLeft()));
				}
				if(c.GetRight() != null) {
					c.SetRight(Visit(c.GetRight()));
				}
			}
			return node;
		}
	}
}
