using System;
using EvdeFen.Sql;

namespace ft220W
{
	internal class UpdateExecutor : TUC
	{
		private bool hasColumnReferences;

		protected internal override EvdeFen.Sql.IResultSet qq()
		{
			// dqt 0 runs the statement as is. Otherwise the key rows are selected first and the
			// cursor is always closed after use.
			if (dqt == 0)
			{
				return W();
			}
			EvdeFen.Sql.IResultSet iResultSet = null;
			try
			{
				if (hasColumnReferences)
				{
					iResultSet = SelectKeyRowsWithReferences();
					if (dqt == 1)
					{
						return UpdateThroughTempTableWithReferences(iResultSet);
					}
					return UpdateRowsByKeyWithReferences(iResultSet, null);
				}
				else
				{
					iResultSet = SelectKeyRows();
					if (dqt == 1)
					{
						return UpdateThroughTempTable(iResultSet);
					}
					return UpdateRowsByKey(iResultSet, null);
				}
			}
			finally
			{
				iResultSet?.Close();
			}
		}

		protected internal override void qM()
		{
			base.qM();
			if (dia && !d.pW(oNJ.U) && c.GetUpdate() != null)
			{
				throw oNz.C("UpdateStatement", "The provider does not allow the \"{0}\" operation.", "UPDATE");
			}
		}

		protected internal override void qS()
		{
			if (d.Va())
			{
				return;
			}
			Pv();
			if (qZ())
			{
				dhz = Pi();
			}
			CheckUpdateColumns(d, c.GetUpdate(), H);
			if (((StatementExecutor)this).M)
			{
				y();
			}
			// With AllowNonKeyColumnInWhereClause on (the default), the execution mode is chosen
			// from the key analysis. Otherwise the statement is rewritten in place and runs
			// directly.
			if (d.Nd("AllowNonKeyColumnInWhereClause", true))
			{
				dqt = XN(PB(), c.GetStatement());
				return;
			}
			if (H == null)
			{
				H = d.TY(c.GetStatement());
			}
			if (new old(H, Pi(), true).Modify(c))
			{
				((StatementExecutor)this).Q(c);
			}
		}

		public override bool qZ()
		{
			if (H == null)
			{
				H = d.TY(c.GetStatement());
			}
			Sw(c);
			return base.qZ();
		}

		public override void Sw(SqlParser A_0)
		{
			base.Sw(A_0);
		}

		protected internal override bool lT()
		{
			if (c == null || c.GetUpdate() == null)
			{
				return false;
			}
			return c.GetUpdate().GetSelect() != null;
		}

		protected internal override SqlTable RotateEvent()
		{
			if (c == null || c.GetUpdate() == null || c.GetUpdate().GetSelect() == null)
			{
				return null;
			}
			return c.GetUpdate().GetSelect().GetTable();
		}

		protected internal override bool lX()
		{
			return oCm.VU("General", d.pR(DbOptions.BatchOperationMode)) || oCm.Vd(d.pl(c.GetStatement()), "BULK_UPDATE");
		}

		protected internal override string XU(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> A_0, ColumnInfo[] A_1)
		{
			SqlBuilder sqlBuilder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
			string text = sqlBuilder.BuildColumns(A_0);
			dEB dEB = new dEB(text);
			for (int i = 0; i < A_1.Length; i++)
			{
				ColumnInfo ColumnInfo = A_1[i];
				dEB.lT(", [").lT(ColumnInfo.GetColumnName()).lT("]");
			}
			text = dEB.ToString();
			dEB.D(0);
			string text2 = sqlBuilder.BuildTable(dhz);
			// Builds UPDATE table (cols) (SELECT cols FROM temp), where the column list is the SET
			// columns followed by the bracketed key columns, in the same order as the temp table
			// rows.
			dEB.lT("UPDATE ").lT(text2).lT(" (").lT(text).lT(") (SELECT ").lT(text)
				.lT(" FROM ")
				.lT(sqlBuilder.BuildTable(SqlUtilities.BuildTempTable(dhz)))
				.lT(")");
			return dEB.ToString();
		}

