/*
 * Rewrites a SELECT or UNION query so that tables and columns naming a common table expression
 * carry that expression's query, and wraps a union that refers back to its own CTE as a recursive
 * union. CteInliner walks the query tree with a CteScope stack of WITH-clause frames and a
 * selfReferences map that notices when a CTE is reached again from inside its own body. At
 * execution time UnionSource runs the two halves of a union, merges their metadata and drops
 * duplicates for plain UNION. For a recursive CTE it feeds each level's rows back as the next
 * level's input through RecursiveUnionResultSet, which throws once the recursion limit is reached.
 * UnionSourceBuilder and UnionLimitsBuilder supply the union's columns, ORDER BY, limit and
 * offset. ResultSetSourceBase and DelegatingSourceBase are base classes for row sources such as
 * UnpivotSource.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace ActiveDirectoryProvider.Settings
{
	/// <summary>
	/// Expands CTE references in a cloned statement. InlineCteQuery is the entry point, and the
	/// other methods recurse over query, table, join and column nodes. They carry one CteScope and
	/// a recursivePart flag, which becomes true inside the right-hand branch of a union.
	/// </summary>
	internal sealed class CteInliner : UL
	{
		/// <summary>
		/// Tracks queries whose bodies are being inlined. A query is entered with 0 before its body
		/// is walked and set to 1 if a table inside that body resolves back to the same query; this
		/// is how InlineTable detects a recursive CTE. Entries are removed once the body is done.
		/// </summary>
		private KeyValueMap<SqlQueryStatement, int> selfReferences = new KeyValueMap<SqlQueryStatement, int>();

		public CteInliner(BB statement, IFunctionResolver functionResolver) : base(statement, functionResolver)
		{
		}

		/// <summary>
		/// Moves a query's self-reference mark onto its rebuilt replacement, because InlineTable
		/// reads the mark back under whatever object InlineQuery returned. Without the move, a
		/// rebuilt union would lose its recursion flag. Nothing happens if source has no mark.
		/// </summary>
		private void TransferSelfReference(SqlQueryStatement source, SqlQueryStatement target)
		{
			if (selfReferences.ContainsKey(source))
			{
				int state = selfReferences.I(source);
				selfReferences.A(target, state);
				selfReferences.C(source);
			}
		}

		/// <summary>
		/// Only columns and subqueries are searched for CTE references; any other expression is
		/// returned unchanged.
		/// </summary>
		private SqlExpression InlineExpression(SqlExpression expression, CteScope scope, bool recursivePart)
		{
			if (expression is SqlColumn)
			{
				expression = InlineColumn((SqlColumn)expression, scope, recursivePart);
			}
			else if (expression is SqlSubQueryExpression)
			{
				expression = new SqlSubQueryExpression(InlineQuery(((SqlSubQueryExpression)expression).GetQuery(), scope, recursivePart));
			}
			return expression;
		}

		/// <summary>
		/// Copies table keeping catalog, schema, name, alias, table-valued function, cross apply
		/// and pivot, but swaps in the given join, nested join and query.
		/// </summary>
		private SqlTable CopyTable(SqlTable table, SqlJoin join, SqlTable nestedJoin, SqlQueryStatement query)
		{
			return new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName(), table.GetAlias(), join, nestedJoin, query, table.GetTableValueFunction(), table.GetCrossApply(), table.GetPivot());
		}

		/// <summary>
		/// Retargets a table at a CTE: the name and query come from the CTE, while the alias, joins
		/// and other parts stay from the table, so a column qualified by the alias still matches.
		/// </summary>
		private SqlTable ApplyCte(SqlTable table, SqlCommonTableExpression cte)
		{
			return new SqlTable(table.GetCatalog(), table.GetSchema(), cte.GetName(), table.GetAlias(), table.GetJoin(), table.GetNestedJoin(), cte.GetQuery(), table.GetTableValueFunction(), table.GetCrossApply(), table.GetPivot());
		}

		/// <summary>
		/// Points a column whose table alias names a visible CTE at that CTE. A column with no
		/// table, an empty alias, or an alias matching no CTE comes back as the same object, which
		/// InlineColumns relies on to skip the write-back.
		/// </summary>
		private SqlColumn InlineColumn(SqlColumn column, CteScope scope, bool recursivePart)
		{
			// Inside the recursive branch, a formula column whose name Pi.X accepts flags the
			// innermost scope frame, which InlineTable later turns into the aggregate error for a
			// recursive CTE.
			if (recursivePart && column is SqlFormulaColumn && Pi.X(((SqlFormulaColumn)column).GetColumnName()))
			{
				scope.FlagAggregate();
			}
			if (column.GetTable() == null)
			{
				return column;
			}
			string alias = column.GetTable().GetAlias();
			if (StringUtil.q(alias))
			{
				return column;
			}
			// The lookup ignores case because both the stored keys and this probe are lower-cased.
			SqlCommonTableExpression cte = scope.FindCte(alias.ToLower());
			if (cte == null)
			{
				return column;
			}
			if (column is SqlWildcardColumn)
			{
				SqlTable wildcardTable = InlineTable(column.GetTable(), scope, recursivePart);
				column = new SqlWildcardColumn(ApplyCte(wildcardTable, cte));
			}
			else if (column is SqlGeneralColumn)
			{
				SqlTable generalTable = InlineTable(column.GetTable(), scope, recursivePart);
				column = new SqlGeneralColumn(ApplyCte(generalTable, cte), column.GetColumnName(), column.GetAlias(), column.GetValueExpr(), column.HasAlias());
			}
			else if (column is SqlFormulaColumn)
			{
				// Parameters are rewritten in place in the existing collection, so the same column
				// object is returned.
				SqlCollection<SqlExpression> parameters = ((SqlFormulaColumn)column).GetParameters();
				for (int i = 0; i < parameters.Size(); i++)
				{
					SqlExpression parameter = InlineExpression(parameters.Get(i), scope, recursivePart);
					parameters.Set(i, parameter);
				}
			}
			else if (column is SqlSubQueryColumn)
			{
				SqlExpression subQuery = InlineExpression(column.GetExpr(), scope, recursivePart);
				column = new SqlSubQueryColumn(column.GetAlias(), column.HasAlias(), (SqlSubQueryExpression)subQuery);
			}
			return column;
		}

		/// <summary>
		/// Writes back only the positions whose column was replaced by a new object.
		/// </summary>
		private void InlineColumns(SqlCollection<SqlColumn> columns, CteScope scope, bool recursivePart)
		{
			for (int i = 0; i < columns.Size(); i++)
			{
				SqlColumn original = columns.Get(i);
				SqlColumn inlined = InlineColumn(original, scope, recursivePart);
				if (original != inlined)
				{
					columns.Set(i, inlined);
				}
			}
		}

		/// <summary>
		/// Statements other than SELECT and UNION yield null, and callers pass that null on as a
		/// table's query. The query's own WITH clause is pushed as a new frame so its CTEs are
		/// visible to everything beneath it. The finally block pops the frame even when inlining
		/// throws, keeping the stack balanced for the outer levels.
		/// </summary>
		private SqlQueryStatement InlineQuery(SqlQueryStatement query, CteScope scope, bool recursivePart)
		{
			if (!(query is SqlSelectStatement) && !(query is SqlSelectUnionStatement))
			{
				return null;
			}
			scope.PushCtes(query.GetWithClause());
			SqlQueryStatement result;
			try
			{
				if (query is SqlSelectUnionStatement)
				{
					result = InlineUnion((SqlSelectUnionStatement)query, scope, recursivePart);
				}
				else
				{
					result = InlineSelect((SqlSelectStatement)query, scope, recursivePart);
				}
			}
			finally
			{
				// EndScope also carries an aggregate flag from this frame up to the enclosing one.
				scope.EndScope();
			}
			return result;
		}

		/// <summary>
		/// Rebuilds the union from its inlined halves and copies each setting across. The right
		/// half is always inlined with recursivePart true, since it is treated as the recursive
		/// part of a recursive CTE. The left half keeps the caller's flag.
		/// </summary>
		private SqlQueryStatement InlineUnion(SqlSelectUnionStatement union, CteScope scope, bool recursivePart)
		{
			SqlQueryStatement left = InlineQuery(union.GetLeft(), scope, recursivePart);
			SqlQueryStatement right = InlineQuery(union.GetRight(), scope, true);
			SqlSelectUnionStatement sqlSelectUnionStatement = new SqlSelectUnionStatement(left, union.GetDialectProcessor());
			sqlSelectUnionStatement.SetDistinct(union.IsDistinct());
			sqlSelectUnionStatement.SetUpdatability(union.GetUpdatability());
			sqlSelectUnionStatement.SetLimitExpr(union.GetLimitExpr());
			sqlSelectUnionStatement.SetOffsetExpr(union.GetOffsetExpr());
			sqlSelectUnionStatement.SetOption(union.GetOption());
			sqlSelectUnionStatement.SetRight(right);
			sqlSelectUnionStatement.SetUnionType(union.GetUnionType());
			sqlSelectUnionStatement.SetOrderBy(union.GetOrderBy());
			// The rebuilt union is a new object, so any mark InlineTable placed on the original
			// must follow it.
			TransferSelfReference(union, sqlSelectUnionStatement);
			return sqlSelectUnionStatement;
		}

		/// <summary>
		/// A null join stays null. Otherwise the join is rebuilt around its inlined table, keeping
		/// its type, condition and flags; the condition itself is not searched for CTE references.
		/// </summary>
		private SqlJoin InlineJoin(SqlJoin join, CteScope scope, bool recursivePart)
		{
			if (join == null)
			{
				return null;
			}
			SqlTable table = join.GetTable();
			join = new SqlJoin(join.GetJoinType(), InlineTable(table, scope, recursivePart), join.GetCondition(), join.IsEach(), join.HasOuter());
			return join;
		}

		/// <summary>
		/// Walks a nested-join table with its join, any deeper nested tables and its subquery,
		/// without looking up the table's own name as a CTE.
		/// </summary>
		private SqlTable InlineNestedTable(SqlTable table, CteScope scope, bool recursivePart)
		{
			if (table == null)
			{
				return null;
			}
			table = new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName(), table.GetAlias(), InlineJoin(table.GetJoin(), scope, recursivePart), InlineNestedTable(table.GetNestedJoin(), scope, recursivePart), InlineQuery(table.GetQuery(), scope, recursivePart), table.GetTableValueFunction(), table.GetCrossApply(), table.GetPivot());
			return table;
		}

		/// <summary>
		/// If the table's lower-cased name matches a CTE, the CTE's query replaces the table's own.
		/// Trace for WITH t AS (SELECT 1 AS n UNION ALL SELECT n+1 FROM t) SELECT * FROM t: the
		/// outer FROM t marks the union 0 and inlines it. Inside its right half, FROM t finds the
		/// same union already marked, sets the mark to 1 and keeps only the name. Back here
		/// isRecursive is true, and the union is wrapped as RecursiveCteUnion named t.
		/// </summary>
		private SqlTable InlineTable(SqlTable table, CteScope scope, bool recursivePart)
		{
			string name = table.GetName().ToLower();
			SqlCommonTableExpression cte = scope.FindCte(name);
			SqlJoin join = InlineJoin(table.GetJoin(), scope, recursivePart);
			bool isRecursive = false;
			SqlQueryStatement query = (cte == null) ? table.GetQuery() : cte.GetQuery();
			if (query != null)
			{
				if (selfReferences.ContainsKey(query))
				{
					// A query already in the map is being inlined above this table, so this is a
					// self-reference. The table keeps its name but no query, which also stops the
					// inlining from recursing without end.
					selfReferences.A(query, 1);
					cte = null;
					query = null;
				}
				else
				{
					try
					{
						selfReferences.A(query, 0);
						query = InlineQuery(query, scope, recursivePart);
					}
					finally
					{
						// This runs even when inlining throws. The mark is read under the rebuilt
						// query's key, where TransferSelfReference placed it.
						isRecursive = (selfReferences.I(query) != 0);
						selfReferences.C(query);
					}
				}
			}
			if (cte != null && query is SqlSelectUnionStatement)
			{
				string cteName = cte.GetName();
				// IsAggregating reads the current frame. By now that frame holds any aggregate
				// flag raised in the CTE body, because EndScope propagated it outward.
				if (isRecursive && scope.IsAggregating())
				{
					throw new Exception("Aggregate functions, GROUP BY or HAVING are not allowed in the recursive part of a recursive CTE '" + cteName + "'.");
				}
				// RecursiveCteUnion wraps the expanded union with the CTE name and the recursion flag so
				// UnionSource can pick up cteName and recursiveCte.
				SqlQueryStatement recursiveQuery = new RecursiveCteUnion((SqlSelectUnionStatement)query, cteName, isRecursive);
				TransferSelfReference(query, recursiveQuery);
				query = recursiveQuery;
			}
			SqlTable nestedJoin = InlineNestedTable(table.GetNestedJoin(), scope, recursivePart);
			return CopyTable(table, join, nestedJoin, query);
		}

		/// <summary>
		/// Mutates select in place and returns the same object. The FROM table from Pi.yU is
		/// inlined, the WITH clause is removed because its CTEs have been expanded into the tables
		/// that use them, and the columns are rewritten.
		/// </summary>
		private SqlSelectStatement InlineSelect(SqlSelectStatement select, CteScope scope, bool recursivePart)
		{
			SqlTable sqlTable = Pi.yU(select.GetTable(), select);
			sqlTable = InlineTable(sqlTable, scope, recursivePart);
			// Inside the recursive branch, any HAVING clause or a GROUP BY with at least one item
			// counts as aggregation.
			if (recursivePart && (select.GetHavingClause() != null || (select.GetGroupBy() != null && select.GetGroupBy().Size() > 0)))
			{
				scope.FlagAggregate();
			}
			select.SetWithClause(null);
			select.SetTable(sqlTable);
			InlineColumns(select.GetColumns(), scope, recursivePart);
			return select;
		}

		protected override eH BuildUncorrelated(Bo builder, BB statement, bool correlated)
		{
			// Always builds as uncorrelated, whatever the caller passes.
			return base.BuildUncorrelated(builder, statement, false);
		}

		/// <summary>
		/// Returns null when the top-level select has no WITH clause or is neither SELECT nor
		/// UNION. Otherwise it inlines a Clone with a fresh scope and recursivePart false, so the
		/// in-place edits made by InlineSelect land on the clone.
		/// </summary>
		protected override SqlQueryStatement InlineCteQuery(BB statement)
		{
			SqlQueryStatement @select = statement.GetQuery().GetQuery().GetSelect();
			SqlCollection<SqlCommonTableExpression> withClause = @select.GetWithClause();
			if (withClause == null || withClause.Size() == 0)
			{
				return null;
			}
			SqlQueryStatement result = null;
			if (@select is SqlSelectStatement || @select is SqlSelectUnionStatement)
			{
				result = InlineQuery((SqlQueryStatement)@select.Clone(), new CteScope(), false);
			}
			return result;
		}

		/// <summary>
		/// A stack of frames, one per query being inlined. Each frame holds that query's
		/// WITH-clause CTEs by lower-cased name, plus an aggregate flag. Each PushCtes must be
		/// paired with an EndScope.
		/// </summary>
		private sealed class CteScope
		{
			private efk<CteFrame> frames = new efk<CteFrame>();

			/// <summary>
			/// A CTE name already visible in an enclosing frame throws as ambiguous, so an inner
			/// WITH clause cannot shadow an outer name.
			/// </summary>
			private void RegisterCtes(SqlCollection<SqlCommonTableExpression> ctes, KeyValueMap<string, SqlCommonTableExpression> target)
			{
				if (ctes != null)
				{
					foreach (SqlCommonTableExpression item in ctes)
					{
						string key = item.GetName().ToLower();
						if (FindCte(key) != null)
						{
							throw new Exception("Ambiguous CTE definition with name '" + item.GetName() + "'");
						}
						target.A(key, item);
					}
				}
			}

			private void Push(CteFrame frame)
			{
				frames.e(frame);
			}

			private CteFrame Pop()
			{
				return frames.A();
			}

			private bool IsEmpty()
			{
				return frames.d() == 0;
			}

			private CteFrame Peek()
			{
				return frames.I();
			}

			public void PushCtes(SqlCollection<SqlCommonTableExpression> ctes)
			{
				CteFrame frame = new CteFrame();
				RegisterCtes(ctes, frame.cteByName);
				Push(frame);
			}

			/// <summary>
			/// When a popped frame has its flag set and an enclosing frame remains, the flag moves
			/// to that frame. This lets aggregation deep inside a CTE body reach the InlineTable
			/// call that wraps that CTE.
			/// </summary>
			public void EndScope()
			{
				CteFrame frame = Pop();
				if (!IsEmpty() && frame.HasAggregate)
				{
					FlagAggregate();
				}
			}

			/// <summary>
			/// Searches the innermost frame first. Frames without the name are popped into a
			/// temporary scope, then pushed back in reverse, so the stack ends as it started. With
			/// frames [outer: a] [inner: b], looking up a pops inner, finds a in outer, then
			/// restores inner on top. Returns null when no frame has the name.
			/// </summary>
			public SqlCommonTableExpression FindCte(string name)
			{
				CteScope skipped = new CteScope();
				SqlCommonTableExpression result = null;
				while (!IsEmpty())
				{
					CteFrame frame = Peek();
					if (frame.cteByName.ContainsKey(name))
					{
						result = frame.cteByName.I(name);
						break;
					}
					skipped.Push(Pop());
				}
				while (!skipped.IsEmpty())
				{
					Push(skipped.Pop());
				}
				return result;
			}

			/// <summary>
			/// Sets the flag on the innermost frame only; EndScope carries it outward.
			/// </summary>
			public void FlagAggregate()
			{
				Peek().HasAggregate = true;
			}

			public bool IsAggregating()
			{
				return Peek().HasAggregate;
			}

			private sealed class CteFrame
			{
				public bool HasAggregate;

				public KeyValueMap<string, SqlCommonTableExpression> cteByName = new KeyValueMap<string, SqlCommonTableExpression>();
			}
		}
	}

	/// <summary>
	/// Base for columns that produce rows from a lazily opened IResultSet. Open stores the row
	/// context, rebinds, and builds the column metadata and a shared all-null row. Fetch then
	/// returns one row per call until the set runs out. Subclasses supply binding, opening,
	/// metadata and per-column reading.
	/// </summary>
	internal abstract class ResultSetSourceBase : fX, eU, IValue, IExpression, IColumn, IOutputColumn
	{
		/// <summary>
		/// Row of NullValue.X entries, one per column info, returned when there is no result set or
		/// it has run out.
		/// </summary>
		private eL emptyRow;

		private IResultSet resultSet;

		private ColumnInfo[] columnInfos;

		private IRowContext rowContext;

		protected ResultSetSourceBase(string name, IColumn source) : base(name, source)
		{
		}

		protected abstract void BindContext(IRowContext context);

		/// <summary>
		/// Closing first makes the next Fetch open a fresh result set against the new context.
		/// </summary>
		private void Rebind(IRowContext context)
		{
			CloseResultSet();
			BindContext(context);
		}

		protected abstract IResultSet OpenResultSet(IValueList parameters);

		/// <summary>
		/// Opens at most once until CloseResultSet clears the field.
		/// </summary>
		private void EnsureResultSet(IValueList parameters)
		{
			if (resultSet == null)
			{
				resultSet = OpenResultSet(parameters);
			}
		}

		/// <summary>
		/// The field is cleared even when Close is skipped, so the next EnsureResultSet call
		/// reopens.
		/// </summary>
		protected void CloseResultSet()
		{
			if (resultSet != null)
			{
				resultSet.Close();
			}
			resultSet = null;
		}

		/// <summary>
		/// Both the metadata and the empty row are built only on the first call; later Open calls
		/// reuse them.
		/// </summary>
		private void EnsureColumnInfos()
		{
			if (columnInfos == null)
			{
				columnInfos = BuildColumnInfos();
			}
			if (emptyRow == null)
			{
				emptyRow = new NullRow(cr(), rowContext);
				for (int i = 0; i < columnInfos.Length; i++)
				{
					emptyRow.cG(NullValue.X);
				}
			}
		}

		protected abstract ColumnInfo[] BuildColumnInfos();

		/// <summary>
		/// Builds a row with the result set's column count, each value taken from ReadColumnValue.
		/// The set must already be positioned by Next.
		/// </summary>
		private fQ ReadCurrentRow()
		{
			fQ row = new fQ(cr(), null, rowContext);
			for (int i = 0; i < resultSet.GetColumnCount(); i++)
			{
				IValue value = ReadColumnValue(resultSet, i);
				row.cG(value);
			}
			return row;
		}

		protected abstract IValue ReadColumnValue(IResultSet results, int index);

		protected fX FetchChild(IValueList parameters)
		{
			return (fX)base.Fetch(parameters);
		}

		protected IColumn[] GetBaseChildren()
		{
			return base.CreateSelfChildren();
		}

		protected ColumnInfo[] GetColumnInfos()
		{
			return columnInfos;
		}

		public override void Open(IRowContext context)
		{
			rowContext = context;
			base.Open(context);
			Rebind(context);
			EnsureColumnInfos();
		}

		/// <summary>
		/// When OpenResultSet gives null or Next finds no row, the empty row is returned. An
		/// exhausted set is also closed, so the following call opens a new one and the source can
		/// be read again.
		/// </summary>
		public override IValue Fetch(IValueList parameters)
		{
			EnsureResultSet(parameters);
			if (resultSet == null)
			{
				return emptyRow;
			}
			if (!resultSet.Next())
			{
				CloseResultSet();
				return emptyRow;
			}
			return ReadCurrentRow();
		}

		public override void CloseSource()
		{
			CloseResultSet();
			base.CloseSource();
		}

		/// <summary>
		/// Returns one entry per column info, each being this object; for 3 infos the result is
		/// [this, this, this]. It needs columnInfos, so Open must have run first.
		/// </summary>
		public override IColumn[] CreateSelfChildren()
		{
			int num = columnInfos.Length;
			IColumn[] array = new IColumn[num];
			while (num > 0)
			{
				array[--num] = this;
			}
			return array;
		}

		/// <summary>
		/// An index outside the column infos yields a generic description whose names come from
		/// cc(), with an empty string when that is null. A valid index copies the stored info under
		/// the caller's ordinal.
		/// </summary>
		public override ColumnInfo GetColumnInfo(int ordinal, int index)
		{
			if (index < 0 || index >= columnInfos.Length)
			{
				string text = cc();
				if (text == null)
				{
					text = "";
				}
				return new MetaInfo(ordinal, "", "", text, text, cr(), cp(), 13, 0, pE(), 0, 0, false, false, false, true, true, false, false, null, null, null);
			}
			ColumnInfo columnInfo = columnInfos[index];
			return MetaInfo.CreateFrom(ordinal, columnInfo.GetTableName(), columnInfo.GetTableAlias(), columnInfo.GetColumnName(), columnInfo.GetColumnAlias(), columnInfo);
		}
	}

	/// <summary>
	/// Column that forwards to a single inner expression and lets subclasses transform what it
	/// yields: TransformRow for Evaluate results and TransformValue for ResolveValue results. Most
	/// members need inner to have been set through ReplaceChild first.
	/// </summary>
	internal abstract class DelegatingSourceBase : ComputedValueColumn
	{
		private IExpression inner;

		private ItemList<IExpression> children;

		protected DelegatingSourceBase(string name, IColumn source) : base(name, source)
		{
		}

		protected IColumn GetInner()
		{
			return inner;
		}

		/// <summary>
		/// Replaces inner whatever oldChild is, and drops the cached list so GetChildren rebuilds
		/// it.
		/// </summary>
		public override void ReplaceChild(IExpression oldChild, IExpression newChild)
		{
			inner = newChild;
			children = null;
		}

		/// <summary>
		/// Caches a one-item list holding inner, and returns null while inner is null.
		/// </summary>
		public override ItemList<IExpression> GetChildren()
		{
			if (children != null)
			{
				return children;
			}
			if (inner != null)
			{
				children = new ItemList<IExpression>();
				children.Add(inner);
			}
			return children;
		}

		public override bool IsConstant()
		{
			return inner.IsConstant();
		}

		public override string GetTypeName()
		{
			return inner.GetTypeName();
		}

		public override void Bind(IRowContext context)
		{
			inner.Bind(context);
		}

		protected override IValue Evaluate2(IValueList parameters)
		{
			return TransformRow(((IColumn)inner).Evaluate(parameters));
		}

		protected abstract IValue TransformRow(IValue value);

		public override IValue ResolveValue(IValueList parameters)
		{
			return TransformValue(inner.ResolveValue(parameters));
		}

		protected abstract IValue TransformValue(IValue value);

		/// <summary>
		/// Without an inner expression, the metadata comes from CreateMetaInfo.
		/// </summary>
		protected override ColumnInfo BuildMetaInfo(int ordinal, int index)
		{
			if (inner != null)
			{
				return inner.GetColumnInfo(ordinal, index);
			}
			return CreateMetaInfo(ordinal);
		}
	}

	/// <summary>
	/// Runs both halves of a union as separate queries and returns top rows, then bottom rows, as
	/// one stream. Plain UNION keeps seen-row stores for duplicate removal; other union types do
	/// not. EXCEPT and INTERSECT throw at construction. For a RecursiveCteUnion flagged recursive,
	/// the bottom half runs lazily through a RecursiveUnionResultSet limiter.
	/// </summary>
	internal class UnionSource : oo, By, Bd, Bg
	{
		private IResultSet topResults;

		private IResultSet bottomResults;

		private SqlQueryStatement topQuery;

		private SqlQueryStatement bottomQuery;

		/// <summary>
		/// Non-null only for plain UNION; its presence turns on duplicate removal in FetchUnique.
		/// </summary>
		private HashSet<int> seenRowHashes;

		/// <summary>
		/// Values of rows already returned, grouped by row hash, so real duplicates can be told
		/// apart from hash collisions.
		/// </summary>
		private Dictionary<int, List<object[]>> seenRows = new Dictionary<int, List<object[]>>();

		private ColumnInfo[] topColumns;

		private ColumnInfo[] bottomColumns;

		/// <summary>
		/// True while bottomResults is positioned to be read; reset when the bottom runs out.
		/// </summary>
		private bool bottomPositioned;

		private ValueConverter converter;

		/// <summary>
		/// True when the bottom half must still be executed at read time rather than in OpenQuery.
		/// </summary>
		private bool bottomDeferred;

		private IValueList parameters;

		private oZ queryContext;

		private string cteName;

		private bool recursiveCte;

		/// <summary>
		/// Set once the top half is exhausted during recursion, so later reads go straight to the
		/// bottom.
		/// </summary>
		private bool topDone;

		private BZ recursionLimiter;

		/// <summary>
		/// Output columns keyed by lower-cased alias or name; MergeMetadata fills it and
		/// RegisterTable passes it on.
		/// </summary>
		private KeyValueMap<string, ItemList<ColumnInfo>> columnsByName = new KeyValueMap<string, ItemList<ColumnInfo>>();

		internal UnionSource(IDataAccess dataAccess, Bo builder, SqlSelectUnionStatement statement, JoinType joinType, fL options) : base(dataAccess, builder, statement.GetLeft().GetTable(), joinType, options)
		{
			UnionType unionType = statement.GetUnionType();
			if (unionType == UnionType.EXCEPT || unionType == UnionType.INTERSECT)
			{
				throw new Exception(unionType + " is not supported.");
			}
			if (unionType == UnionType.UNION)
			{
				seenRowHashes = new HashSet<int>();
			}
			if (statement is RecursiveCteUnion)
			{
				cteName = ((RecursiveCteUnion)statement).j();
				recursiveCte = ((RecursiveCteUnion)statement).U();
			}
			topQuery = statement.GetLeft();
			bottomQuery = statement.GetRight();
			converter = builder.@or().Ln();
		}

		protected override void tf(IResultSet results)
		{
			base.tf(results);
			if (bottomResults != null)
			{
				bottomResults.Close();
			}
		}

		private bool IsRecursing()
		{
			return recursionLimiter != null;
		}

		/// <summary>
		/// Runs one half of the union. When both a limiter and a CTE name are present and the
		/// statement is BB, the limiter is passed to it under the CTE name before the query runs.
		/// EnhancedDataAccess.W receives the error or result in every case, and the exception is
		/// rethrown unchanged. Mode 2 is logged as schema only.
		/// </summary>
		private IResultSet ExecutePart(BZ limiter, SqlQueryStatement query, oZ context, IValueList values, int mode, string part)
		{
			if (limiter != null && cteName != null)
			{
				IDataStatement dataStatement = context.tG().hL();
				if (dataStatement is BB)
				{
					((BB)dataStatement).ca(cteName, limiter);
				}
			}
			Exception error = null;
			IResultSet result = null;
			try
			{
				if (EnhancedDataAccess.aaw)
				{
					EnhancedDataAccess.k("*** Executing " + part + " union query " + ((mode == 2) ? "(Schema only) " : "") + "*** ");
				}
				result = I(query, values, mode, context);
			}
			catch (Exception ex)
			{
				error = ex;
				throw;
			}
			finally
			{
				EnhancedDataAccess.W(error, result);
			}
			return result;
		}

		/// <summary>
		/// Runs the top half now. The bottom half usually runs here too, but in mode 2 (schema
		/// only) when CacheRules.U holds and both halves read a table of the same name, or when the
		/// else branch defers it. A deferred bottom is run fully in ReadNextRow. A recursive CTE
		/// skips the bottom here and installs a limiter sized by the MaximumRecursion lookup, with
		/// 100 passed alongside the name.
		/// </summary>
		protected override IResultSet OpenQuery(oZ context, SqlTable table, ColumnInfo[] columns, IValueList values, int mode)
		{
			parameters = values;
			queryContext = context;
			topResults = ExecutePart(null, topQuery, context, values, mode, "top");
			if (CacheRules.U(mode))
			{
				SqlTable topTable = topQuery.GetTable();
				SqlTable bottomTable = bottomQuery.GetTable();
				if (StringUtil.P(topTable.GetName(), bottomTable.GetName()))
				{
					mode = 2;
				}
			}
			else if (!CacheRules.j(mode) && context.tG().hx().d())
			{
				bottomDeferred = true;
				mode = 2;
			}
			if (recursiveCte)
			{
				bottomDeferred = true;
				int maxRecursion = queryContext.tG().hG().tD("MaximumRecursion", 100);
				SetRecursionLimiter(new RecursiveUnionResultSet(maxRecursion));
			}
			else
			{
				bottomResults = ExecutePart(null, bottomQuery, context, values, mode, "bottom");
			}
			return topResults;
		}

		protected override ColumnInfo[] GetResultMetadata(IResultSet results, oZ context)
		{
			topColumns = topResults.GetMetadata();
			// While recursing, the bottom half has no result set yet, so the top columns stand in
			// for both halves.
			bottomColumns = ((!IsRecursing()) ? bottomResults.GetMetadata() : topColumns);
			MergeMetadata();
			if (IsRecursing())
			{
				recursionLimiter.SetColumnMetadata(topColumns);
			}
			return topColumns;
		}

		/// <summary>
		/// The halves must have equal column counts. Each output column keeps the top half's
		/// description but takes a wider size: top 10 with bottom 25 gives 25, bottom -1 gives -1,
		/// and a negative top size is kept. Keys are lower-cased aliases, or names when the alias
		/// is empty. A plain name that differs from its alias is added only if no alias uses that
		/// key; for id AS key, the keys are key and, unless taken, id.
		/// </summary>
		private void MergeMetadata()
		{
			if (topColumns.Length != bottomColumns.Length)
			{
				throw new Exception(string.Format("Queries combined using a UNION must have an equal number of items in their target lists. Top query items: {0}. Bottom query items: {1}", topColumns.Length, bottomColumns.Length));
			}
			KeyValueMap<string, ItemList<ColumnInfo>> columnsByPlainName = new KeyValueMap<string, ItemList<ColumnInfo>>();
			for (int i = 0; i < topColumns.Length; i++)
			{
				ColumnInfo topColumn = topColumns[i];
				ColumnInfo bottomColumn = bottomColumns[i];
				ColumnInfo merged = topColumn;
				int columnSize = topColumn.GetColumnSize();
				int bottomSize = bottomColumn.GetColumnSize();
				if (columnSize >= 0 && (columnSize < bottomSize || bottomSize < 0))
				{
					columnSize = bottomSize;
					merged = new MetaInfo(merged.GetOrdinal(), merged.GetCatalogName(), merged.GetSchemaName(), merged.GetTableName(), merged.GetTableAlias(), merged.GetColumnName(), merged.GetColumnAlias(), merged.GetDataType(), 0, columnSize, merged.GetPrecision(), merged.GetScale(), merged.GetIsDbGenerated(), merged.GetIsOwnedByDB(), merged.GetIsHidden(), merged.GetIsNullable(), merged.GetIsReadonly(), merged.GetIsKey(), merged.GetIsAutoIncrement(), merged.GetDescription(), merged.GetReference(), InfoUtilities.CloneExtraInfo(merged));
				}
				string name = merged.GetColumnName();
				string alias = merged.GetColumnAlias();
				if (StringUtil.q(alias))
				{
					alias = name;
				}
				alias = alias.ToLower();
				name = name.ToLower();
				AddColumnMapping(columnsByName, alias, merged, true);
				if (!StringUtil.P(name, alias))
				{
					AddColumnMapping(columnsByPlainName, name, merged, false);
				}
			}
			foreach (string item in columnsByPlainName.U())
			{
				if (!columnsByName.ContainsKey(item))
				{
					columnsByName.A(item, columnsByPlainName.I(item));
				}
			}
		}

		/// <summary>
		/// With allowMultiple false, the first column stored under a key wins. With true, a column
		/// is appended unless one with the same name and alias is already listed.
		/// </summary>
		private void AddColumnMapping(KeyValueMap<string, ItemList<ColumnInfo>> map, string key, ColumnInfo column, bool allowMultiple)
		{
			ItemList<ColumnInfo> list;
			if (map.ContainsKey(key))
			{
				if (!allowMultiple)
				{
					return;
				}
				list = map.I(key);
				using (ItemEnumerator<ColumnInfo> enumerator = list.P())
				{
					while (enumerator.MoveNext())
					{
						ColumnInfo columnInfo = enumerator.Current;
						if (StringUtil.P(columnInfo.GetColumnName(), column.GetColumnName()) && StringUtil.P(columnInfo.GetColumnAlias(), column.GetColumnAlias()))
						{
							return;
						}
					}
				}
			}
			else
			{
				list = new ItemList<ColumnInfo>();
				map.A(key, list);
			}
			list.Add(column);
		}

		protected override void RegisterTable(SqlTable table, oZ context, ColumnInfo[] columns)
		{
			ItemList<SqlTable> tables = new ItemList<SqlTable>();
			tables.Add(table);
			context.c(false, false, tables, columnsByName, columns, 0);
		}

		/// <summary>
		/// Repositions the bottom result with Absolute(PL.adq) and marks it ready to read.
		/// </summary>
		private void RewindBottom()
		{
			bottomResults.Absolute(PL.adq);
			bottomPositioned = true;
		}

		/// <summary>
		/// A bottom that is not deferred is repositioned. Both duplicate stores are emptied, so the
		/// next pass starts with nothing seen.
		/// </summary>
		protected override void OnComplete(IResultSet results)
		{
			base.OnComplete(results);
			if (!bottomDeferred)
			{
				RewindBottom();
			}
			if (seenRowHashes != null)
			{
				seenRowHashes.Clear();
			}
			seenRows.Clear();
		}

		/// <summary>
		/// Fills row from the top half until it is exhausted, then from the bottom. Returns null
		/// when the bottom is neither positioned nor deferred, or when it runs out. A deferred
		/// bottom is executed here once, using the context's current mode and the limiter, and is
		/// labelled recursive while recursing.
		/// </summary>
		private IValueList ReadNextRow(IResultSet results, IValueList row)
		{
			if (!topDone)
			{
				IValueList topRow = base.FetchUnique(results, row);
				if (topRow != null)
				{
					return topRow;
				}
				if (IsRecursing())
				{
					topDone = true;
					// Marks the switch to the recursive part, so the limiter starts counting
					// levels from the rows queued so far.
					recursionLimiter.RequestIterationRestart();
				}
			}
			if (!bottomPositioned)
			{
				if (!bottomDeferred)
				{
					return null;
				}
				int mode = queryContext.tG().hf();
				bottomResults = ExecutePart(recursionLimiter, bottomQuery, queryContext, parameters, mode, (!IsRecursing()) ? "bottom" : "recursive");
				RewindBottom();
				bottomDeferred = false;
			}
			if (!bottomResults.Next())
			{
				bottomPositioned = false;
				return null;
			}
			int columnCount = bottomResults.GetColumnCount();
			// Bottom values take the top column's data type; ConvertValue reformats values whose
			// type differs between the halves.
			for (int i = 0; i < columnCount; i++)
			{
				row.Add(new ValueBase(ConvertValue(i, bottomResults.GetValue(i)), topColumns[i].GetDataType(), X()));
			}
			return row;
		}

		/// <summary>
		/// Reads repeatedly until a row not returned before appears or the stream ends. Only plain
		/// UNION deduplicates; otherwise the first row read is returned.
		/// </summary>
		protected override IValueList FetchUnique(IResultSet results, IValueList row)
		{
			IValueList next;
			while (true)
			{
				// Loops past rows already seen. Rows with equal hashes are also compared by their
				// values, so only rows with equal values count as duplicates.
				row.Clear();
				next = ReadNextRow(results, row);
				if (next == null || seenRowHashes == null)
				{
					break;
				}
				int hash = GetRowHash(next);
				if (!IsRowSeen(hash, GetRowValues(next)))
				{
					// Only records the hash; IsRowSeen has already stored the row's values.
					seenRowHashes.Add(hash);
					return next;
				}
			}
			return next;
		}

		private object ConvertValue(int index, object value)
		{
			if (topColumns[index].GetDataType() == bottomColumns[index].GetDataType())
			{
				return value;
			}
			// The value is converted to the top column's type and scale when the two halves'
			// types differ.
			return converter.q(converter.nX(value), topColumns[index].GetDataType(), topColumns[index].GetScale());
		}

		/// <summary>
		/// Starts at 17 and computes hash*31 plus each value's hash, with nulls counted as 0,
		/// wrapping on overflow. For value hashes 1 and 2: 17*31+1 = 528, then 528*31+2 = 16370.
		/// </summary>
		private int GetRowHash(IValueList row)
		{
			int hash = 17;
			for (int i = 0; i < topColumns.Length; i++)
			{
				object value = row.oJ(i).tc();
				hash = unchecked(hash * 31 + ((value == null) ? 0 : value.GetHashCode()));
			}
			return hash;
		}

		private object[] GetRowValues(IValueList row)
		{
			object[] values = new object[topColumns.Length];
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = row.oJ(i).tc();
			}
			return values;
		}

		/// <summary>
		/// Both checks and records. It returns true if a stored row in the same hash bucket matches
		/// column by column under object.Equals; otherwise it stores values and returns false. Two
		/// different rows that collide on hash are therefore both kept.
		/// </summary>
		private bool IsRowSeen(int hash, object[] values)
		{
			List<object[]> rows;
			if (!seenRows.TryGetValue(hash, out rows))
			{
				rows = new List<object[]>();
				seenRows[hash] = rows;
			}
			foreach (object[] seen in rows)
			{
				bool same = true;
				for (int i = 0; i < values.Length && same; i++)
				{
					same = object.Equals(seen[i], values[i]);
				}
				if (same)
				{
					return true;
				}
			}
			rows.Add(values);
			return false;
		}

		/// <summary>
		/// Installing a limiter switches the source into recursive mode, since IsRecursing only
		/// checks for it.
		/// </summary>
		public void SetRecursionLimiter(BZ limiter)
		{
			recursionLimiter = limiter;
		}

		/// <summary>
		/// Watchers are attached to both halves when the bottom is open.
		/// </summary>
		protected override void AddPageWatcher(IResultSet results, INextPageWatcher watcher)
		{
			results.AddNextPageWatcher(watcher);
			if (bottomResults != null)
			{
				bottomResults.AddNextPageWatcher(watcher);
			}
		}

		/// <summary>
		/// Outside recursion, or with no rows, returns true at once. Otherwise the batch joins the
		/// limiter's queue as input for the next level, and the result is true when the batch has
		/// rows, b() holds, or the queue is empty.
		/// </summary>
		protected override bool ProcessRecursiveBatch(ItemList<IValueList> rows)
		{
			if (!IsRecursing() || rows == null)
			{
				return true;
			}
			recursionLimiter.EnqueueRows(rows);
			return (rows.pE() > 0 || b()) || recursionLimiter.IsQueueEmpty();
		}

		protected override bool IsNonRecursive()
		{
			return !IsRecursing();
		}

		/// <summary>
		/// Acts as the bottom half's result set during recursion. Rows produced by one level are
		/// queued and returned by Next as the next level's input, while counters track level
		/// boundaries and enforce maxRecursion.
		/// </summary>
		private sealed class RecursiveUnionResultSet : IResultSet, BZ
		{
			private sealed class RowQueue
			{
				private Queue<IValueList> items = new Queue<IValueList>();

				public int GetCount()
				{
					return items.Count;
				}

				public void Enqueue(IValueList row)
				{
					items.Enqueue(row);
				}

				public IValueList Dequeue()
				{
					return items.Dequeue();
				}
			}

			private IValueList currentRow;

			private ColumnInfo[] columns;

			/// <summary>
			/// Count of completed levels; reaching maxRecursion throws.
			/// </summary>
			private int iteration;

			/// <summary>
			/// Rows queued since the current level began; they form the next level.
			/// </summary>
			private int nextLevelCount;

			/// <summary>
			/// Rows of the current level still to be read.
			/// </summary>
			private int remainingInLevel;

			private bool restartPending;

			private int maxRecursion;

			private RowQueue queue = new RowQueue();

			public RecursiveUnionResultSet(int maxRecursion)
			{
				this.maxRecursion = maxRecursion;
			}

			/// <summary>
			/// Called after each dequeue. Right after a restart request, the pending rows become
			/// the current level without counting an iteration. Otherwise one row is consumed, and
			/// when the level is used up the iteration count grows and the queued next level takes
			/// over. With maxRecursion 100, the level boundary that brings iteration to 100 throws.
			/// </summary>
			private void AdvanceLevel()
			{
				if (restartPending)
				{
					remainingInLevel = nextLevelCount;
					nextLevelCount = 0;
					restartPending = false;
					return;
				}
				remainingInLevel--;
				if (remainingInLevel <= 0)
				{
					iteration++;
					if (iteration >= maxRecursion)
					{
						throw new Exception("The maximum recursion " + maxRecursion + " has been exhausted before statement completion.");
					}
					remainingInLevel = nextLevelCount;
					nextLevelCount = 0;
				}
			}

			public void SetColumnMetadata(ColumnInfo[] metadata)
			{
				columns = metadata;
			}

			/// <summary>
			/// Appends rows in order and adds their count to the next level.
			/// </summary>
			public void EnqueueRows(ItemList<IValueList> rows)
			{
				using (ItemEnumerator<IValueList> enumerator = rows.P())
				{
					while (enumerator.MoveNext())
					{
						IValueList row = enumerator.Current;
						queue.Enqueue(row);
					}
				}
				nextLevelCount += rows.pE();
			}

			public void RequestIterationRestart()
			{
				restartPending = true;
			}

			public bool IsQueueEmpty()
			{
				return queue.GetCount() == 0;
			}

			public bool Previous()
			{
				return false;
			}

			/// <summary>
			/// Returns false once the queue is empty; new rows arrive only through EnqueueRows.
			/// </summary>
			public bool Next()
			{
				currentRow = null;
				if (queue.GetCount() > 0)
				{
					currentRow = queue.Dequeue();
					AdvanceLevel();
				}
				return currentRow != null;
			}

			/// <summary>
			/// Moves nothing: it clears the current row and reports whether rows are waiting, which
			/// is all RewindBottom needs from this set.
			/// </summary>
			public bool Absolute(int position)
			{
				currentRow = null;
				return queue.GetCount() > 0;
			}

			public void Close()
			{
			}

			public ColumnInfo[] GetMetadata()
			{
				return columns;
			}

			/// <summary>
			/// Reads from the last dequeued row, or returns null before Next succeeds.
			/// </summary>
			public object GetValue(int index)
			{
				if (currentRow != null)
				{
					return currentRow.oJ(index).tc();
				}
				return null;
			}

			public object GetValue(int index, int dataType)
			{
				return GetValue(index);
			}

			/// <summary>
			/// Needs columns to have been set through SetColumnMetadata.
			/// </summary>
			public int GetColumnCount()
			{
				return columns.Length;
			}

			/// <summary>
			/// Reports the queued rows not yet read.
			/// </summary>
			public int GetRowsAffected()
			{
				return queue.GetCount();
			}

			public void AddNextPageWatcher(INextPageWatcher watcher)
			{
			}
		}
	}

	/// <summary>
	/// Builds a union's column list as a single wildcard over its table. It takes ORDER BY, limit
	/// and offset from the union statement, and contributes no groupings and no join tables.
	/// </summary>
	internal class UnionSourceBuilder : Pi
	{
		private SqlColumn wildcardColumn;

		internal UnionSourceBuilder(IRowContext context, Bo builder, SqlStatement statement, PZ<IRowContext> parent) : base(context, builder, statement, parent)
		{
		}

		/// <summary>
		/// Throws when both halves have column lists of different sizes. The first table is
		/// expanded through a star column, each resulting item is passed to U, and the wildcard is
		/// kept for CreateColumns.
		/// </summary>
		protected override void BuildColumns(SqlCollection<SqlColumn> selectColumns, ItemList<SqlTable> tables)
		{
			SqlSelectUnionStatement sqlSelectUnionStatement = (SqlSelectUnionStatement)d();
			SqlCollection<SqlColumn> leftColumns = sqlSelectUnionStatement.GetLeft().GetColumns();
			SqlCollection<SqlColumn> rightColumns = sqlSelectUnionStatement.GetRight().GetColumns();
			if (leftColumns != null && rightColumns != null && leftColumns.Size() != rightColumns.Size())
			{
				throw new Exception("Queries combined using a UNION operator must have an equal number of expressions in their target lists");
			}
			SqlTable table = tables.oJ(0);
			SqlColumn sqlColumn = new SqlWildcardColumn(table);
			wildcardColumn = sqlColumn;
			IExpression starSource = new Pi.StarColumn(0, sqlColumn.GetColumnName(), table);
			using (ItemEnumerator<IStarExpression> enumerator = A((IColumn)starSource, (SqlCollection<SqlColumn>)null, (SqlJoin)null, false, tables).P())
			{
				while (enumerator.MoveNext())
				{
					IStarExpression star = enumerator.Current;
					U(star, tables);
				}
			}
		}

		/// <summary>
		/// When the base resolves no table, the right half's table is used.
		/// </summary>
		protected override SqlTable ResolveTable(SqlStatement statement)
		{
			SqlTable sqlTable = base.ResolveTable(statement);
			if (sqlTable == null)
			{
				sqlTable = ((SqlSelectUnionStatement)statement).GetRight().GetTable();
			}
			return sqlTable;
		}

		protected override SqlCollection<SqlExpression> GetGroupings(SqlStatement statement)
		{
			return null;
		}

		protected override SqlCollection<SqlOrderSpec> GetOrderSpecs(SqlStatement statement)
		{
			return ((SqlSelectUnionStatement)statement).GetOrderBy();
		}

		protected override void AddJoinTables(SqlStatement statement, ItemList<SqlTable> tables)
		{
		}

		/// <summary>
		/// Yields one wildcard column, reusing the one from BuildColumns or, if that has not run, a
		/// new one without a table.
		/// </summary>
		protected override SqlCollection<SqlColumn> CreateColumns(SqlStatement statement)
		{
			SqlCollection<SqlColumn> sqlCollection = new SqlCollection<SqlColumn>();
			if (wildcardColumn == null)
			{
				wildcardColumn = new SqlWildcardColumn();
			}
			sqlCollection.Add(wildcardColumn);
			return sqlCollection;
		}

		protected override SqlTable ResolveSourceTable(SqlStatement statement, SqlTable table)
		{
			return table;
		}

		protected override void ClearTables(ItemList<SqlTable> tables)
		{
		}

		/// <summary>
		/// Copies the union's limit and offset onto the query context.
		/// </summary>
		protected override void ApplyLimits(SqlStatement statement, oZ context)
		{
			SqlSelectUnionStatement sqlSelectUnionStatement = (SqlSelectUnionStatement)statement;
			context.cD(sqlSelectUnionStatement.GetLimit());
			context.cn(sqlSelectUnionStatement.GetOffset());
		}
	}

	/// <summary>
	/// Reads limit and offset from the parent statement, which must be a SqlSelectUnionStatement or
	/// the cast throws.
	/// </summary>
	internal class UnionLimitsBuilder : Uo
	{
		public UnionLimitsBuilder(IRowContext context, Bo builder, oZ queryContext) : base(context, builder, queryContext)
		{
		}

		protected override int ReadLimit(PZ<IRowContext> parent)
		{
			return ((SqlSelectUnionStatement)parent.d()).GetLimit();
		}

		protected override int ReadOffset(PZ<IRowContext> parent)
		{
			return ((SqlSelectUnionStatement)parent.d()).GetOffset();
		}
	}

	/// <summary>
	/// Row source for an unpivot formula. Its parameters name two output columns and the source
	/// columns, and its rows come from an UnpivotResultSet built over the fetched child row.
	/// </summary>
	internal sealed class UnpivotSource : ResultSetSourceBase
	{
		private ItemList<string> sourceColumnNames;

		private ItemList<string> outputColumnNames;

		/// <summary>
		/// Length of the longest source column name, used as the size of the second output column.
		/// </summary>
		private int maxNameLength;

		public UnpivotSource(SqlFormulaColumn formula, IColumn source, ItemList<SqlTable> tables) : base(formula.GetAlias(), source)
		{
			ParseParameters(formula);
		}

		/// <summary>
		/// The first two parameters name the output columns and the rest name source columns; each
		/// parameter must be a SqlColumn. For parameters (val, col, a, bbb), the outputs are val
		/// and col, the sources are a and bbb, and maxNameLength is 3.
		/// </summary>
		private void ParseParameters(SqlFormulaColumn formula)
		{
			sourceColumnNames = new ItemList<string>();
			outputColumnNames = new ItemList<string>();
			foreach (SqlExpression parameter in formula.GetParameters())
			{
				if (outputColumnNames.pE() < 2)
				{
					outputColumnNames.Add(((SqlColumn)parameter).GetColumnName());
					continue;
				}
				string columnName = ((SqlColumn)parameter).GetColumnName();
				if (columnName.Length > maxNameLength)
				{
					maxNameLength = columnName.Length;
				}
				sourceColumnNames.Add(columnName);
			}
		}

		/// <summary>
		/// A child named like either output column is ignored, so the outputs are not wired in as
		/// inputs.
		/// </summary>
		public override void SetInner(IExpression oldChild, IExpression newChild)
		{
			if (newChild != null && ((StringUtil.P(newChild.GetName(), outputColumnNames.oJ(0)) || StringUtil.P(newChild.GetName(), outputColumnNames.oJ(1)))))
			{
				return;
			}
			base.SetInner(oldChild, newChild);
		}

		protected override void BindContext(IRowContext context)
		{
		}

		/// <summary>
		/// Throws when there are no child columns. The first child fixes the data type and
		/// describes the first output column; the second output gets type 16 and size
		/// maxNameLength. Each later child must share the first child's type, or it throws.
		/// </summary>
		protected override ColumnInfo[] BuildColumnInfos()
		{
			IColumn[] array = GetBaseChildren();
			if (array == null || array.Length == 0)
			{
				throw new Exception("Unpivot columns should be specified.");
			}
			ColumnInfo[] array2 = null;
			// Placeholder until the first child sets the reference type.
			int num = 2147483647;
			IColumn[] array3 = array;
			foreach (IColumn column in array3)
			{
				// Restarts for each column, counting positions within that column's own array.
				int index = 0;
				IColumn[] array4 = column.GetSelfArray();
				foreach (IColumn child in array4)
				{
					int position = child.GetPosition();
					ColumnInfo columnInfo = child.GetColumnInfo(position, index);
					if (array2 == null)
					{
						num = columnInfo.GetDataType();
						array2 = new ColumnInfo[2];
						array2[0] = new MetaInfo(ch(), columnInfo.GetCatalogName(), columnInfo.GetSchemaName(), cr(), cr(), outputColumnNames.oJ(0), outputColumnNames.oJ(0), columnInfo.GetDataType(), columnInfo.GetBinaryDataType(), columnInfo.GetColumnSize(), columnInfo.GetPrecision(), columnInfo.GetScale(), columnInfo.GetIsDbGenerated(), columnInfo.GetIsOwnedByDB(), columnInfo.GetIsHidden(), columnInfo.GetIsNullable(), columnInfo.GetIsReadonly(), columnInfo.GetIsKey(), columnInfo.GetIsAutoIncrement(), null, null, null);
						array2[1] = new MetaInfo(ch(), "", "", cr(), cr(), outputColumnNames.oJ(1), outputColumnNames.oJ(1), 16, 0, maxNameLength, 0, 0, false, false, false, true, true, false, false, null, null, null);
					}
					else if (columnInfo.GetDataType() != num)
					{
						throw new Exception("Incomparable type of unpivot columns.");
					}
					index++;
				}
			}
			return array2;
		}

		/// <summary>
		/// Each open fetches the child row and unpivots it using the metadata built during Open.
		/// </summary>
		protected override IResultSet OpenResultSet(IValueList parameters)
		{
			return new UnpivotResultSet(sourceColumnNames, FetchChild(parameters), GetColumnInfos());
		}

		protected override IValue ReadColumnValue(IResultSet results, int index)
		{
			return (IValue)results.GetValue(index);
		}
	}
}
