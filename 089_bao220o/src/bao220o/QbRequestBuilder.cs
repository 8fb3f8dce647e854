using System;
using System.Globalization;
using EvdeFen.Sql;

namespace bao220o
{
	internal partial class QbRequestBuilder : QbRequestBuilderBase
	{
		protected internal QbConnection cpa;

		private TableColumns tableSchema = null;

		private string selectColumns = "";

		private string columnSelectionMode = "";

		private string objectName = "";

		private double qbxmlVersion = 8.0;

		private QbRequestBuilder.Xr countMode = QbRequestBuilder.Xr.F;

		private bool useGenericProperties = false;

		private string customFieldFormat = "";

		private string aggregateColumns = "";

		private string aggregateElementNames = "";

		private string aggregateKeyColumns = "";

		private bool preserveWhitespace = false;

		private ObjectList aggregates = new ObjectList();

		private string indexedColumnPrefixes = "";

		private string recordId = "";

		private bool isPrefixedId = false;

		private string modifiedFrom = "";

		private string modifiedTo = "";

		private string dateFrom = "";

		private string dateTo = "";

		private string nameMatchCriterion = "";

		private string refNumberMatchCriterion = "";

		private string balanceEquals = "";

		private string minBalance = "";

		private string maxBalance = "";

		private string nameFilter;

		private string refNumberFilter;

		private string entityFilter;

		private string itemFilter;

		private string accountFilter;

		private string classFilter;

		private string entityFilterType;

		private string accountFilterType;

		private string itemFilterType;

		private string classFilterType;

		private string paidStatus = "ALL";

		private string activeStatus = "ALL";

		private string detailLevel = "";

		private TextBuilder deletedTypes = new TextBuilder();

		private TextBuilder typeFilter = new TextBuilder();

		private string postingStatus = "Either";

		public void G(SqlStatement statement, NamedValues request)
		{
			this.selectColumns = this.BuildSelectColumns(statement);
			this.ProcessCriteria(statement, false, request);
			// Where rows are filtered or sorted after they come back (DesktopOperationAccess), all their columns are asked for and counted there
			// (one record asked for by its Id, and the lines of a line-item table, which the service counts by their records, are counted there too).
			if (this.CriteriaNotTaken != null || ((SqlQueryStatement)statement).GetOrderBy().Count > 0)
			{
				this.selectColumns = this.ResolveSelectColumns(statement, new WalkableList<string>(), true);
			}
			else if (TextHelpers.oG(this.recordId) && !TextHelpers.dV(request.dd("objecttype"), "LineItem"))
			{
				this.DetectCountMode(statement);
			}
			this.AddAggregates(statement, request);
		}

		public void Q(SqlInsertStatement statement, NamedValues request)
		{
			this.selectColumns = this.BuildSelectColumns(statement);
			this.AppendAggregateSelectColumns(this.aggregateColumns);
			this.AddColumnValues(statement, request);
			this.AddCustomFields(request, statement, "customfields", "CustomField", "customfield_name", "customfield_value", this.customFieldFormat);
			this.AddCustomFields(request, statement, "additionalcontactinfo", "ContactInfo", "contactinfo_name", "contactinfo_value", "XML");
			this.AddAggregates(statement, request);
		}

		public void Y(SqlUpdateStatement statement, NamedValues request)
		{
			this.selectColumns = this.BuildSelectColumns(statement);
			this.AppendAggregateSelectColumns(this.aggregateColumns);
			this.AddColumnValues(statement, request);
			this.AddCustomFields(request, statement, "customfields", "CustomField", "customfield_name", "customfield_value", this.customFieldFormat);
			this.AddCustomFields(request, statement, "additionalcontactinfo", "ContactInfo", "contactinfo_name", "contactinfo_value", "XML");
			this.AddAggregates(statement, request);
			this.ProcessCriteria(statement, false, request);
		}

		public void Y(SqlGetDeletedStatement statement)
		{
			this.ProcessCriteria(statement, false, null);
		}

		public void v(SqlDeleteStatement statement)
		{
			this.ProcessCriteria(statement, false, null);
		}

		public void E(SqlStatement statement, NamedValues request)
		{
			this.ProcessCriteria(statement, true, request);
		}

		public string Y()
		{
			return this.selectColumns;
		}

		public string b()
		{
			return this.recordId;
		}

		public string G()
		{
			return this.modifiedFrom;
		}

		public string W()
		{
			return this.modifiedTo;
		}

		public string t()
		{
			return this.dateFrom;
		}

		public string X()
		{
			return this.dateTo;
		}

		public string l()
		{
			return this.nameMatchCriterion;
		}

		public string P()
		{
			return this.refNumberMatchCriterion;
		}

		public string j()
		{
			return this.balanceEquals;
		}

		public string v()
		{
			return this.minBalance;
		}

		public string i()
		{
			return this.maxBalance;
		}

		public string n()
		{
			return this.nameFilter;
		}

		public string K()
		{
			return this.refNumberFilter;
		}

		public string Fe()
		{
			return this.entityFilter;
		}