		/// <summary>
		/// Returns 0 to execute directly, 1 for the bulk temp-table path, or 2 for per-row updates
		/// by key.
		/// </summary>
		protected internal override int XN(EvdeFen.Sql.IDataMetadata A_0, SqlStatement A_1)
		{
			if (dhz == null || oCm.Ah(dhz.GetName()))
			{
				return 0;
			}
			if (lT())
			{
				return 0;
			}
			// When updates without a key are allowed, the statement runs directly unless
			// subqueries are disallowed and the criteria contains an IN (SELECT ...).
			if (d.Np(DbOptions.AllowUpdatesWithoutKey, bParseAsBool: false))
			{
				if (d.Np(DbOptions.AllowUpdateWithSubQuery, bParseAsBool: true))
				{
					return 0;
				}
				if (c.GetStatement() == null || c.GetStatement().GetCriteria() == null)
				{
					return 0;
				}
				if (!ContainsSubQuery((SqlExpression)c.GetStatement().GetCriteria()))
				{
					return 0;
				}
			}
			IQueryEvaluationResult queryEvaluationResult = d.wq().CanExecuteCUD(new SQLQuery(c, ((StatementExecutor)this).A, null, null));
			// A zero evaluation result sends the statement straight through.
			if ((int)queryEvaluationResult.GetResultInfo() == 0)
			{
				return 0;
			}
			EvdeFen.Sql.SqlUpdateStatement update = c.GetUpdate();
			if (update != null)
			{
				EvdeFen.Sql.SqlCollection<SqlColumn> columns = update.GetColumns();
				if (columns != null)
				{
					for (int i = 0; i < columns.Size(); i++)
					{
						SqlExpression valueExpr = columns.Get(i).GetValueExpr();
						if (valueExpr is SqlGeneralColumn || valueExpr is SqlFormulaColumn)
						{
							hasColumnReferences = true;
							break;
						}
					}
				}
			}
			EvdeFen.Sql.SqlCollection<SqlColumn> sqlCollection = new EvdeFen.Sql.SqlCollection<SqlColumn>();
			EvdeFen.Sql.SqlCollection<SqlColumn> sqlCollection2 = new EvdeFen.Sql.SqlCollection<SqlColumn>();
			ColumnInfo[] array = P(A_0);
			for (int j = 0; j < array.Length; j++)
			{
				ColumnInfo ColumnInfo = array[j];
				string columnName = ColumnInfo.GetColumnName();
				bool bParseAsBool = oCm.bH(ColumnInfo.GetExtraInfo(l), bIgnoreCase: false);
				if (ColumnInfo.GetIsKey())
				{
					sqlCollection.Add(new SqlGeneralColumn(columnName, columnName));
				}
				else if (bParseAsBool)
				{
					sqlCollection2.Add(new SqlGeneralColumn(columnName, columnName));
				}
			}
			SqlConditionNode criteria = A_1.GetCriteria();
			// Column references in SET values force the select-then-update path even when the
			// WHERE clause matches the keys exactly.
			if (!hasColumnReferences && CriteriaMatchesKeys(criteria, sqlCollection, sqlCollection2))
			{
				if (H == null)
				{
					H = d.TY(c.GetStatement());
				}
				CheckKeyCriteria(c.GetUpdate(), H);
				return 0;
			}
			// The "General" batch mode always selects per-row updates, even when lX would also
			// report bulk.
			if (oCm.VU("General", d.pR(DbOptions.BatchOperationMode)))
			{
				return 2;
			}
			if (lX())
			{
				return 1;
			}
			return 2;
		}

		private bool ContainsSubQuery(SqlExpression A_0)
		{
			// Only IN (SELECT ...) counts as a subquery. Other leaf criteria stop the search.
			if (A_0 is SqlCriteria)
			{
				if (A_0 is SqlConditionInSelect)
				{
					return true;
				}
			}
			else if (A_0 is SqlCondition)
			{
				SqlCondition SqlCondition = (SqlCondition)A_0;
				if (ContainsSubQuery(SqlCondition.GetRight()))
				{
					return true;
				}
				if (ContainsSubQuery(SqlCondition.GetLeft()))
				{
					return true;
				}
			}
			return false;
		}

		protected internal override int lY()
		{
			if (x == 0)
			{
				// Computed once and cached. A zero value means it has not been computed yet.
				x = Tok.XU(d, 2);
			}
			return x;
		}

		protected internal virtual string qZ(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> A_0)
		{
			EvdeFen.Sql.SqlUpdateStatement update = P().GetUpdate();
			SqlBuilder sqlBuilder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
			sqlBuilder.SetUpdateStatement(update);
			sqlBuilder.SetUpdateColumns(A_0);
			sqlBuilder.SetCriteria(null);
			return sqlBuilder.Build();
		}

		protected internal virtual string pI(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> A_0)
		{
			// An empty key list cannot identify rows, so the operation fails before any SELECT is
			// built.
			if (A_0.Size() == 0)
			{
				throw new Exception("This update, delete or upsert operation requires a primary key.");
			}
			SqlConditionNode criteria = P().GetStatement().GetCriteria();
			SqlSelectStatement sqlSelectStatement = new SqlSelectStatement(null);
			sqlSelectStatement.SetColumns(A_0);
			EvdeFen.Sql.SqlUpdateStatement update = c.GetUpdate();
			// A FROM clause on the UPDATE replaces the target table, so keys can be selected
			// through the joins.
			if (update != null && update.GetFromClause() != null && update.GetFromClause().Size() > 0)
			{
				sqlSelectStatement.SetTables(update.GetFromClause());
			}
			else
			{
				sqlSelectStatement.SetTable(dhz);
			}
			if (criteria != null)
			{
				sqlSelectStatement.SetCriteria(criteria);
			}
			SqlBuilder sqlBuilder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
			sqlBuilder.SetStatement(sqlSelectStatement);
			return sqlBuilder.Build();
		}

		private EvdeFen.Sql.IResultSet SelectKeyRows()
		{
			EvdeFen.Sql.IResultSet iResultSet = BuildInListResult(c.GetStatement());
			if (iResultSet != null)
			{
				return iResultSet;
			}
			return i(BuildKeySelect(), Y);
		}

