/*
 * Rewrites each SELECT, nested ones included, before passing it to the wrapped data access, unless
 * connection.rm() returns true. For each query statement it walks the main table and every joined
 * table. First SeekWhereCondition records the equality and IN filters already in the WHERE. Then
 * Sort uses those records and thresholdMap to choose which of the table's condition templates
 * still need adding. GetStatementType classifies each chosen template, and CriteriaModifier parses
 * generated SQL and ANDs its criteria into the statement. conditionMap and thresholdMap are
 * instance state shared across these calls. GetInstanceTemplate returns null here, so nothing is
 * added unless a subclass overrides it.
 */
using System;
using EvdeFen.Sql;

namespace quabera {
	internal class SqlDataAccessImpl : ProxyIDataAccess {
		protected internal ContactsConnection connection;
		/// <summary>
		/// Keys come from GetInstanceTemplateKey (alias or table name, a dot, then the lowercased
		/// key). When the criteria column has no table, the key is only the lowercased filter key.
		/// The map is replaced for each query statement and again after the whole query.
		/// </summary>
		protected internal xZY<string, ColumnFilter> conditionMap = new xZY<string, ColumnFilter>();
		/// <summary>
		/// Maps a lowercased table name to the most conditions Sort will count for that table, with
		/// a default of 1. The map is replaced at the end of each MakeTemporaryColumnKeyMap, so
		/// entries last for one query.
		/// </summary>
		protected internal xZY<string, int> thresholdMap = new xZY<string, int>();
		/// <summary>
		/// When true, SeekWhereCondition descends only through AND nodes, so filters under an OR
		/// are not recorded and do not suppress templates.
		/// </summary>
		public bool AndOnly = false;

		public SqlDataAccessImpl(IDataConnection a, IDataAccess c) : base(a, c) {
			connection = (ContactsConnection)a;
		}

		/// <summary>
		/// Adds a template's criteria at most once per Modify call. It does so at the first
		/// criteria node of the CRITERIA clause, and only if a visited table matches both tableName
		/// and alias.
		/// </summary>
		private sealed class CriteriaModifier : SqlModifier {
			private bool modified;
			private readonly string tableName;
			private readonly ContactsConnection connection;
			private readonly string alias;
			private readonly ConditionTemplate template;
			/// <summary>
			/// Replaced on each Modify, so HasTargetTable sees only the tables visited in the
			/// current statement before its criteria node is reached.
			/// </summary>
			private xdd<SqlTable> tables = new xdd<SqlTable>();
			/// <summary>
			/// Holds the subselects this modifier inserted. Modify returns false for them without
			/// visiting, so an inserted subquery is not rewritten again.
			/// </summary>
			private readonly xdd<SqlStatement> subQueries = new xdd<SqlStatement>();
			public CriteriaModifier(ContactsConnection a, string c, string d, ConditionTemplate e) {
				connection = a;
				tableName = c;
				alias = d;
				template = e;
			}
			public void Apply(SqlStatement a) {
				try {
					Modify(a);
				} catch (Exception e) {
					throw new Tw("", CT.Hm(e));
				}
			}
			protected override bool Modify(SqlStatement a) {
				modified = false;
				tables = new xdd<SqlTable>();
				return subQueries.Contains(a) ? false : base.Modify(a);
			}
			protected override SqlTable Visit(SqlTable a) {
				tables.Add(a);
				return base.Visit(a);
			}
			protected override SqlConditionNode Visit(SqlConditionNode a) {
				if(_clause == CLAUSE_TYPE.CRITERIA && !modified) {
					if(HasTargetTable()) {
						modified = true;
						SqlConditionNode newChild = ModifyCriteria();

						if(newChild is SqlConditionInSelect) {
							subQueries.Add(((SqlConditionInSelect)newChild).GetRightQuery());
						}

						// With no existing criteria, the generated condition becomes the whole
						// criteria; otherwise it is joined to the old condition with AND.
						a = (a == null) ? newChild : new SqlCondition(a, SqlLogicalOperator.And, newChild);
					}
				}

				return base.Visit(a);
			}
			private bool HasTargetTable() {
				bool r = false;
				ListEnumerator<SqlTable> it = tables.m();
				try {
					while(it.MoveNext()) {
						SqlTable qr = it.Current;
						// Both the name and the alias must match one visited table; any single
						// match makes the result true.
						r |= CT.Og(qr.GetName(), tableName) && CT.Og(qr.GetAlias(), alias);
					}
				} finally {
					((IDisposable)it).Dispose();
				}
				return r;
			}
			private SqlConditionNode ModifyCriteria() {
				TextBuilder t = new TextBuilder();
				// Example: tableName "T" with alias "x" gives "[T] AS [x]"; an empty alias gives
				// "[T]".
				string tableExpr = (CT.jF(alias))
					? "[" + tableName + "]"
					: "[" + tableName + "] AS [" + alias + "]";

				if(template.Kind == StatementKind.EXISTS) {
					t.ga("Select * From ").ga(tableExpr).ga(" {4}");
				} else if(template.Kind == StatementKind.WHERE) {
					// Compares the column with the connection property's value. Embedded single
					// quotes are doubled, so it stays one literal.
					t.ga("Select * From ").ga(tableExpr).ga(" WHERE [{0}].[{1}] = '").ga(QuoteLiteral(connection.GetConnectionProperty(template.PropertyName))).ga("'");
				} else if(template.Kind == StatementKind.WHERE_IN) {
					t.ga("Select * From ").ga(tableExpr).ga(" WHERE [{0}].[{1}] IN (");
					for(int i = 0; i < template.Values.Length; i++) {
						// Example: Values {"a","b'c"} produce IN ('a','b''c').
						t.ga((i == 0) ? "" : ",").ga("'").ga(QuoteLiteral(template.Values[i])).ga("'");
					}
					t.ga(")");
				} else if(template.Kind == StatementKind.WHERE_IN_EXISTS) {
					t.ga("Select * From ").ga(tableExpr).ga(" WHERE [{0}].[{1}] IN (SELECT [{2}].[{3}] FROM [{2}] {4})");
				}

				string r = t.ToString();
				// Fills {0} through {4} with alias, ColumnName, LinkTable, LinkColumn and Suffix;
				// a null Suffix becomes empty.
				string uri = CT.pL(r, new string[] { alias, template.ColumnName, template.LinkTable, template.LinkColumn, CT.OH(template.Suffix, "") });
				SqlParser model = SqlParser.Parse(uri);
				// Normalization resolves table aliases against connection metadata. Only the WHERE
				// criteria of the parsed SELECT is kept; its FROM part serves only for parsing.
				model.Normalize(NormalizationOption.BuildNormalizationOption(new string[] { "ResolveTableAlias" }), new ConnectionMetadata(connection));
				SqlConditionNode result = model.GetSelect().GetCriteria();

				return result;
			}
			private static string QuoteLiteral(string a) {
				return (a == null) ? a : a.Replace("'", "''");
			}
		}