		public string FF()
		{
			return this.itemFilter;
		}

		public string FH()
		{
			return this.accountFilter;
		}

		public string Fm()
		{
			return this.classFilter;
		}

		public string FY()
		{
			return this.entityFilterType;
		}

		public string Fb()
		{
			return this.accountFilterType;
		}

		public string FG()
		{
			return this.itemFilterType;
		}

		public string FW()
		{
			return this.classFilterType;
		}

		public string Fs()
		{
			return this.deletedTypes.ToString();
		}

		public string Fq()
		{
			return this.typeFilter.ToString();
		}

		public string FC()
		{
			return this.paidStatus;
		}

		public string Ft()
		{
			return this.activeStatus;
		}

		public string FX()
		{
			return this.detailLevel;
		}

		public string Fl()
		{
			return this.postingStatus;
		}

		public bool FP()
		{
			return this.isPrefixedId;
		}

		public string Fr()
		{
			if (this.countMode == QbRequestBuilder.Xr.J)
			{
				return "InlineCount";
			}
			return (this.countMode == QbRequestBuilder.Xr.JB) ? "CountOnly" : "None";
		}

		public ObjectList Fj()
		{
			return this.aggregates;
		}

		public void t(string name)
		{
			this.objectName = name;
		}

		public void R(TableColumns schema)
		{
			this.tableSchema = schema;
		}

		public void U(string mode)
		{
			if (mode == null)
			{
				return;
			}
			this.columnSelectionMode = mode;
		}

		public void E(double version)
		{
			this.qbxmlVersion = version;
		}

		public void c(bool enabled)
		{
			this.useGenericProperties = enabled;
		}

		public void Q(string format)
		{
			this.customFieldFormat = TextHelpers.oG(format) ? "XML" : format;
		}

		public void K(string columns)
		{
			this.aggregateColumns = columns;
		}

		public void o(string elementNames)
		{
			this.aggregateElementNames = elementNames;
		}

		public void Z(string keyColumns)
		{
			this.aggregateKeyColumns = keyColumns;
		}

		public void YI(bool enabled)
		{
			this.preserveWhitespace = enabled;
		}

		public void YY(string prefixes)
		{
			this.indexedColumnPrefixes = prefixes;
		}

		private void AppendAggregateSelectColumns(string columns)
		{
			this.selectColumns += ",ListID,TxnID,EditSequence,";
			if (!TextHelpers.oG(columns))
			{
				string[] names = TextHelpers.NH(columns, true);
				for (int i = 0; i < names.Length; i++)
				{
					string name = names[i];
					this.selectColumns = this.selectColumns + "," + this.tableSchema.n(name).GetExtraInfo("other:selectcolumnname");
				}
			}
		}