		private EvdeFen.Sql.IResultSet SelectKeyRowsWithReferences()
		{
			EvdeFen.Sql.SqlCollection<SqlColumn> sqlCollection = new EvdeFen.Sql.SqlCollection<SqlColumn>();
			EvdeFen.Sql.SqlCollection<SqlColumn> columns = c.GetStatement().GetColumns();
			for (int i = 0; i < columns.Size(); i++)
			{
				SqlExpression valueExpr = columns.Get(i).GetValueExpr();
				if (valueExpr is SqlGeneralColumn)
				{
					SqlGeneralColumn item = (SqlGeneralColumn)valueExpr;
					sqlCollection.Add(item);
				}
				else if (valueExpr is SqlFormulaColumn)
				{
					SqlFormulaColumn item2 = (SqlFormulaColumn)valueExpr;
					sqlCollection.Add(item2);
				}
			}
			ColumnInfo[] array = P(PB());
			for (int j = 0; j < array.Length; j++)
			{
				ColumnInfo ColumnInfo = array[j];
				string columnName = ColumnInfo.GetColumnName();
				if (ColumnInfo.GetIsKey())
				{
					SqlTable sqlTable = FindKeyTable(ColumnInfo);
					if (sqlTable == null)
					{
						throw oNz.C("Update", "The table [{0}] does not exist.", ColumnInfo.GetTableName());
					}
					sqlCollection.Add(new SqlGeneralColumn(sqlTable, columnName, columnName));
				}
			}
			string textString = pI(sqlCollection);
			return i(EvdeFen.Sql.SqlParser.Parse(textString), Y);
		}

		private SqlTable FindKeyTable(ColumnInfo A_0)
		{
			EvdeFen.Sql.SqlCollection<SqlTable> fromClause = c.GetUpdate().GetFromClause();
			if (fromClause != null && fromClause.Size() > 0)
			{
				for (int i = 0; i < fromClause.Size(); i++)
				{
					SqlTable sqlTable = FindTable(fromClause.Get(i), A_0);
					if (sqlTable != null)
					{
						return sqlTable;
					}
				}
			}
			else
			{
				return FindTable(dhz, A_0);
			}
			return null;
		}

		/// <summary>
		/// Searches the table, then its join chain, then its nested join, depth-first, and returns
		/// the first table whose name matches the column's table.
		/// </summary>
		private SqlTable FindTable(SqlTable A_0, ColumnInfo A_1)
		{
			if (A_0 == null)
			{
				return null;
			}
			if (oCm.VU(A_0.GetName(), A_1.GetTableName()))
			{
				return A_0;
			}
			SqlJoin @join = A_0.GetJoin();
			if (@join != null && @join.GetTable() != null)
			{
				SqlTable sqlTable = FindTable(@join.GetTable(), A_1);
				if (sqlTable != null)
				{
					return sqlTable;
				}
			}
			if (A_0.GetNestedJoin() != null)
			{
				SqlTable sqlTable = FindTable(A_0.GetNestedJoin(), A_1);
				if (sqlTable != null)
				{
					return sqlTable;
				}
			}
			return null;
		}

		private EvdeFen.Sql.IResultSet BuildInListResult(SqlStatement A_0)
		{
			osa osa = new osa();
			ColumnInfo[] array = P(PB());
			for (int i = 0; i < array.Length; i++)
			{
				ColumnInfo ColumnInfo = array[i];
				if (ColumnInfo.GetIsKey())
				{
					osa.E(ColumnInfo);
				}
			}
			TIk TIk = null;
			dQC<ENI> dQC = new dQC<ENI>();
			SqlConditionNode criteria = A_0.GetCriteria();
			if (criteria != null && criteria is SqlCriteria && ((SqlCriteria)criteria).GetLeft() is SqlGeneralColumn && ((SqlCriteria)criteria).GetOperator() == ComparisonType.IN)
			{
				SqlCriteria SqlCriteria = (SqlCriteria)criteria;
				SqlGeneralColumn SqlGeneralColumn = (SqlGeneralColumn)SqlCriteria.GetLeft();
				// The IN-list shortcut applies only to a single-key table when the IN column is
				// that key. Its literal values become the key rows without a server query.
				if (osa.v() == 1 && SqlGeneralColumn.GetColumnName().Equals(osa.x(0).GetColumnName()))
				{
					SqlExpression right = SqlCriteria.GetRight();
					if (right is SqlExpressionList)
					{
						SqlExpressionList SqlExpressionList = (SqlExpressionList)right;
						foreach (SqlValueExpression item in SqlExpressionList.GetExprList())
						{
							ENI eNI = TFk.A();
							eNI.Tf(SqlGeneralColumn.GetColumnName(), item.GetParameterValueAsString());
							dQC.Add(eNI);
						}
					}
				}
			}
			if (dQC.cw() > 0)
			{
				dQB<string, osa> dQB = new dQB<string, osa>();
				// The result is labeled "dummy" and exposes only the key column, matching the
				// key-only rows built above.
				dQB.R("dummy", new osa(array));
				ColumnInfo ColumnInfo2 = osa.R(0);
				EvdeFen.Sql.SqlStatement sqlStatement = new SqlSelectStatement(null);
				SqlTable sqlTable = new SqlTable("dummy");
				sqlStatement.SetTable(sqlTable);
				EvdeFen.Sql.SqlCollection<SqlColumn> sqlCollection = new EvdeFen.Sql.SqlCollection<SqlColumn>();
				SqlGeneralColumn SqlGeneralColumn2 = new SqlGeneralColumn(sqlTable, ColumnInfo2.GetColumnName());
				sqlCollection.Add(SqlGeneralColumn2);
				sqlStatement.SetColumns(sqlCollection);
				TIk = new TIk(d, sqlStatement, dQC);
				TIk.pb(dQB);
			}
			return TIk;
		}