		/// <summary>
		/// Neither constructor sets Values or Kind. Kind is written by MakeInstanceExpr right
		/// before the template is applied.
		/// </summary>
		public sealed class ConditionTemplate {
			public string ColumnName = null;
			public string LinkTable = null;
			public string LinkColumn = null;
			public string PropertyName = null;
			public string Suffix = null;
			public string[] Values = null;
			public StatementKind Kind;

			public ConditionTemplate(string a, string c, string d) : this(a, c, d, null, null) { }

			public ConditionTemplate(string a, string c, string d, string e, string f) {
				this.ColumnName = a;
				this.LinkTable = c;
				this.LinkColumn = d;
				this.PropertyName = e;
				this.Suffix = f;
			}
		}

		/// <summary>
		/// Gathers every SqlQueryStatement the base modifier visits from the parser root, so nested
		/// SELECTs are rewritten too.
		/// </summary>
		private sealed class QueryCollector : SqlModifier {
			private readonly SqlParser parser;
			private readonly xdd<SqlQueryStatement> queries = new xdd<SqlQueryStatement>();
			public QueryCollector(SqlParser a) {
				parser = a;
			}
			protected override bool Modify(SqlStatement a) {
				if(a is SqlQueryStatement) {
					queries.Add((SqlQueryStatement)a);
				}
				return base.Modify(a);
			}
			public xdd<SqlQueryStatement> Collect() {
				try {
					Modify(parser);
				} catch (Exception e) {
					throw new Tw("", CT.Hm(e));
				}

				return queries;
			}
		}

		public enum StatementKind {
			NONE,
			EXISTS,
			WHERE,
			WHERE_IN,
			WHERE_IN_EXISTS
		}

		public override IResultSet ExecuteQuery(IDataStatement a, QueryParameterCollection c, int d) {
			bool t = connection.rm();
			if(!t) {
				MakeTemporaryColumnKeyMap(a.GetQuery());
			}

			IResultSet r = base.ExecuteQuery(a, c, d);

			return r;
		}