		private void DetectCountMode(SqlStatement statement)
		{
			bool hasCount = false;
			bool hasOther = false;
			SqlCollectionEnum<SqlColumn> enumerator = statement.GetColumns().GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					SqlColumn column = enumerator.Current;
					// Only a COUNT(*) is the service's count of records; COUNT of a column or DISTINCT is counted on the rows.
					if (column is SqlFormulaColumn && TextHelpers.dV(column.GetColumnName(), "count") && !((SqlFormulaColumn)column).IsDistinct() && (((SqlFormulaColumn)column).GetParameters().Count == 0 || ((SqlFormulaColumn)column).GetParameters()[0] is SqlWildcardColumn))
					{
						hasCount = true;
					}
					else
					{
						hasOther = true;
					}
				}
			}
			finally
			{
				if (enumerator != null)
				{
					((IDisposable)enumerator).Dispose();
				}
			}
			if (hasCount && !hasOther)
			{
				this.countMode = QbRequestBuilder.Xr.JB;
			}
			else if (hasCount)
			{
				this.countMode = QbRequestBuilder.Xr.J;
			}
		}

		private void AddColumnValues(SqlStatement statement, NamedValues request)
		{
			string[] aggregateNames = new string[]
			{
				""
			};
			if (!TextHelpers.oG(this.aggregateColumns))
			{
				aggregateNames = TextHelpers.Nd(this.aggregateColumns, ",");
			}
			string[] prefixes = new string[]
			{
				""
			};
			if (!TextHelpers.oG(this.indexedColumnPrefixes))
			{
				prefixes = TextHelpers.Nd(this.indexedColumnPrefixes, ",");
			}
			SqlCollection<SqlColumn> orderedColumns = new SqlCollection<SqlColumn>();
			TextBuilder positions = new TextBuilder();
			for (int i = 0; i < statement.GetColumns().Size(); i++)
			{
				SqlColumn column = statement.GetColumns().Get(i);
				string columnName = column.GetColumnName();
				columnName = ((columnName.IndexOf('#') > 0) ? SubstringHelpers.n(columnName, 0, columnName.IndexOf('#')) : columnName);
				positions.yp(this.tableSchema.n(columnName).GetOrdinal()).yp(':').yp(i).yp(',');
			}
			positions.j(positions.yO() - 1);
			string[] entries = TextHelpers.NN(positions.ToString(), ',');
			for (int j = 0; j < entries.Length; j++)
			{
				for (int k = j + 1; k < entries.Length; k++)
				{
					if (TextHelpers.od(entries[j].Substring(0, entries[j].IndexOf(':'))) > TextHelpers.od(entries[k].Substring(0, entries[k].IndexOf(':'))))
					{
						string swap = entries[j];
						entries[j] = entries[k];
						entries[k] = swap;
					}
				}
			}
			for (int n = 0; n < entries.Length; n++)
			{
				string entry = entries[n];
				orderedColumns.Add(statement.GetColumns().Get(TextHelpers.od(TextHelpers.Nd(entry, ":")[1])));
			}
			SqlCollectionEnum<SqlColumn> enumerator = orderedColumns.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					SqlColumn orderedColumn = enumerator.Current;
					string name = orderedColumn.GetColumnName();
					int rowIndex = 0;
					if (name.IndexOf('#') > 0 && name.IndexOf('#') < name.Length - 1)
					{
						string suffix = SubstringHelpers.M(name, name.IndexOf('#') + 1);
						if (TextHelpers.id(suffix))
						{
							rowIndex = TextHelpers.od(suffix) - 1;
							name = SubstringHelpers.n(name, 0, name.IndexOf('#'));
						}
					}
					if (this.tableSchema.h(name))
					{
						string value = "";
						try
						{
							SqlValue sqlValue = orderedColumn.EvaluateValue();
							if (sqlValue.GetValueType() != SqlValueType.NULL)
							{
								value = sqlValue.GetValueAsString("", CultureInfo.InvariantCulture);
							}
						}
						catch (Exception)
						{
						}
						if (this.useGenericProperties)
						{
							string propertyName = this.tableSchema.S(name);
							string propertyType = QbRequestBuilder.GetPropertyType(this.tableSchema.OB(name));
							for (int aggregateIndex = 0; aggregateIndex < aggregateNames.Length; aggregateIndex++)
							{
								if (aggregateNames[aggregateIndex].Equals(name))
								{
									propertyType = "aggregate";
									if (name.EndsWith("Aggregate"))
									{
										propertyName = TableOperationBase.b(propertyName, "Aggregate", "Ret");
									}
								}
							}
							for (int prefixIndex = 0; prefixIndex < prefixes.Length; prefixIndex++)
							{
								string prefix = prefixes[prefixIndex];
								if (name.StartsWith(prefix))
								{
									propertyName = TableOperationBase.b(propertyName, prefix, prefix + "#" + (rowIndex + 1));
									break;
								}
							}
							request.eV("property#", propertyName);
							request.eV("propertytype#", propertyType);
							if (propertyType.Equals("date"))
							{
								request.eV("propertyvalue#", TableOperationBase.P(value));
							}
							else if (propertyType.Equals("datetime"))
							{
								request.eV("propertyvalue#", TableOperationBase.l(value));
							}
							else
							{
								request.eV("propertyvalue#", value);
							}
						}
						else
						{
							request.rk(TextHelpers.oz(name), value, rowIndex);
						}
					}
				}
			}
			finally
			{
				if (enumerator != null)
				{
					((IDisposable)enumerator).Dispose();
				}
			}
		}

		private string BuildSelectColumns(SqlStatement statement)
		{
			WalkableList<string> columnNames = new WalkableList<string>();
			bool allColumns = false;
			string result = "";
			if (this.tableSchema != null)
			{
				SqlCollectionEnum<SqlColumn> enumerator = statement.GetColumns().GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						SqlColumn column = enumerator.Current;
						if (column is SqlWildcardColumn)
						{
							columnNames.Clear();
							allColumns = true;
							break;
						}
						this.CollectColumnNames(columnNames, column);
					}
				}
				finally
				{
					if (enumerator != null)
					{
						((IDisposable)enumerator).Dispose();
					}
				}
				result = this.ResolveSelectColumns(statement, columnNames, allColumns);
			}
			return result;
		}

		private void CollectColumnNames(WalkableList<string> columnNames, SqlExpression expression)
		{
			if (expression is SqlWildcardColumn)
			{
				return;
			}
			if (expression is SqlGeneralColumn)
			{
				SqlGeneralColumn generalColumn = (SqlGeneralColumn)expression;
				if (!columnNames.Contains(generalColumn.GetColumnName().ToLower()))
				{
					columnNames.Add(generalColumn.GetColumnName().ToLower());
				}
			}
			else if (expression is SqlFormulaColumn)
			{
				SqlFormulaColumn formulaColumn = (SqlFormulaColumn)expression;
				SqlCollectionEnum<SqlExpression> enumerator = formulaColumn.GetParameters().GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						SqlExpression parameter = enumerator.Current;
						this.CollectColumnNames(columnNames, parameter);
					}
				}
				finally
				{
					if (enumerator != null)
					{
						((IDisposable)enumerator).Dispose();
					}
				}
			}
			else if (expression is SqlOperationColumn || expression is SqlOperationExpression)
			{
				SqlOperationExpression operation = null;
				if (expression is SqlOperationExpression)
				{
					operation = (SqlOperationExpression)expression;
				}
				else if (expression is SqlOperationColumn)
				{
					operation = (SqlOperationExpression)((SqlOperationColumn)expression).GetExpr();
				}
				this.CollectColumnNames(columnNames, operation.GetLeft());
				this.CollectColumnNames(columnNames, operation.GetRight());
			}
		}

		private string ResolveSelectColumns(SqlStatement statement, WalkableList<string> columnNames, bool allColumns)
		{
			WalkableList<string> selectNames = new WalkableList<string>();
			if (this.columnSelectionMode.Equals(""))
			{
				string tableName = statement.GetTableName();
				if (tableName.EndsWith("shippingaddresses"))
				{
					this.columnSelectionMode = "selectindividualcolumns";
				}
			}
			ListEnumerator<string> enumerator;
			if (!allColumns)
			{
				enumerator = columnNames.n();
				try
				{
					while (enumerator.MoveNext())
					{
						string columnName = enumerator.get_Current();
						ColumnInfo columnInfo = this.FindColumn(columnName);
						if (!columnInfo.GetIsHidden())
						{
							this.AddSelectColumnName(columnInfo, this.qbxmlVersion, selectNames);
						}
					}
				}
				finally
				{
					if (enumerator != null)
					{
						((IDisposable)enumerator).Dispose();
					}
				}
			}
			else if (SubstringHelpers.Q(this.columnSelectionMode, "selectindividualcolumns"))
			{
				for (int i = 0; i < this.tableSchema.l(); i++)
				{
					ColumnInfo columnInfo = this.tableSchema.f(i);
					if (!columnInfo.GetIsHidden())
					{
						this.AddSelectColumnName(columnInfo, this.qbxmlVersion, selectNames);
					}
				}
			}
			TextBuilder builder = new TextBuilder();
			enumerator = selectNames.n();
			try
			{
				while (enumerator.MoveNext())
				{
					string selectName = enumerator.get_Current();
					builder.yp((builder.yO() > 0) ? ("," + selectName) : selectName);
				}
			}
			finally
			{
				if (enumerator != null)
				{
					((IDisposable)enumerator).Dispose();
				}
			}
			return builder.ToString();
		}

		private void AddSelectColumnName(ColumnInfo column, double version, WalkableList<string> selectNames)
		{
			string selectName = column.GetExtraInfo("other:selectcolumnname");
			double requiredVersion = 1.0;
			if (!TextHelpers.oG(column.GetExtraInfo("other:qbxmlversion")))
			{
				requiredVersion = TextHelpers.u(column.GetExtraInfo("other:qbxmlversion"), 1.0, CultureInfo.InvariantCulture);
			}
			if (version >= requiredVersion && !TextHelpers.oG(selectName))
			{
				if (selectName.IndexOf(',') > 0)
				{
					string[] names = TextHelpers.NH(selectName, true);
					for (int i = 0; i < names.Length; i++)
					{
						string name = names[i];
						if (!selectNames.Contains(name))
						{
							selectNames.Add(name);
						}
					}
				}
				else if (!selectNames.Contains(selectName))
				{
					selectNames.Add(selectName);
				}
			}
		}

		private void ProcessCriteria(SqlStatement statement, bool passAll, NamedValues request)
		{
			if (statement.GetCriteria() != null)
			{
				this.ProcessExpression(statement.GetCriteria(), passAll, request);
			}
		}

		private void ProcessExpression(SqlExpression expression, bool passAll, NamedValues request)
		{
			if (expression is SqlCondition)
			{
				SqlCondition condition = (SqlCondition)expression;
				SqlLogicalOperator logicOp = condition.GetLogicOp();
				if (logicOp != SqlLogicalOperator.Or)
				{
					this.ProcessExpression(condition.GetLeft(), passAll, request);
					this.ProcessExpression(condition.GetRight(), passAll, request);
				}
				else if (!passAll)
				{
					this.NotTaken(expression);
				}
			}
			else if (expression is SqlCriteria)
			{
				SqlCriteria sqlCriteria = (SqlCriteria)expression;
				if ((sqlCriteria.GetLeft() is SqlGeneralColumn && sqlCriteria.GetRight() is SqlValueExpression) || (sqlCriteria.GetLeft() is SqlValueExpression && sqlCriteria.GetRight() is SqlGeneralColumn))
				{
					string columnName = "";
					string value = "";
					ComparisonType @operator = sqlCriteria.GetOperator();
					if (sqlCriteria.GetLeft() is SqlGeneralColumn)
					{
						columnName = ((SqlGeneralColumn)sqlCriteria.GetLeft()).GetColumnName();
						value = ((SqlValueExpression)sqlCriteria.GetRight()).Evaluate().GetValueAsString("");
					}
					else
					{
						columnName = ((SqlGeneralColumn)sqlCriteria.GetRight()).GetColumnName();
						value = ((SqlValueExpression)sqlCriteria.GetLeft()).Evaluate().GetValueAsString("");
						if (@operator == ComparisonType.BIGGER)
						{
							@operator = ComparisonType.SMALLER;
						}
						else if (@operator == ComparisonType.SMALLER)
						{
							@operator = ComparisonType.BIGGER;
						}
						else if (@operator == ComparisonType.BIGGER_EQUAL)
						{
							@operator = ComparisonType.SMALLER_EQUAL;
						}
						else if (@operator == ComparisonType.SMALLER_EQUAL)
						{
							@operator = ComparisonType.BIGGER_EQUAL;
						}
					}
					bool isEqualOrLike = @operator == ComparisonType.EQUAL || @operator == ComparisonType.LIKE;
					if (passAll || ((TextHelpers.dV(columnName, "classname") || TextHelpers.dV(columnName, "classid")) && @operator == ComparisonType.EQUAL))
					{
						request.eV(columnName, value);
						// The query request does not send it: applied to the rows.
						if (!passAll)
						{
							this.NotTaken(expression);
						}
					}
					else if ((SubstringHelpers.Q(columnName, "id") || SubstringHelpers.Q(columnName, this.objectName + "id")) && @operator == ComparisonType.EQUAL)
					{
						if (TextHelpers.dV(this.objectName, "ReceivePaymentToDeposit"))
						{
							this.NotTaken(expression);
							return;
						}
						if (!TextHelpers.oG(this.recordId) && !this.recordId.Equals(value))
						{
							this.NotTaken(expression);
							return;
						}
						this.recordId = value;
						this.isPrefixedId = SubstringHelpers.Q(columnName, this.objectName + "id");
						// A line's Id is its record's and its line's ids joined by '|': the lines read are checked against the whole of it.
						if (request != null && TextHelpers.dV(request.dd("objecttype"), "LineItem") && !this.isPrefixedId)
						{
							this.NotTaken(expression);
						}
					}
					else if (SubstringHelpers.Q(columnName, "timemodified"))
					{
						// Sent only by a deleted-records query: applied to the rows.
						this.NotTaken(expression);
						if (@operator == ComparisonType.BIGGER || @operator == ComparisonType.BIGGER_EQUAL)
						{
							if (@operator == ComparisonType.BIGGER)
							{
								ParsedDate date = ParsedDate.t(value);
								date.Y(1);
								value = date.Hy("");
							}
							this.modifiedFrom = value;
						}
						else if (@operator == ComparisonType.SMALLER || @operator == ComparisonType.SMALLER_EQUAL)
						{
							if (@operator == ComparisonType.SMALLER)
							{
								ParsedDate date = ParsedDate.t(value);
								date.Y(-1);
								value = date.Hy("");
							}
							this.modifiedTo = value;
						}
					}
					else if (SubstringHelpers.Q(columnName, "date") || SubstringHelpers.Q(columnName, "txndate"))
					{
						// Sent as a range at most (another date or modified-time condition replaces it): also applied to the rows.
						this.NotTaken(expression);
						if (@operator == ComparisonType.BIGGER_EQUAL)
						{
							this.dateFrom = value;
						}
						else if (@operator == ComparisonType.BIGGER)
						{
							ParsedDate date = ParsedDate.t(value);
							date.i(1);
							this.dateFrom = date.Hy("yyyy-MM-dd");
						}
						else if (@operator == ComparisonType.SMALLER_EQUAL)
						{
							this.dateTo = value;
						}
						else if (@operator == ComparisonType.SMALLER)
						{
							ParsedDate date = ParsedDate.t(value);
							date.i(-1);
							this.dateTo = date.Hy("yyyy-MM-dd");
						}
						else if (@operator == ComparisonType.EQUAL)
						{
							this.dateFrom = value;
							this.dateTo = value;
						}
					}
					else if ((SubstringHelpers.Q(columnName, "name") || SubstringHelpers.Q(columnName, "fullname") || SubstringHelpers.Q(columnName, "parentname") || SubstringHelpers.Q(columnName, "Initial")) && isEqualOrLike && !(@operator == ComparisonType.LIKE && this.TrimWildcards(value).IndexOfAny(new char[] { '%', '_' }) >= 0))
					{
						if (SubstringHelpers.Q(columnName, "parentname"))
						{
							if (@operator == ComparisonType.EQUAL)
							{
								this.nameMatchCriterion = "STARTSWITH";
								if (!value.EndsWith(":"))
								{
									value += ":";
								}
							}
						}
						else if (@operator == ComparisonType.EQUAL)
						{
							this.nameMatchCriterion = "EXACT";
						}
						else if (@operator == ComparisonType.LIKE)
						{
							this.nameMatchCriterion = this.GetMatchCriterion(value);
							value = this.TrimWildcards(value);
						}
						this.nameFilter = value;
						if (this.tableSchema != null && this.tableSchema.h(columnName))
						{
							this.NotTaken(expression);
						}
					}
					else if ((SubstringHelpers.Q(columnName, "referencenumber") || SubstringHelpers.Q(columnName, "refnumber")) && isEqualOrLike)
					{
						// The query request does not send it (nor the entity, item, account, class and type below): applied to the rows.
						this.NotTaken(expression);
						if (@operator == ComparisonType.EQUAL)
						{
							this.refNumberMatchCriterion = "EXACT";
						}
						else if (@operator == ComparisonType.LIKE)
						{
							this.refNumberMatchCriterion = this.GetMatchCriterion(value);
							value = this.TrimWildcards(value);
						}
						this.refNumberFilter = value;
					}
					else if (SubstringHelpers.Q(columnName, "balance"))
					{
						// Sent as an inclusive bound at most, and one balance input only: also applied to the rows.
						this.NotTaken(expression);
						if (@operator == ComparisonType.EQUAL)
						{
							this.balanceEquals = value;
						}
						else if (@operator == ComparisonType.BIGGER || @operator == ComparisonType.BIGGER_EQUAL)
						{
							this.minBalance = value;
						}
						else if (@operator == ComparisonType.SMALLER || @operator == ComparisonType.SMALLER_EQUAL)
						{
							this.maxBalance = value;
						}
					}
					else if ((SubstringHelpers.Q(columnName, "entity") || SubstringHelpers.Q(columnName, "entityid")) && isEqualOrLike)
					{
						this.NotTaken(expression);
						this.entityFilter = this.GetFilterValue(columnName, value, "entity", "entityid", @operator);
						this.entityFilterType = this.GetFilterType(columnName, value, "entity", "entityid", @operator);
					}
					else if ((SubstringHelpers.Q(columnName, "item") || SubstringHelpers.Q(columnName, "itemid")) && isEqualOrLike)
					{
						this.NotTaken(expression);
						this.itemFilter = this.GetFilterValue(columnName, value, "item", "itemid", @operator);
						this.itemFilterType = this.GetFilterType(columnName, value, "item", "itemid", @operator);
					}
					else if ((SubstringHelpers.Q(columnName, "account") || SubstringHelpers.Q(columnName, "accountid")) && isEqualOrLike)
					{
						this.NotTaken(expression);
						this.accountFilter = this.GetFilterValue(columnName, value, "account", "accountid", @operator);
						this.accountFilterType = this.GetFilterType(columnName, value, "account", "accountid", @operator);
					}
					else if ((SubstringHelpers.Q(columnName, "class") || SubstringHelpers.Q(columnName, "classid")) && isEqualOrLike)
					{
						this.NotTaken(expression);
						this.classFilter = this.GetFilterValue(columnName, value, "class", "classid", @operator);
						this.classFilterType = this.GetFilterType(columnName, value, "class", "classid", @operator);
					}
					else if (request != null && TextHelpers.dV(request.dd("objecttype"), "transaction") && SubstringHelpers.Q(columnName, "PaidStatus") && @operator == ComparisonType.EQUAL)
					{
						this.paidStatus = value;
					}
					else if (SubstringHelpers.Q(columnName, "PaidStatus") && @operator == ComparisonType.EQUAL)
					{
						if (value.Equals("1") || TextHelpers.dV(value, "true") || TextHelpers.dV(value, "t"))
						{
							this.paidStatus = "PAID";
						}
						else if (value.Equals("0") || TextHelpers.dV(value, "false") || TextHelpers.dV(value, "f"))
						{
							this.paidStatus = "UNPAID";
						}
					}
					else if (SubstringHelpers.Q(columnName, "ActiveStatus") && @operator == ComparisonType.EQUAL)
					{
						if (value.Equals("1") || TextHelpers.dV(value, "true") || TextHelpers.dV(value, "t"))
						{
							this.activeStatus = "ACTIVE";
						}
						else if (value.Equals("0") || TextHelpers.dV(value, "false") || TextHelpers.dV(value, "f"))
						{
							this.activeStatus = "INACTIVE";
						}
					}
					else if ((SubstringHelpers.Q(columnName, "TxnDelType") || SubstringHelpers.Q(columnName, "ListDelType")) && @operator == ComparisonType.EQUAL)
					{
						this.deletedTypes.yp((this.deletedTypes.yO() > 0) ? ("," + value) : value);
					}
					else if (SubstringHelpers.Q(columnName, "Type") && @operator == ComparisonType.EQUAL)
					{
						this.NotTaken(expression);
						this.typeFilter.yp((this.typeFilter.yO() > 0) ? ("," + value) : value);
					}
					else if (request != null && TextHelpers.dV(request.dd("objecttype"), "transaction") && SubstringHelpers.Q(columnName, "DetailLevel") && @operator == ComparisonType.EQUAL)
					{
						this.detailLevel = value;
					}
					else if (request != null && TextHelpers.dV(request.dd("objecttype"), "transaction") && SubstringHelpers.Q(columnName, "PostingStatus") && @operator == ComparisonType.EQUAL)
					{
						this.postingStatus = value;
					}
					else
					{
						this.NotTaken(expression);
					}
				}
				else if (!passAll)
				{
					this.NotTaken(expression);
				}
			}
			else if (!passAll)
			{
				this.NotTaken(expression);
			}
		}

		private string GetMatchCriterion(string value)
		{
			string criterion = "EXACT";
			if (value.StartsWith("%") && value.EndsWith("%"))
			{
				criterion = "CONTAINS";
			}
			else if (value.StartsWith("%"))
			{
				criterion = "ENDSWITH";
			}
			else if (value.EndsWith("%"))
			{
				criterion = "STARTSWITH";
			}
			else
			{
				criterion = "EXACT";
			}
			return criterion;
		}

		private string TrimWildcards(string value)
		{
			if (value.StartsWith("%") && value.EndsWith("%"))
			{
				value = SubstringHelpers.n(value, 1, value.Length - 1);
			}
			else if (value.StartsWith("%"))
			{
				value = SubstringHelpers.M(value, 1);
			}
			else if (value.EndsWith("%"))
			{
				value = SubstringHelpers.n(value, 0, value.Length - 1);
			}
			return value;
		}

		private string GetFilterValue(string columnName, string value, string nameColumn, string idColumn, ComparisonType comparison)
		{
			string result = "";
			if (SubstringHelpers.Q(columnName, nameColumn) && comparison == ComparisonType.LIKE && value.EndsWith(":%"))
			{
				result = SubstringHelpers.n(value, 0, value.Length - 2);
			}
			return result;
		}

		private string GetFilterType(string columnName, string value, string nameColumn, string idColumn, ComparisonType comparison)
		{
			string result = "";
			if (SubstringHelpers.Q(columnName, nameColumn) && comparison == ComparisonType.EQUAL)
			{
				result = "Name";
			}
			else if (SubstringHelpers.Q(columnName, nameColumn) && comparison == ComparisonType.LIKE && value.EndsWith(":%"))
			{
				result = "NameWithChildren";
			}
			else if (SubstringHelpers.Q(columnName, idColumn) && comparison == ComparisonType.EQUAL)
			{
				result = "ID";
			}
			return result;
		}

		private ColumnInfo FindColumn(string columnName)
		{
			if (columnName.IndexOf('#') > 0)
			{
				columnName = SubstringHelpers.n(columnName, 0, columnName.IndexOf('#'));
			}
			return SchemaHelpers.S(columnName, this.tableSchema);
		}

		private void AddCustomFields(NamedValues request, SqlStatement statement, string columnName, string elementName, string nameKey, string valueKey, string format)
		{
			string fieldsValue = SchemaHelpers.Z(statement.GetColumns(), columnName);
			if (TextHelpers.oG(fieldsValue))
			{
				return;
			}
			if (SubstringHelpers.Q(format, "JSON"))
			{
				JsonPathReader json = new JsonPathReader();
				json.d(fieldsValue);
				json.s("/json/");
				int count = json.U();
				for (int i = 1; i < count + 1; i++)
				{
					json.s("/json/[" + i + "]");
					string name = json.S();
					if (!TextHelpers.oG(name))
					{
						request.eV(nameKey + "#", this.Unquote(TextHelpers.Nj(name)));
					}
					string value = json.j();
					if (!TextHelpers.oG(value))
					{
						request.eV(valueKey + "#", this.Unquote(TextHelpers.Nj(value)));
					}
					else
					{
						request.eV(valueKey + "#", "");
					}
				}
			}
			else
			{
				XmlPathReader xml = new XmlPathReader();
				xml.NM("<Item>" + fieldsValue + "</Item>");
				xml.NP("/");
				int count = xml.f();
				try
				{
					for (int i = 1; i < count + 1; i++)
					{
						xml.NP("/Item/" + elementName + "[" + i + "]/Name");
						string name = xml.Vo();
						if (TextHelpers.oG(name))
						{
							continue;
						}
						request.eV(nameKey + "#", TextHelpers.NS(name));
						xml.NP("/Item/" + elementName + "[" + i + "]/Value");
						string value = xml.Vo();
						if (!TextHelpers.oG(value))
						{
							request.eV(valueKey + "#", TextHelpers.NS(value));
						}
						else
						{
							request.eV(valueKey + "#", "");
						}
					}
				}
				catch (Exception)
				{
					throw QbErrors.n("500", "The custom fields have an invalid format.", new object[0]);
				}
			}
		}

		private string Unquote(string value)
		{
			if (!(TextHelpers.oG(value) || value.IndexOf('"') != 0 || value.LastIndexOf('"') != value.Length - 1))
			{
				value = SubstringHelpers.n(value, 1, value.Length - 1);
			}
			return value;
		}

		private void AddAggregates(SqlStatement statement, NamedValues request)
		{
			if (TextHelpers.oG(this.aggregateColumns) || TextHelpers.oG(this.aggregateElementNames))
			{
				return;
			}
			string deletedLines = "";
			string[] columnNames = TextHelpers.Nd(this.aggregateColumns, ",");
			string[] elementNames = TextHelpers.Nd(this.aggregateElementNames, ",");
			string[] keyColumns = TextHelpers.Nd(this.aggregateKeyColumns, ",");
			if (!(columnNames.Length < 1 || columnNames.Length != elementNames.Length))
			{
				for (int i = 0; i < elementNames.Length; i++)
				{
					AggregateInfo aggregate = new AggregateInfo();
					aggregate.F = elementNames[i];
					aggregate.U = columnNames[i];
					aggregate.i = keyColumns[i];
					for (int j = 0; j < this.tableSchema.l(); j++)
					{
						ColumnInfo columnInfo = this.tableSchema.f(j);
						string name = columnInfo.GetColumnName();
						if (TextHelpers.dm(columnInfo.GetExtraInfo("IsArray"), false))
						{
							aggregate.R.j(name.ToLower(), name);
						}
					}
					string input = SchemaHelpers.Z(statement.GetColumns(), aggregate.U);
					if (!TextHelpers.oG(input))
					{
						deletedLines = deletedLines + aggregate.F + ",";
						this.AddAggregateRows(request, aggregate.F, aggregate.U, input, aggregate.i);
						request.dg(aggregate.U);
					}
					this.aggregates.Add(aggregate);
				}
			}
			request.eV("deleteabsentlines", deletedLines);
		}

		private void AddAggregateRows(NamedValues request, string elementName, string columnName, string input, string keyColumn)
		{
			string parentReference = "";
			bool isParentBulk = TextHelpers.dm(request.dd("isParentBulk"), false);
			if (isParentBulk)
			{
				parentReference = TextHelpers.db(request.dd("referencenumber"), "");
			}
			XmlPathReader xml = new XmlPathReader();
			if (this.preserveWhitespace)
			{
				xml.NQ("PreserveWhitespace=true");
			}
			if (TextHelpers.E(input, "#TEMP", true))
			{
				input = this.LoadTempTable(elementName, input);
			}
			xml.NM(input);
			keyColumn = keyColumn.ToLower();
			string keyName = TableOperationBase.R(keyColumn);
			try
			{
				string rootPath = "/" + elementName;
				xml.NP(rootPath);
				int rowCount = xml.f() + 1;
				for (int i = 1; i < rowCount; i++)
				{
					xml.NP(rootPath + "/Row[" + i + "]");
					int cellCount = xml.f() + 1;
					bool hasKey = false;
					string rowReference = "";
					if (xml.Nh(rootPath + "/Row[" + i + "]/referencenumber"))
					{
						xml.NP(rootPath + "/Row[" + i + "]/referencenumber");
						rowReference = TextHelpers.NS(xml.Vo());
					}
					if (!(TextHelpers.oG(parentReference) || TextHelpers.oG(rowReference) || TextHelpers.dV(rowReference, parentReference)))
					{
						continue;
					}
					for (int j = 1; j < cellCount; j++)
					{
						xml.NP(string.Concat(new object[]
						{
							rootPath,
							"/Row[",
							i,
							"]/[",
							j,
							"]"
						}));
						if (!(isParentBulk && TextHelpers.dV("referencenumber", xml.G())))
						{
							request.rk(xml.G(), TextHelpers.NS(xml.Vo()), i - 1);
						}
						if (xml.G().ToLower().Equals(keyColumn))
						{
							hasKey = true;
						}
					}
					if (!keyName.Equals(""))
					{
						if (hasKey)
						{
							request.rk(keyName, "UPDATE", i - 1);
						}
						else
						{
							request.rk(keyName, "ADD", i - 1);
						}
					}
				}
			}
			catch (Exception)
			{
				throw QbErrors.n("500", "The input for {0} could not be parsed.", new object[]
				{
					columnName
				});
			}
		}

		private string LoadTempTable(string elementName, string tableName)
		{
			Ta writer = new Ta();
			writer.E(false);
			try
			{
				NamedValues[] rows = JGq.N(this.cpa.rC(), tableName, tableName, "", true, true);
				for (int i = 0; i < rows.Length; i++)
				{
					NamedValues row = rows[i];
					string[] names = row.du();
					for (int j = 0; j < names.Length; j++)
					{
						string name = names[j];
						writer.n(string.Concat(new object[]
						{
							"/",
							elementName,
							"/Row[",
							i,
							"]/",
							name
						}), row.dd(name));
					}
				}
			}
			catch (Exception ex)
			{
				throw new YK(ex);
			}
			return writer.ToString();
		}

		private static string GetPropertyType(int dataType)
		{
			string result = "string";
			if (dataType == 8)
			{
				result = "double";
			}
			else if (dataType == 7)
			{
				result = "decimal";
			}
			else if (dataType == 3)
			{
				result = "boolean";
			}
			else if (dataType == 17)
			{
				result = "time";
			}
			else if (dataType == 5)
			{
				result = "date";
			}
			else if (dataType == 6)
			{
				result = "datetime";
			}
			else if (dataType == 11)
			{
				result = "integer";
			}
			else if (dataType == 12)
			{
				result = "long";
			}
			else
			{
				result = "string";
			}
			return result;
		}

		public QbRequestBuilder()
		{
		}
	}
}