		private SqlParser BuildKeySelect()
		{
			EvdeFen.Sql.SqlCollection<SqlColumn> sqlCollection = new EvdeFen.Sql.SqlCollection<SqlColumn>();
			ColumnInfo[] array = P(PB());
			for (int i = 0; i < array.Length; i++)
			{
				ColumnInfo ColumnInfo = array[i];
				string text = ColumnInfo.GetColumnName();
				if (ColumnInfo.GetIsKey())
				{
					sqlCollection.Add(new SqlGeneralColumn(text, text));
				}
			}
			string textString = pI(sqlCollection);
			return EvdeFen.Sql.SqlParser.Parse(textString);
		}

		private static void CheckKeyCriteria(EvdeFen.Sql.SqlStatement A_0, dQB<string, osa> A_1)
		{
			if (A_0 == null || A_1 == null)
			{
				return;
			}
			bool flag = A_0 is EvdeFen.Sql.SqlUpdateStatement && ((EvdeFen.Sql.SqlUpdateStatement)A_0).GetSelect() != null;
			bool flag2 = A_0 is EvdeFen.Sql.SqlDeleteStatement && ((EvdeFen.Sql.SqlDeleteStatement)A_0).GetSelect() != null;
			if (flag || flag2)
			{
				return;
			}
			if (A_0 is EvdeFen.Sql.SqlUpdateStatement || A_0 is EvdeFen.Sql.SqlDeleteStatement)
			{
				// The lookup uses a lowercased table name, so the map keys are expected to be
				// lowercase.
				osa osa = A_1.A(A_0.GetTableName().ToLower());
				if (A_0.GetCriteria() == null)
				{
					throw olF.v(405);
				}
				int num = 0;
				bool flag3 = true;
				for (int i = 0; i < osa.v(); i++)
				{
					if (osa.G(i))
					{
						num++;
						string bstrColumnName = osa.H(i);
						if (!osa.W(bstrColumnName))
						{
							flag3 = false;
							break;
						}
					}
				}
				// The WHERE clause must name at least one key column, and every key column counted
				// must be present.
				if (num == 0 || !flag3)
				{
					throw olF.v(405);
				}
			}
		}

		private static void CheckUpdateColumns(oXN A_0, EvdeFen.Sql.SqlUpdateStatement A_1, dQB<string, osa> A_2)
		{
			if (A_1 == null || A_2 == null || A_1.GetSelect() != null)
			{
				return;
			}
			osa osa = A_2.A(A_1.GetTableName().ToLower());
			if (osa == null)
			{
				return;
			}
			foreach (SqlColumn item in A_1.GetColumns())
			{
				StatementExecutor.i(A_0, item, osa);
			}
		}

		private static bool UsesOnlyOperator(SqlExpression A_0, SqlLogicalOperator A_1)
		{
			if (A_0 is SqlCondition)
			{
				SqlCondition SqlCondition = (SqlCondition)A_0;
				if (SqlCondition.GetLogicOp() != A_1)
				{
					return false;
				}
				if (!UsesOnlyOperator(SqlCondition.GetLeft(), A_1) || !UsesOnlyOperator(SqlCondition.GetRight(), A_1))
				{
					return false;
				}
				return true;
			}
			return true;
		}

		private static bool UsesOnlyComparison(SqlExpression A_0, ComparisonType A_1)
		{
			if (A_0 is SqlCondition)
			{
				SqlCondition SqlCondition = (SqlCondition)A_0;
				if (!UsesOnlyComparison(SqlCondition.GetLeft(), A_1) || !UsesOnlyComparison(SqlCondition.GetRight(), A_1))
				{
					return false;
				}
			}
			else if (A_0 is SqlCriteria && ((SqlCriteria)A_0).GetOperator() != A_1)
			{
				return false;
			}
			return true;
		}