		public virtual void MakeTemporaryColumnKeyMap(SQLQuery a) {
			// Only SELECT statements are rewritten; other statement types pass through unchanged.
			if(a.GetQuery().GetStatementType() == StatementType.SELECT) {
				QueryCollector m = new QueryCollector(a.GetQuery());
				xdd<SqlQueryStatement> queryList = m.Collect();
				ListEnumerator<SqlQueryStatement> iter = queryList.m();

				try {
					while(iter.MoveNext()) {
						SqlQueryStatement selectStmt = iter.Current;
						// Reset for each query statement, so one statement's filters never
						// suppress templates for another.
						conditionMap = new xZY<string, ColumnFilter>();

						if(selectStmt.GetTable() != null) {
							MakeInstanceExpr(selectStmt, selectStmt.GetTable().GetName(), selectStmt.GetTable().GetAlias());

							// Joined tables are processed only when the statement has a main
							// table.
							foreach(SqlJoin join in selectStmt.GetJoins()) {
								MakeInstanceExpr(selectStmt, join.GetTable().GetName(), join.GetTable().GetAlias());
							}
						}
					}
				} finally {
					((IDisposable)iter).Dispose();
				}

				/* 処理が終わったら、初期化しておく */
				conditionMap = new xZY<string, ColumnFilter>();
				thresholdMap = new xZY<string, int>();
			}
		}

		public virtual void MakeInstanceExpr(SqlQueryStatement a, string c, string d) {
			if (a.GetCriteria() != null) {
				// Runs once for the main table and once per join with that table's alias, adding
				// to the same conditionMap.
				SeekWhereCondition(a.GetCriteria(), d);
			}

			xdd<ConditionTemplate> li = GetInstanceTemplate(c);

			if(li != null && li.Vs() > 0) {
				li = Sort(c, d, li);
				int cnt = 0;
				xdd<ConditionTemplate> l2 = new xdd<ConditionTemplate>();
				ListEnumerator<ConditionTemplate> iter = li.m();
				try {
					while (iter.MoveNext()) {
						ConditionTemplate o = iter.Current;
						StatementKind st = GetStatementType(o, connection);
						o.Kind = st;
						// Only the first WHERE_IN or WHERE_IN_EXISTS template is kept, and NONE is
						// dropped. Example: kinds [WHERE_IN, EXISTS, WHERE_IN_EXISTS] keep
						// WHERE_IN and EXISTS.
						if(st == StatementKind.WHERE_IN || st == StatementKind.WHERE_IN_EXISTS) {
							if(cnt == 0) {
								l2.Add(o);
							}
							cnt += 1;
						} else if (st != StatementKind.NONE) {
							l2.Add(o);
						}
					}
				} finally {
					((IDisposable)iter).Dispose();
				}

				ListEnumerator<ConditionTemplate> ite = l2.m();
				try {
					while (ite.MoveNext()) {
						ConditionTemplate o = ite.Current;
						// Each template gets its own modifier pass, so later templates are ANDed
						// onto criteria that already contain earlier additions.
						new CriteriaModifier(connection, c, d, o).Apply(a);
					}
				} finally {
					((IDisposable)ite).Dispose();
				}
			}
		}