		private bool CriteriaMatchesKeys(SqlConditionNode A_0, EvdeFen.Sql.SqlCollection<SqlColumn> A_1, EvdeFen.Sql.SqlCollection<SqlColumn> A_2)
		{
			if (!UsesOnlyOperator((SqlExpression)A_0, SqlLogicalOperator.And))
			{
				return false;
			}
			if (!UsesOnlyComparison((SqlExpression)A_0, ComparisonType.EQUAL))
			{
				return false;
			}
			// With no key columns, any all-AND, all-equals criteria is accepted.
			if (A_1.Size() == 0)
			{
				return true;
			}
			dQC<SqlColumn> dQC = TId.E(A_0);
			if (dQC == null || dQC.cw() == 0)
			{
				return false;
			}
			dQB<string, SqlColumn> dQB = new dQB<string, SqlColumn>();
			using (dQl<SqlColumn> dQl = dQC.t())
			{
				while (dQl.MoveNext())
				{
					SqlColumn current = dQl.Current;
					string columnName = current.GetColumnName();
					dQB.R(columnName.ToLower(), current);
				}
			}
			foreach (SqlColumn item in A_1)
			{
				if (!dQB.ContainsKey(item.GetColumnName().ToLower()))
				{
					return false;
				}
			}
			int num = 0;
			foreach (SqlColumn item2 in A_2)
			{
				if (dQB.ContainsKey(item2.GetColumnName().ToLower()))
				{
					num++;
				}
			}
			// The WHERE clause qualifies only if it uses every key column plus optional
			// IsValidInWhere columns and nothing else. For example, 1 key and 1 valid extra need
			// exactly 2 distinct columns in the criteria.
			if (A_1.Size() + num != dQB.y())
			{
				return false;
			}
			return true;
		}

		private ColumnInfo[] GetTempTableColumns(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> A_0, ColumnInfo[] A_1)
		{
			dQC<ColumnInfo> dQC = new dQC<ColumnInfo>();
			dQC<ColumnInfo> dQC2 = new dQC<ColumnInfo>();
			ColumnInfo[] array = A_1;
			foreach (ColumnInfo ColumnInfo in array)
			{
				if (ColumnInfo.GetIsKey())
				{
					dQC2.Add(ColumnInfo);
					continue;
				}
				if (A_0 == null)
				{
					continue;
				}
				foreach (SqlColumn item in A_0)
				{
					if (dEU.R(item.GetColumnName(), ColumnInfo.GetColumnName()))
					{
						dQC.Add(ColumnInfo);
						break;
					}
				}
			}
			// Non-key SET columns come first and key columns last, the same order used for the row
			// values and the UPDATE column list.
			dQC.R(dQC2);
			return dQC.Q(typeof(ColumnInfo));
		}

		private void FillRowTemplate(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> A_0, ColumnInfo[] A_1, dQh A_2, dQo A_3)
		{
			int num = 0;
			if (A_0 != null)
			{
				ogQ ogQ = d.Xc();
				foreach (SqlColumn item in A_0)
				{
					SqlValue sqlValue = item.EvaluateValue();
					if (sqlValue != null)
					{
						if (SqlValueType.NULL == sqlValue.GetValueType())
						{
							A_3.Add(Tok.XN(null, lY()));
						}
						else
						{
							A_3.Add(ogQ.Dy(sqlValue.GetOriginalValue()));
						}
					}
					else
					{
						A_3.Add("NULL");
					}
					A_2.i(item.GetColumnName().ToLower(), num++);
				}
			}
			if (A_1 == null)
			{
				return;
			}
			foreach (ColumnInfo ColumnInfo in A_1)
			{
				A_2.i(ColumnInfo.GetColumnName(), num++);
			}
		}

		private void FillRowTemplateWithReferences(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> A_0, ColumnInfo[] A_1, dQh A_2, dQo A_3)
		{
			int num = 0;
			if (A_0 != null)
			{
				ogQ ogQ = d.Xc();
				for (int i = 0; i < A_0.Size(); i++)
				{
					SqlColumn SqlColumn = A_0.Get(i);
					// The column is mapped to its slot before the reference check, so referenced
					// columns keep their position while their value slot stays empty for the
					// per-row fill.
					A_2.i(SqlColumn.GetColumnName().ToLower(), num++);
					if (SqlColumn.GetValueExpr() is SqlGeneralColumn || SqlColumn.GetValueExpr() is SqlFormulaColumn)
					{
						continue;
					}
					SqlValue sqlValue = SqlColumn.EvaluateValue();
					if (sqlValue != null)
					{
						if (SqlValueType.NULL == sqlValue.GetValueType())
						{
							A_3.C(i, Tok.XN(null, lY()));
						}
						else
						{
							A_3.C(i, ogQ.Dy(sqlValue.GetOriginalValue()));
						}
					}
					else
					{
						A_3.C(i, "NULL");
					}
				}
			}
			if (A_1 == null)
			{
				return;
			}
			foreach (ColumnInfo ColumnInfo in A_1)
			{
				A_2.i(ColumnInfo.GetColumnName(), num++);
			}
		}

		private EvdeFen.Sql.SqlCollection<SqlColumn> RemoveKeyColumns(EvdeFen.Sql.SqlCollection<SqlColumn> A_0, ColumnInfo[] A_1)
		{
			if (A_0 == null)
			{
				return null;
			}
			EvdeFen.Sql.SqlCollection<SqlColumn> sqlCollection = new EvdeFen.Sql.SqlCollection<SqlColumn>();
			for (int i = 0; i < A_0.Size(); i++)
			{
				SqlColumn SqlColumn = A_0.Get(i);
				string columnName = SqlColumn.GetColumnName();
				bool flag = false;
				int num = A_1.Length;
				ColumnInfo ColumnInfo;
				while (num-- > 0)
				{
					ColumnInfo = A_1[num];
					if (ColumnInfo.GetIsKey() && dEU.R(columnName, ColumnInfo.GetColumnName()))
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					sqlCollection.Add(SqlColumn);
				}
			}
			// Returns null, not an empty list, when every SET column is a key.
			if (sqlCollection.Size() == 0)
			{
				return null;
			}
			return sqlCollection;
		}

		private EvdeFen.Sql.IResultSet UpdateThroughTempTable(EvdeFen.Sql.IResultSet A_0)
		{
			oYk oYk = d.XN();
			try
			{
				ColumnInfo[] array = A_0.GetMetadata();
				EvdeFen.Sql.SqlCollection<SqlColumn> A_;
				if (!d.Np(DbOptions.AllowUpdateKeys, bParseAsBool: false))
				{
					A_ = RemoveKeyColumns(P().GetStatement().GetColumns(), array);
				}
				else
				{
					A_ = P().GetStatement().GetColumns();
				}
				ColumnInfo[] columns = d.GetColumns(dhz.GetCatalog(), dhz.GetSchema(), dhz.GetName());
				ColumnInfo[] array2 = GetTempTableColumns(A_, columns);
				SqlBuilder.CreateBuilder();
				oYk.A(dhz, array2);
				ogQ ogQ = d.Xc();
				dQh dQh = new dQh();
				dQo dQo = new dQo();
				FillRowTemplate(A_, array, dQh, dQo);
				dQC<object> dQC = new dQC<object>();
				int num = 0;
				while (A_0.Next())
				{
					dQC.Clear();
					ENI eNI = TFk.A();
					eNI.hg(bGetAutoUpdate: true);
					// Each row starts from a clone of the template that holds the constant SET
					// values, and the key values for that row are appended after them.
					dQo dQo2 = (dQo)dQo.Clone();
					for (int i = 0; i < A_0.GetColumnCount(); i++)
					{
						object value = A_0.GetValue(i);
						dQC.Add(value);
						string item = ogQ.Dy(value);
						dQo2.Add(item);
					}
					eNI.hJ(dQh);
					eNI.hf(dQo2);
					oYk.Q(dhz, eNI);
					num++;
				}
				// When no row matches, an update count of zero is returned without running the
				// bulk statement.
				if (num == 0)
				{
					return new TIB(d, null).j(0).j();
				}
				// When exactly one row was selected, the temp table is dropped and that row is
				// replayed through a single key update. The cursor is already exhausted, so the
				// buffered values in dQC are passed in.
				if (num == 1)
				{
					oYk.W(dhz);
					return UpdateRowsByKey(A_0, dQC);
				}
				return m(EvdeFen.Sql.SqlParser.Parse(XU(A_, array)), null);
			}
			finally
			{
				oYk.W(dhz);
				oYk.y();
			}
		}

		private EvdeFen.Sql.IResultSet UpdateThroughTempTableWithReferences(EvdeFen.Sql.IResultSet A_0)
		{
			oYk oYk = d.XN();
			try
			{
				ColumnInfo[] columns = d.GetColumns(dhz.GetCatalog(), dhz.GetSchema(), dhz.GetName());
				ColumnInfo[] array = GetKeyColumns(columns);
				EvdeFen.Sql.SqlCollection<SqlColumn> A_;
				if (!d.Np(DbOptions.AllowUpdateKeys, bParseAsBool: false))
				{
					A_ = RemoveKeyColumns(P().GetStatement().GetColumns(), array);
				}
				else
				{
					A_ = P().GetStatement().GetColumns();
				}
				ColumnInfo[] columns2 = GetTempTableColumns(A_, columns);
				oYk.A(dhz, columns2);
				ogQ ogQ = d.Xc();
				dQh dQh = new dQh();
				dQo dQo = new dQo();
				// The row template is pre-sized to the SET columns plus the key columns so that
				// slots can be set by index and left null for column references.
				dQo.P(A_.Size() + array.Length);
				FillRowTemplateWithReferences(A_, array, dQh, dQo);
				dQC<object> dQC = new dQC<object>();
				int num = 0;
				while (A_0.Next())
				{
					dQC.Clear();
					ENI eNI = TFk.A();
					eNI.hg(bGetAutoUpdate: true);
					dQo dQo2 = (dQo)dQo.Clone();
					int num2 = 0;
					int i = 0;
					while (i < A_0.GetColumnCount())
					{
						object value = A_0.GetValue(i);
						dQC.Add(value);
						string editValue = ogQ.Dy(value);
						// Slots already filled by the template with literal SET values are
						// skipped, so each selected value lands in the next free slot, in column
						// order.
						while (dQo2.v(num2) != null)
						{
							num2++;
						}
						dQo2.C(num2, Tok.XN(editValue, lY()));
						i++;
						num2++;
					}
					eNI.hJ(dQh);
					eNI.hf(dQo2);
					oYk.Q(dhz, eNI);
					num++;
				}
				if (num == 0)
				{
					return new TIB(d, null).j(0).j();
				}
				if (num == 1)
				{
					oYk.W(dhz);
					return UpdateRowsByKeyWithReferences(A_0, dQC);
				}
				return m(EvdeFen.Sql.SqlParser.Parse(XU(A_, array)), null);
			}
			finally
			{
				oYk.W(dhz);
				oYk.y();
			}
		}