		public virtual bool SeekWhereCondition(SqlExpression a, string c) {
			if (a is SqlCondition) {
				SqlCondition p = (SqlCondition)a;
				// With AndOnly false, both sides of OR nodes are searched as well.
				if(!AndOnly || p.GetLogicOp() == SqlLogicalOperator.And) {
					SeekWhereCondition(p.GetLeft(), c);
					SeekWhereCondition(p.GetRight(), c);
				}
			} else if (a is SqlConditionNot) {
				// A filter under NOT is recorded the same way as a positive one.
				return SeekWhereCondition(((SqlConditionNot)a).GetCondition(), c);
			} else if (a is SqlCriteria) {
				SqlCriteria cr = (SqlCriteria)a;

				if (IsEqualOperator(cr.GetOperator())) {
					SqlGeneralColumn col = null;
					SqlExpression val = null;
					// The column may appear on either side of the comparison; when neither side is
					// a column, nothing is recorded.
					if (cr.GetLeft() is SqlGeneralColumn) {
						col = (SqlGeneralColumn)cr.GetLeft();
						val = cr.GetRight();
					} else if(cr.GetRight() is SqlGeneralColumn) {
						col = (SqlGeneralColumn)cr.GetRight();
						val = cr.GetLeft();
					}

					// Only values that Evaluate to non-null are recorded, so comparisons between
					// two columns are ignored.
					if(col != null && val != null && val.Evaluate() != null) {
						SqlTable t = col.GetTable();
						ColumnFilter h = new ColumnFilter();
						h.Q(col.GetColumnName());
						h.R(val.Evaluate().GetValueAsString(null));
						h.T(t);
						h.w(cr.GetOperator());
						if(t != null) {
							// The key prefix prefers the column's table alias, then its table
							// name, then the alias passed in.
							c = CT.OH(CT.OH(t.GetAlias(), t.GetName()), c);
							conditionMap.T(GetInstanceTemplateKey(c, h.iE()), h);
						} else {
							conditionMap.T(h.iE().ToLower(), h);
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// 比較演算子の種類判定
		/// </summary>
		public virtual bool IsEqualOperator(ComparisonType a) {
			// IN counts as equality, so a column restricted by an IN list is treated as already
			// filtered.
			return (a == ComparisonType.EQUAL || a == ComparisonType.IN);
		}

		protected internal virtual string GetInstanceTemplateKey(string a, string c) {
			c = CT.OH(c, "");
			// Example: a "x", c "id" yields CT.jk("x.id"); an empty a yields CT.jk("id").
			return CT.jk(CT.jF(a) ? c : a + "." + c);
		}

		protected internal bool GetFlag(string a, string c) {
			c = CT.OH(c, "").ToLower();
			// Looks up the qualified key first, then falls back to the bare lowercased key
			// recorded for unqualified columns.
			ColumnFilter columnToHashTable = conditionMap.T(GetInstanceTemplateKey(a, c));

			if(columnToHashTable == null) {
				columnToHashTable = conditionMap.T(c);
			}

			if(columnToHashTable == null) {
				return false;
			} else { /* alias nameも見る */
				// A recorded filter matches when it has no table or its table alias equals a.
				return (columnToHashTable.iM() == null || CT.Og(columnToHashTable.iM().GetAlias(), a));
			}
		}

		/// <summary>
		/// 固定条件から該当テーブルを調べる
		/// </summary>
		public virtual xdd<ConditionTemplate> GetInstanceTemplate(string a) {
			return null;
		}

		private static StatementKind GetStatementType(ConditionTemplate a, ContactsConnection c) {
			StatementKind tp;
			// Checks run in priority order. No LinkTable gives EXISTS. A PropertyName with a
			// non-empty connection value gives WHERE. Values give WHERE_IN. A LinkColumn gives
			// WHERE_IN_EXISTS. Otherwise the kind is NONE.
			if(CT.jF(a.LinkTable)) {
				tp = StatementKind.EXISTS;
			} else if(a.PropertyName != null && !CT.jF(c.GetConnectionProperty(a.PropertyName))) {
				tp = StatementKind.WHERE;
			} else if(a.Values != null && a.Values.Length > 0) {
				tp = StatementKind.WHERE_IN;
			} else if(!CT.jF(a.LinkColumn)) {
				tp = StatementKind.WHERE_IN_EXISTS;
			} else {
				tp = StatementKind.NONE;
			}
			return tp;
		}

		private xdd<ConditionTemplate> Sort(string a, string c, xdd<ConditionTemplate> d) {
			xdd<ConditionTemplate> r = new xdd<ConditionTemplate>();
			int cnt = 0;
			// The default threshold of 1 means at most one condition per table once existing
			// filters are counted.
			int threshold = thresholdMap.ContainsKey(a.ToLower()) ? thresholdMap.T(a.ToLower()) : 1;
			ListEnumerator<ConditionTemplate> iter = d.m();

			try {
				while(iter.MoveNext()) {
					ConditionTemplate o = iter.Current;
					// Counts templates whose column the query already filters; those count against
					// the threshold.
					if(GetFlag(c, o.ColumnName)) {
						cnt += 1;
					}
				}
			} finally {
				((IDisposable)iter).Dispose();
			}

			iter = d.m();
			try {
				while(iter.MoveNext()) {
					ConditionTemplate o = iter.Current;
					// Example: threshold 1 with no existing filters keeps only the first
					// unfiltered template; with one existing filter it keeps none.
					if(!GetFlag(c, o.ColumnName) && cnt < threshold) {
						r.Add(o);
						cnt++;
					}
				}
			} finally {
				((IDisposable)iter).Dispose();
			}

			return r;
		}
	}
}