		private ColumnInfo[] GetKeyColumns(ColumnInfo[] A_0)
		{
			osa osa = new osa();
			for (int i = 0; i < A_0.Length; i++)
			{
				ColumnInfo ColumnInfo = A_0[i];
				if (ColumnInfo.GetIsKey())
				{
					osa.E(ColumnInfo);
				}
			}
			return osa.i();
		}

		private EvdeFen.Sql.IResultSet UpdateRowsByKey(EvdeFen.Sql.IResultSet A_0, dQC<object> A_1)
		{
			ColumnInfo[] array = A_0.GetMetadata();
			EvdeFen.Sql.SqlCollection<SqlColumn> A_2;
			if (!d.Np(DbOptions.AllowUpdateKeys, bParseAsBool: false))
			{
				A_2 = RemoveKeyColumns(P().GetStatement().GetColumns(), array);
			}
			else
			{
				A_2 = c.GetStatement().GetColumns();
			}
			string text = qZ(A_2);
			int num = 0;
			QueryParameterCollection queryParameterCollection = Y;
			dQC<object[]> dQC = new dQC<object[]>();
			// A row buffered by the temp-table path is updated first, ahead of any rows still left
			// on the cursor.
			if (A_1 != null && A_1.cw() > 0)
			{
				dQC.Add(A_1.x());
			}
			while (A_0.Next())
			{
				object[] array2 = new object[array.Length];
				for (int i = 0; i < array.Length; i++)
				{
					array2[i] = A_0.GetValue(i);
				}
				dQC.Add(array2);
			}
			int j = 0;
			while (j < dQC.cw())
			{
				dEB dEB = new dEB(text).lT(" WHERE ");
				QueryParameterCollection queryParameterCollection2 = new QueryParameterCollection();
				// New parameter names start after the caller's existing parameters, which are
				// copied first so earlier placeholders in the SET text still bind.
				int num2 = queryParameterCollection.Size() + 1;
				for (int k = 0; k < queryParameterCollection.Size(); k++)
				{
					queryParameterCollection2.Add(queryParameterCollection.Get(k));
				}
				object[] array3 = dQC.bw(j);
				for (int l = 0; l < A_0.GetColumnCount(); l++)
				{
					object obj = array3[l];
					if (l > 0)
					{
						dEB.lT(" AND ");
					}
					// Column names are bracket-quoted, with embedded brackets escaped, so keys
					// containing spaces or brackets still form a valid predicate.
					if (!oCm.Ah(array[l].GetTableName()))
					{
						dEB.lT("[").lT(TBU.Q(array[l].GetTableName(), "[", "]")).lT("].");
					}
					dEB.lT("[").lT(TBU.Q(array[l].GetColumnName(), "[", "]")).lT("]");
					// A null key value is written as IS NULL, because an equality against a NULL
					// parameter would match nothing. No parameter number is used in that case.
					if (obj == null)
					{
						dEB.lT(" IS NULL");
						continue;
					}
					string text2 = num2++.ToString();
					QueryParameter QueryParameter = new QueryParameter(text2, array[l].GetDataType(), obj);
					queryParameterCollection2.Add(QueryParameter);
					dEB.lT("=").lT("@" + text2);
				}
				string textString = dEB.ToString();
				EvdeFen.Sql.IResultSet iResultSet = null;
				try
				{
					iResultSet = i(EvdeFen.Sql.SqlParser.Parse(textString), queryParameterCollection2);
					num += iResultSet.GetRowsAffected();
				}
				finally
				{
					iResultSet?.Close();
				}
				j++;
			}
			return new TIB(d, null).j(num).j();
		}

		private EvdeFen.Sql.IResultSet UpdateRowsByKeyWithReferences(EvdeFen.Sql.IResultSet A_0, dQC<object> A_1)
		{
			ColumnInfo[] columns = d.GetColumns(dhz.GetCatalog(), dhz.GetSchema(), dhz.GetName());
			ColumnInfo[] array = GetKeyColumns(columns);
			EvdeFen.Sql.SqlCollection<SqlColumn> A_2;
			if (!d.Np(DbOptions.AllowUpdateKeys, bParseAsBool: false))
			{
				A_2 = RemoveKeyColumns(P().GetStatement().GetColumns(), array);
			}
			else
			{
				A_2 = c.GetStatement().GetColumns();
			}
			osa osa = new osa(columns);
			osa osa2 = new osa();
			QueryParameterCollection queryParameterCollection = Y;
			int num = queryParameterCollection.Size() + 1;
			EvdeFen.Sql.SqlCollection<SqlColumn> sqlCollection = new EvdeFen.Sql.SqlCollection<SqlColumn>();
			for (int i = 0; i < A_2.Size(); i++)
			{
				SqlColumn SqlColumn = A_2.Get(i);
				if (SqlColumn.GetValueExpr() is SqlGeneralColumn || SqlColumn.GetValueExpr() is SqlFormulaColumn)
				{
					// Each SET that refers to another column becomes a numbered parameter, and its
					// value is later read from the selected key row instead of being evaluated
					// locally.
					SqlValueExpression sqlValueExpression = new SqlValueExpression("@" + num, null);
					num++;
					SqlGeneralColumn SqlGeneralColumn = new SqlGeneralColumn(SqlColumn.GetTable(), SqlColumn.GetColumnName(), SqlColumn.GetAlias(), sqlValueExpression, SqlColumn.HasAlias());
					sqlCollection.Add(SqlGeneralColumn);
					int num2 = osa.y(SqlColumn.GetColumnName(), SqlColumn.GetColumnName());
					// A referenced column that is not among the table columns cannot be bound to a
					// value, so the statement is rejected here.
					if (num2 == -1)
					{
						throw oNz.C("The column [{0}] does not exist.", SqlColumn.GetColumnName());
					}
					osa2.E(osa.x(num2));
				}
				else
				{
					sqlCollection.Add(SqlColumn);
				}
			}
			SqlBuilder sqlBuilder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
			EvdeFen.Sql.SqlUpdateStatement sqlUpdateStatement = new EvdeFen.Sql.SqlUpdateStatement(null);
			sqlUpdateStatement.SetTable(dhz);
			sqlUpdateStatement.SetColumns(sqlCollection);
			string text = sqlBuilder.Build(sqlUpdateStatement);
			// Key columns are appended after the referenced columns so that osa2 matches the row
			// layout: SET values first, key values last.
			for (int j = 0; j < array.Length; j++)
			{
				osa2.E(array[j]);
			}
			int num3 = 0;
			dQC<object[]> dQC = new dQC<object[]>();
			if (A_1 != null && A_1.cw() > 0)
			{
				dQC.Add(A_1.x());
			}
			while (A_0.Next())
			{
				object[] array2 = new object[A_0.GetMetadata().Length];
				for (int k = 0; k < A_0.GetMetadata().Length; k++)
				{
					array2[k] = A_0.GetValue(k);
				}
				dQC.Add(array2);
			}
			int num4 = 0;
			while (num4 < dQC.cw())
			{
				dEB dEB = new dEB(text).lT(" WHERE ");
				QueryParameterCollection queryParameterCollection2 = new QueryParameterCollection();
				int num5 = queryParameterCollection.Size() + 1;
				// num minus the base parameter count minus one equals the number of SET
				// placeholders added above, so the first num6 values of each row bind those
				// placeholders and the remaining values become WHERE key terms. Example: 2 caller
				// parameters and 3 column-reference SETs leave num at 6, so num6 is 3.
				int num6 = num - queryParameterCollection.Size() - 1;
				for (int l = 0; l < queryParameterCollection.Size(); l++)
				{
					queryParameterCollection2.Add(queryParameterCollection.Get(l));
				}
				object[] array3 = dQC.bw(num4);
				int m;
				for (m = 0; m < num6; m++)
				{
					object obj = array3[m];
					// Parameter names continue from the caller's count plus one, so they line up
					// with the "@n" placeholders numbered the same way when the SET list was
					// built.
					QueryParameter QueryParameter = new QueryParameter((num5++).ToString(), osa2.x(m).GetDataType(), obj);
					queryParameterCollection2.Add(QueryParameter);
				}
				for (; m < A_0.GetColumnCount(); m++)
				{
					object obj = array3[m];
					// The AND separator is skipped for the first key term, which sits at index
					// num6 rather than 0 because the leading values were consumed as SET
					// parameters.
					if (m > num6)
					{
						dEB.lT(" AND ");
					}
					if (!oCm.Ah(osa2.x(m).GetTableName()))
					{
						dEB.lT("[").lT(TBU.Q(osa2.x(m).GetTableName(), "[", "]")).lT("].");
					}
					dEB.lT("[").lT(TBU.Q(osa2.x(m).GetColumnName(), "[", "]")).lT("]");
					if (obj == null)
					{
						dEB.lT(" IS NULL");
						continue;
					}
					string text2 = (num5++).ToString();
					QueryParameter QueryParameter = new QueryParameter(text2, osa2.x(m).GetDataType(), obj);
					queryParameterCollection2.Add(QueryParameter);
					dEB.lT("=").lT("@" + text2);
				}
				string textString = dEB.ToString();
				EvdeFen.Sql.IResultSet iResultSet = null;
				try
				{
					iResultSet = i(EvdeFen.Sql.SqlParser.Parse(textString), queryParameterCollection2);
					num3 += iResultSet.GetRowsAffected();
				}
				finally
				{
					iResultSet?.Close();
				}
				num4++;
			}
			return new TIB(d, null).j(num3).j();
		}

		public static string l = "IsValidInWhere";
	}
}
