/*
 * Analyzes one parsed SQL statement against a table's column schema and derives what a document
 * request needs: HTTP method, output columns, filters, a document id, a partition key value, an
 * insert body and the keys of deleted rows. Callers first configure it with N for the partition
 * column, V for the date format, K, and J to pick _rid or id as the key, then call bh, which
 * dispatches on the statement type. The results are read back through the short getters. The
 * criteria walk T records filters, documentId, partitionKey and deleteKeys as side effects, and
 * ParseSelect later prunes them.
 */
using System;
using System.Linq;
using System.Security;
using EvdeFen.Sql;

namespace ehp220I
{
	internal partial class StatementAnalyzer
	{
		/// <summary>
		/// Pairs an output name with the parsed column it came from. The name is * for wildcards
		/// and a raw JsonData selection, the alias for formulas, and for most plain columns the
		/// column name.
		/// </summary>
		public sealed class Gd
		{
			private string name;

			private SqlColumn column;

			public Gd(string name, SqlColumn column)
			{
				this.name = name;
				this.column = column;
			}

			public string J()
			{
				string result = name;
				return result;
			}

			public SqlColumn S()
			{
				SqlColumn result = column;
				return result;
			}
		}

		/// <summary>
		/// A partition key value paired with its column. The value is null when ParseInsert found
		/// none, and the column is null when L found no schema entry.
		/// </summary>
		public sealed class GN
		{
			private string value;

			private ColumnInfo column;

			public GN(string value, ColumnInfo column)
			{
				this.value = value;
				this.column = column;
			}

			public string Y()
			{
				string result = value;
				return result;
			}

			public ColumnInfo V()
			{
				ColumnInfo result = column;
				return result;
			}
		}

		private SqlStatement statement;

		/// <summary>
		/// Output columns in the order they are added. A raw JSON JsonData selection replaces
		/// everything here with a single * entry.
		/// </summary>
		private AQU<Gd> columns = new AQU<Gd>();

		/// <summary>
		/// Filters in the order T meets the criteria leaves; their Opened and Closed counts mark OR
		/// groups.
		/// </summary>
		private AQU<ServiceFilter> filters = new AQU<ServiceFilter>();

		private StatementType statementType;

		private TableColumns tableSchema;

		private string httpMethod;

		private int limit;

		/// <summary>
		/// Set only by an equality on the key column reached without any OR. A later such equality
		/// overwrites an earlier one, and ParseSelect clears it for queries.
		/// </summary>
		private string documentId;

		private string requestBody;

		private string partitionKeyColumn;

		private GN partitionKey;

		private string dateFormat;

		private string storedText;

		private bool isAggregate;

		private bool hasGroupBy;

		private bool convertValues;

		private bool isRawJson;

		private string jsonAlias;

		private AQU<Gd> groupByColumns = new AQU<Gd>();

		private bool isQuery = false;

		private bool selectAll = false;

		private bool hasMultiplePartitionKeys = false;

		/// <summary>
		/// Column name and value pairs recorded for DELETE: the key equality and the partition
		/// equality, each only when it lies outside any OR.
		/// </summary>
		private AQc deleteKeys = new AQc();

		/// <summary>
		/// Chooses the key column T recognises: _rid when true, id when false.
		/// </summary>
		private bool useRid = true;

		// How many ORs the condition being walked lies under, and the index of the filter whose value went as the partition key.
		private int orDepth, keyFilter;

		public StatementAnalyzer(SqlStatement statement, StatementType statementType, TableColumns tableSchema)
		{
			this.statement = statement;
			this.statementType = statementType;
			this.tableSchema = tableSchema;
			// Raw JSON mode is fixed here and kept across bG. It needs a JsonData column in the
			// schema and FS.Su returning true for that column's OTHER:IsRawJsonDoc entry.
			isRawJson = (tableSchema.d("JsonData") && FS.Su(tableSchema.sp("JsonData", "OTHER:IsRawJsonDoc"), false));
		}

		public bool b()
		{
			bool result = isAggregate;
			return result;
		}

		public GN N()
		{
			GN result = partitionKey;
			return result;
		}

		public AQU<Gd> P()
		{
			AQU<Gd> result = columns;
			return result;
		}

		public AQU<Gd> f()
		{
			AQU<Gd> result = groupByColumns;
			return result;
		}

		public string R()
		{
			string result = documentId;
			return result;
		}

		public AQU<ServiceFilter> e()
		{
			AQU<ServiceFilter> result = filters;
			return result;
		}

		/// <summary>
		/// Example: LIMIT 10 with a usable partition key gives 10. With no key, or after
		/// ParseSelect dropped the key for an aggregate or several key values, it gives -1.
		/// </summary>
		public int G()
		{
			int result = (partitionKey != null) ? limit : (-1);
			return result;
		}

		private void ParseSelect()
		{
			limit = ((SqlSelectStatement)statement).GetLimit();
			SqlCollection<SqlColumn> sqlCollection = statement.GetColumns();
			using (SqlCollectionEnum<SqlColumn> enumerator = sqlCollection.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					SqlColumn current = enumerator.Current;
					// A wildcard counts as select-all only when its table name matches the
					// statement's table through FS.SG; any other wildcard goes through P.
					if (current is SqlWildcardColumn && FS.SG(statement.GetTableName(), current.GetTableName()))
					{
						selectAll = true;
						columns.Add(new Gd("*", current));
					}
					else
					{
						// P's return value is ignored here. A column P refuses is simply left out
						// of columns, though a formula that P adds before HasSimpleParameters
						// rejects it stays in.
						P(current);
					}
				}
			}
			// The criteria walk T runs inside this condition whenever criteria exist. Its side
			// effects on filters, documentId, partitionKey and deleteKeys happen before either
			// branch is chosen.
			if ((statement.GetCriteria() == null || !T(statement.GetCriteria(), SqlLogicalOperator.Unknown, SqlLogicalOperator.Unknown) || !FS.iS(documentId) || filters.x() <= 0)
				&& selectAll && limit <= 0 && !statement.GetTableName().Contains(".") && !(statement is SqlSelectStatement))
			{
				httpMethod = "GET";
			}
			else
			{
				// A query drops documentId, so an _rid equality recorded by T lives on only as an
				// ordinary filter.
				isQuery = true;
				documentId = null;
				httpMethod = "POST";
			}
			// Example: WHERE pk = 'a' AND pk = 'b' sets hasMultiplePartitionKeys, and COUNT(*)
			// sets isAggregate. In either case the query runs without a key, and bj turns true
			// when a partition column is configured.
			if (hasMultiplePartitionKeys || isAggregate)
			{
				partitionKey = null;
			}
			else if (partitionKey != null)
			{
				// The filter that gave the key is removed because the key travels separately.
				int index = 0;
				while (index < filters.x())
				{
					ServiceFilter filter = filters.R(index);
					// Example: in WHERE _rid = 'r' AND pk = 'x' the filters take indexes 0 and 1
					// and keyFilter is 1, so the pk filter is the one matched here.
					if (index == keyFilter)
					{
						filters.x(index);
					}
					index++;
				}
			}
			// Grouping is parsed after the key decision and does not touch partitionKey. Its first
			// non-column expression throws after columns and filters are already recorded.
			ParseGroupBy();
		}

		private void ParseGroupBy()
		{
			SqlSelectStatement sqlSelectStatement = (SqlSelectStatement)statement;
			using (SqlCollectionEnum<SqlExpression> enumerator = sqlSelectStatement.GetGroupBy().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					SqlExpression current = enumerator.Current;
					// o throws for anything but a plain column, and for every raw JSON table, so
					// hasGroupBy is set only after an expression has passed.
					o(current);
					hasGroupBy = true;
				}
			}
		}

		private void ParseInsert()
		{
			JsonPathBuilder body = new JsonPathBuilder();
			// L writes each inserted value into body and, on the way, may set partitionKey or
			// hasMultiplePartitionKeys from the partition column's value.
			L(null, null, body);
			ColumnInfo column;
			// A partition column missing from the schema gets a ColumnInfo built from its own name
			// for both arguments.
			if (!tableSchema.d(partitionKeyColumn))
			{
				ColumnInfo newColumn = new ColumnInfo(partitionKeyColumn, partitionKeyColumn);
				column = newColumn;
			}
			else
			{
				column = tableSchema.J(partitionKeyColumn);
			}
			requestBody = body.ToString();
			// For raw JSON, the key is read back from the finished body at the path given by the
			// _rid column's OTHER:PARTITIONPATH, replacing any key L set.
			if (isRawJson && !FS.iS(partitionKeyColumn))
			{
				string value = OperationBase.A(partitionKeyColumn, tableSchema.sp("_rid", "OTHER:PARTITIONPATH"), requestBody);
				partitionKey = new GN(value, column);
			}
			else if (partitionKey == null && !FS.iS(partitionKeyColumn))
			{
				GN emptyKey = new GN(null, column);
				partitionKey = emptyKey;
			}
		}

		/// <summary>
		/// UPDATE and DELETE need criteria naming the document; a table with no _rid or id filter is
		/// rejected, partitioned or not.
		/// </summary>
		private void ParseUpdateOrDelete()
		{
			if (statement.GetCriteria() != null)
			{
				// A condition the filters cannot hold (a NOT among them) is refused, as a SELECT's is.
				if (!T(statement.GetCriteria(), SqlLogicalOperator.Unknown, SqlLogicalOperator.Unknown))
				{
					throw BBB.i("500", "Filter not supported. Please check the submitted fields.", new object[0]);
				}
			}
			// Example: in WHERE _rid = 'a' OR _rid = 'b' both equalities are walked with orDepth
			// 1, so neither one is assigned to documentId.
			if (FS.iS(documentId))
			{
				throw BBB.i("500", "UPDATE/DELETE operations can be performed by specifying at least the document _rid.", new object[0]);
			}
			// UPDATE reads whole documents back through selectAll, while DELETE asks only for the
			// columns added below.
			if (statementType == StatementType.UPDATE)
			{
				selectAll = true;
			}
			else
			{
				// DELETE reads back _rid and the partition column (where the table has one) so the
				// deleted rows can be reported.
				columns.Add(new Gd(partitionKeyColumn, new SqlGeneralColumn("_rid")));
				if (!FS.iS(partitionKeyColumn))
				{
					columns.Add(new Gd(partitionKeyColumn, new SqlGeneralColumn(partitionKeyColumn)));
				}
			}
		}

		/// <summary>
		/// Returns true when every parameter is a plain column or a literal. Any other kind of
		/// expression makes it false, and a formula with no parameters passes.
		/// </summary>
		private bool HasSimpleParameters(SqlFormulaColumn formula)
		{
			using (SqlCollectionEnum<SqlExpression> enumerator = formula.GetParameters().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					SqlExpression current = enumerator.Current;
					if (!(current is SqlGeneralColumn) && !(current is SqlValueExpression))
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Builds the field text for a filter on a formula named expr from its parameters, taking
		/// literals through GetParameterValueAsString and columns by name. T pairs the result with
		/// the right-hand literal.
		/// </summary>
		private string BuildExpression(SqlCriteria criteria)
		{
			SqlFormulaColumn sqlFormulaColumn = (SqlFormulaColumn)criteria.GetLeft();
			AGB builder = new AGB();
			using (SqlCollectionEnum<SqlExpression> enumerator = sqlFormulaColumn.GetParameters().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					SqlExpression current = enumerator.Current;
					if (current is SqlValueExpression)
					{
						SqlValueExpression sqlValueExpression = (SqlValueExpression)current;
						string value = sqlValueExpression.GetParameterValueAsString();
						builder.pw(" ").pw(value);
					}
					else if (current is SqlGeneralColumn)
					{
						SqlGeneralColumn sqlGeneralColumn = (SqlGeneralColumn)current;
						string columnName = sqlGeneralColumn.GetColumnName();
						builder.UB(0, columnName);
					}
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// Produces the value T stores for an IN filter in place of right.E, joining the operand's
		/// strings with commas.
		/// </summary>
		private string JoinValues(CriteriaOperand values)
		{
			AGB builder = new AGB();
			if (values.tk().Um() > 0)
			{
				using (AQS<string> enumerator = values.tk().J())
				{
					while (enumerator.MoveNext())
					{
						string current = (string)enumerator.Current;
						// A list of numbers or booleans goes out as it is written here (QueryTranslator), so no space follows the commas.
						if (builder.W() != 0)
						{
							builder.pw(",");
						}
						builder.pw(current);
					}
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// Walks the statement's assigned columns. When body is given, as ParseInsert gives it,
		/// each value is written into it; when body is null, each value becomes a JsonPathValue
		/// registered in items and paths through JsonValueLists.
		/// </summary>
		public void L(AQU<JsonPathValue> items, AQU<JsonPathValue> paths, JsonPathBuilder body)
		{
			using (SqlCollectionEnum<SqlColumn> enumerator = statement.GetColumns().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					SqlColumn current = enumerator.Current;
					string columnName = current.GetColumnName();
					// The lookup uses the lower-cased name, and in raw JSON mode it is made for
					// every column. targetName takes the schema's spelling whenever an entry is
					// found.
					ColumnInfo columnInfo = (tableSchema.d(columnName.ToLower()) || isRawJson) ? tableSchema.J(columnName.ToLower()) : null;
					string targetName = (columnInfo == null) ? columnName : columnInfo.GetColumnName();
					if (columnInfo != null && columnInfo.GetIsReadonly())
					{
						object[] args = new object[1]
						{
						columnName
						};
						throw BBB.i("500", "Column [{0}] could not be inserted/updated. This column is read-only.", args);
					}
					SqlExpression valueExpr = current.GetValueExpr();
					// Names containing the separator OperationBase.h are passed through
					// OperationBase.u with a slash before the path is formed.
					if (targetName.Contains(string.Concat(OperationBase.h)))
					{
						targetName = OperationBase.u(targetName, "/");
					}
					// Example: a column named Name is written at /json/Name in a normal table,
					// while a raw JSON table writes every value at /json itself.
					string path = "/json";
					if (!isRawJson)
					{
						path += "/" + targetName;
					}
					if (valueExpr is SqlValueExpression)
					{
						SqlValueExpression sqlValueExpression = (SqlValueExpression)valueExpr;
						// A SQL NULL literal becomes a null value rather than its string form.
						string value = (sqlValueExpression.Evaluate().GetValueType() == SqlValueType.NULL) ? null : sqlValueExpression.GetParameterValueAsString();
						// V must have set dateFormat before a column of data type 6 is reached,
						// because the value is converted with OperationBase.o(dateFormat).
						if (columnInfo != null && columnInfo.GetDataType() == 6)
						{
							value = NS.V(value).R(OperationBase.o(dateFormat), true);
						}
						// Example: INSERT (pk, pk) VALUES ('a', 'b') keeps 'a' as the key and sets
						// hasMultiplePartitionKeys. If i had already set a key, even the first
						// value counts as a second one.
						if (FS.SG(partitionKeyColumn, columnName))
						{
							if (partitionKey == null)
							{
								GN key = new GN(value, columnInfo);
								partitionKey = key;
							}
							else
							{
								hasMultiplePartitionKeys = true;
							}
						}
						if (body == null)
						{
							JsonPathValue entry = new JsonPathValue();
							entry.V = targetName;
							entry.b = path;
							entry.H = FS.Vr(value, convertValues);
							entry.ctb = Y(columnInfo, sqlValueExpression, value);
							JsonValueLists.c(paths, entry.b);
							JsonValueLists.A(items, entry, new string[1] { "json" });
						}
						else
						{
							body.L(path, value, Y(columnInfo, sqlValueExpression, value));
						}
						continue;
					}
					// A non-literal value aborts the whole statement, although earlier columns are
					// already in body or items and may have set the key.
					throw BBB.i("500", "Currently we support inserting only value expressions.", new object[0]);
				}
			}
		}

		/// <summary>
		/// The FS.z and FS.yl tests on [ ] and { } come before the column type, so a match there
		/// wins over any data type. Otherwise codes 2, 7, 8, 10, 11, 12 and 15 give 3, code 3 gives
		/// 4, and other codes or a null column give 2.
		/// </summary>
		private int GetJsonValueType(ColumnInfo column, string value)
		{
			if (FS.z(value, "[", true) && FS.yl(value, "]", true))
			{
				return 1;
			}
			if (FS.z(value, "{", true) && FS.yl(value, "}", true))
			{
				return 0;
			}
			if (column != null)
			{
				int dataType = column.GetDataType();
				switch (dataType)
				{
				default:
					return 2;
				case 2:
				case 7:
				case 8:
				case 10:
				case 11:
				case 12:
				case 15:
					return 3;
				case 3:
					return 4;
				}
			}
			return 2;
		}

		/// <summary>
		/// Walks a WHERE expression and returns whether it can be sent as service filters,
		/// recording state as it goes. previousOperator and nextOperator are the logical operators
		/// on either side of the current node, and each filter stores them.
		/// </summary>
		public bool T(SqlExpression expression, SqlLogicalOperator previousOperator, SqlLogicalOperator nextOperator)
		{
			if (expression is SqlCondition)
			{
				SqlCondition sqlCondition = (SqlCondition)expression;
				SqlLogicalOperator logicOp = sqlCondition.GetLogicOp();
				int first = filters.x();
				orDepth += logicOp == SqlLogicalOperator.Or ? 1 : 0;
				// For AND, the right side is walked even when the left failed, so its filters are
				// still recorded; for OR, it is walked only after the left succeeded.
				bool leftResult = T(sqlCondition.GetLeft(), previousOperator, logicOp);
				bool rightResult = (logicOp == SqlLogicalOperator.And || (leftResult && logicOp == SqlLogicalOperator.Or)) && T(sqlCondition.GetRight(), logicOp, nextOperator);
				orDepth -= logicOp == SqlLogicalOperator.Or ? 1 : 0;
				// An OR inside another condition is kept in parentheses, from its first filter to its last.
				if (logicOp == SqlLogicalOperator.Or && (previousOperator != SqlLogicalOperator.Unknown || nextOperator != SqlLogicalOperator.Unknown) && filters.x() > first)
				{
					// Example: a = 1 AND (b = 2 OR c = 3) gives filters 0 to 2. The OR has
					// previousOperator And, so filter 1 is opened and filter 2 closed, while a
					// top-level OR gets no marks.
					filters.R(first).Opened++;
					filters.R(filters.x() - 1).Closed++;
				}
				return rightResult && leftResult;
			}
			if (expression is SqlConditionNot)
			{
				// The inner condition is walked for validation only; what it records is rolled back
				// because it would apply without the negation.
				int filterCount = filters.x();
				string savedDocumentId = documentId;
				GN savedPartitionKey = partitionKey;
				bool savedMultiple = hasMultiplePartitionKeys;
				AQc savedDeleteKeys = deleteKeys;
				deleteKeys = new AQc();
				T(((SqlConditionNot)expression).GetCondition(), previousOperator, nextOperator);
				while (filters.x() > filterCount)
				{
					filters.x(filters.x() - 1);
				}
				// After this restore, control reaches the final return false. A NOT therefore
				// always makes T false, and an enclosing AND or OR then fails too.
				documentId = savedDocumentId;
				partitionKey = savedPartitionKey;
				hasMultiplePartitionKeys = savedMultiple;
				deleteKeys = savedDeleteKeys;
			}
			else
			{
				SqlCriteria sqlCriteria = (SqlCriteria)expression;
				ComparisonType comparison = sqlCriteria.GetOperator();
				bool unsupported;
				switch (comparison)
				{
				// LIKE, NOT_IN and IS_NOT are refused, and IS is refused unless its custom
				// operator is PREDICT TRUE. A refused comparison falls through to return false.
				case ComparisonType.LIKE:
				case ComparisonType.NOT_IN:
					unsupported = true;
					break;
				default:
					if (comparison != ComparisonType.IS || (sqlCriteria.GetCustomOp() != null && sqlCriteria.GetCustomOp().Equals("PREDICT TRUE")))
					{
						unsupported = comparison == ComparisonType.IS_NOT;
					}
					else
					{
						unsupported = true;
					}
					break;
				}
				if (!unsupported)
				{
					CriteriaOperand left = new CriteriaOperand();
					CriteriaOperand right = new CriteriaOperand();
					try
					{
						// When CatalogLookups.J maps the criteria onto a column, left.E names it
						// and right.E holds the value; otherwise the formula cases below are
						// tried.
						if (CatalogLookups.J(sqlCriteria, left, right, tableSchema, comparison, OperationBase.p))
						{
							string value = right.E;
							string keyName = useRid ? "_rid" : "id";
							bool isKey = FS.SG(left.E, keyName);
							// Raw JSON tables accept only the key column, so any other filter
							// fails the walk without being added.
							if (isRawJson && !isKey)
							{
								return false;
							}
							// IN is checked first, so _rid IN (...) never sets documentId and
							// stays an ordinary filter.
							if (comparison == ComparisonType.IN)
							{
								value = JoinValues(right);
							}
							else if (isKey && comparison == ComparisonType.EQUAL && orDepth == 0)
							{
								// Later key equalities overwrite earlier ones: _rid = 'a' AND _rid
								// = 'b' leaves 'b'.
								documentId = value;
								if (statementType == StatementType.DELETE)
								{
									deleteKeys.N(left.ts().GetColumnName(), value);
								}
							}
							if (FS.SG(partitionKeyColumn, left.E))
							{
								// Any non-equality on the partition column, IN included, stops the
								// statement, whether or not it lies under an OR.
								if (comparison != ComparisonType.EQUAL)
								{
									throw BBB.i("500", "Filter not supported. Please check the submitted fields.", new object[0]);
								}
								// Only an equality every row must meet (reached through ANDs alone) goes as the key;
								// under an OR it stays a filter.
								if (partitionKey == null && orDepth == 0)
								{
									partitionKey = new GN(value, left.h);
									// keyFilter takes the current filter count, which is the index
									// the filter added below will receive.
									keyFilter = filters.x();
									if (statementType == StatementType.DELETE)
									{
										deleteKeys.N(left.ts().GetColumnName(), value);
									}
								}
								else if (orDepth == 0)
								{
									hasMultiplePartitionKeys = true;
								}
							}
							// Each accepted comparison is added here, the key and partition
							// equalities included.
							filters.Add(new ServiceFilter(left.E, value, comparison, left.h, previousOperator, nextOperator) { Items = right.tk().u(typeof(string)) });
							return true;
						}
						// Formulas other than expr or a built-in fall through to return false.
						if (sqlCriteria.GetLeft() is SqlFormulaColumn)
						{
							SqlFormulaColumn sqlFormulaColumn = (SqlFormulaColumn)sqlCriteria.GetLeft();
							// A formula named expr becomes a filter whose field is built by
							// BuildExpression; its right side is cast to a literal.
							if (FS.SG(sqlFormulaColumn.GetColumnName(), "expr"))
							{
								string parameterStr = BuildExpression(sqlCriteria);
								string value = ((SqlValueExpression)sqlCriteria.GetRight()).GetParameterValueAsString();
								filters.Add(new ServiceFilter(parameterStr, value, comparison, left.h, previousOperator, nextOperator));
								return true;
							}
							if (OperationBase.i().ContainsKey(sqlFormulaColumn.GetColumnName().ToLower()))
							{
								// Built-in functions are translated by QueryTranslator.X against
								// the table alias, or C when the table has none, and get a
								// BUILTIN: prefix; under PREDICT TRUE the value is empty.
								string aliasName = "C";
								SqlTable table = statement.GetTable();
								if (table.HasAlias())
								{
									aliasName = table.GetAlias();
								}
								string expressionValue = "BUILTIN:" + QueryTranslator.X(sqlFormulaColumn, "", false, tableSchema, aliasName, true, new AQc(), new AQc());
								string value = (sqlCriteria.GetCustomOp() == null || !sqlCriteria.GetCustomOp().Equals("PREDICT TRUE")) ? ((SqlValueExpression)sqlCriteria.GetRight()).GetParameterValueAsString() : "";
								filters.Add(new ServiceFilter(expressionValue, value, comparison, (ColumnInfo)null, previousOperator, nextOperator));
								return true;
							}
						}
						else
						{
							// A left side that is neither a mapped column nor a formula stops the
							// statement.
							throw BBB.i("500", "Filter not supported. Please check the submitted fields.", new object[0]);
						}
					}
					catch (Nc ex)
					{
						string message = FS.rP(ex);
						// An Unrecognized column error becomes a filter built from the raw texts
						// of both sides with no column info. Any other Nc is swallowed and T
						// returns false.
						if (message.StartsWith("Unrecognized column"))
						{
							SqlExpression leftExpression = ((SqlCriteria)expression).GetLeft();
							SqlExpression rightExpression = ((SqlCriteria)expression).GetRight();
							string leftText = (!(leftExpression is SqlGeneralColumn)) ? leftExpression.Evaluate().GetValueAsString("") : ((SqlGeneralColumn)leftExpression).GetColumnName();
							string rightText = (!(rightExpression is SqlGeneralColumn)) ? rightExpression.Evaluate().GetValueAsString("") : ((SqlGeneralColumn)rightExpression).GetColumnName();
							filters.Add(new ServiceFilter(leftText, rightText, comparison, (ColumnInfo)null, previousOperator, nextOperator));
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Decides whether a select-list column can be served and adds it to columns; aggregates
		/// also set isAggregate.
		/// </summary>
		public bool P(SqlColumn column)
		{
			if (column is SqlFormulaColumn)
			{
				if (isRawJson)
				{
					return false;
				}
				bool supported = false;
				string columnName = column.GetColumnName();
				string alias = column.GetAlias();
				// Built-in functions return early, before the parameter check.
				if (OperationBase.i().ContainsKey(columnName.ToLower()))
				{
					columns.Add(new Gd(alias, column));
					return true;
				}
				if (FS.z(columnName.ToLower(), "udf.", true))
				{
					columns.Add(new Gd(alias, column));
					supported = true;
				}
				if (FS.SG("COUNT", columnName) || FS.SG("COUNT_BIG", columnName))
				{
					columns.Add(new Gd(alias, column));
					supported = (isAggregate = true);
				}
				if (FS.SG("MAX", columnName))
				{
					columns.Add(new Gd(alias, column));
					supported = (isAggregate = true);
				}
				if (FS.SG("MIN", columnName))
				{
					columns.Add(new Gd(alias, column));
					supported = (isAggregate = true);
				}
				if (FS.SG("SUM", columnName))
				{
					columns.Add(new Gd(alias, column));
					supported = (isAggregate = true);
				}
				// AVG, COUNT_DISTINCT, STDEV, STDEVP and VAR are refused without being added, as
				// is any formula name not matched above.
				if (FS.SG("AVG", columnName))
				{
					supported = false;
				}
				if (FS.SG("COUNT_DISTINCT", columnName))
				{
					supported = false;
				}
				if (FS.SG("STDEV", columnName))
				{
					supported = false;
				}
				if (FS.SG("STDEVP", columnName))
				{
					supported = false;
				}
				if (FS.SG("VAR", columnName))
				{
					supported = false;
				}
				// A formula already added above stays in columns even when HasSimpleParameters
				// rejects it and P returns false.
				return supported && HasSimpleParameters((SqlFormulaColumn)column);
			}
			if (column is SqlSubQueryColumn)
			{
				return false;
			}
			if (column is SqlOperationColumn)
			{
				return false;
			}
			if (column is SqlConstantColumn)
			{
				return false;
			}
			if (column is SqlGeneralColumn)
			{
				SqlGeneralColumn sqlGeneralColumn = (SqlGeneralColumn)column;
				// In raw JSON mode, naming JsonData replaces all columns chosen so far with one *
				// entry and keeps its alias for be. Once selectAll is set, later columns return
				// true without being added.
				if (isRawJson)
				{
					if (!(column is SqlWildcardColumn)) tableSchema.J(sqlGeneralColumn.GetColumnName());
					if (FS.SG(column.GetColumnName(), "JsonData"))
					{
						columns.Clear();
						columns.Add(new Gd("*", column));
						selectAll = true;
						jsonAlias = column.GetAlias();
					}
					if (selectAll)
					{
						return true;
					}
				}
				columns.Add(new Gd(sqlGeneralColumn.GetColumnName(), column));
				return true;
			}
			return false;
		}

		public bool z()
		{
			bool result = isQuery;
			return result;
		}

		/// <summary>
		/// Runs the parse for the statement type and sets httpMethod. ParseSelect picks the method
		/// for SELECT; INSERT gets POST, UPDATE gets PUT, and any other type gets DELETE.
		/// </summary>
		public void bh()
		{
			if (statementType == StatementType.SELECT)
			{
				ParseSelect();
				return;
			}
			if (statementType == StatementType.INSERT)
			{
				ParseInsert();
				httpMethod = "POST";
				return;
			}
			ParseUpdateOrDelete();
			// For UPDATE and DELETE, a rejected statement throws inside ParseUpdateOrDelete before
			// httpMethod is assigned.
			if (statementType == StatementType.UPDATE)
			{
				httpMethod = "PUT";
			}
			else
			{
				httpMethod = "DELETE";
			}
		}

		public string bb()
		{
			string result = httpMethod;
			return result;
		}

		public bool bN()
		{
			bool result = selectAll;
			return result;
		}

		public string bP()
		{
			string result = requestBody;
			return result;
		}

		public void N(string columnName)
		{
			partitionKeyColumn = columnName;
		}

		/// <summary>
		/// Sets the key directly; a partition column value met later in L then counts as a second
		/// key.
		/// </summary>
		public void i(string value, ColumnInfo column)
		{
			GN key = new GN(value, column);
			partitionKey = key;
		}

		public void V(string format)
		{
			dateFormat = format;
		}

		/// <summary>
		/// Reports a partition column that is configured but has no key value, for example after
		/// ParseSelect dropped the key for an aggregate.
		/// </summary>
		public bool bj()
		{
			bool result = !FS.iS(partitionKeyColumn) && partitionKey == null;
			return result;
		}

		/// <summary>
		/// Adds a GROUP BY column. Raw JSON tables and non-column expressions throw, so the method
		/// never returns false.
		/// </summary>
		public bool o(SqlExpression expression)
		{
			if (expression is SqlGeneralColumn && !isRawJson)
			{
				groupByColumns.Add(new Gd(((SqlGeneralColumn)expression).GetColumnName(), (SqlColumn)(object)expression));
			}
			else
			{
				throw BBB.i("500", "Currently only normal columns are allowed in GROUP BY clause.", new object[0]);
			}
			return true;
		}

		public bool bf()
		{
			bool result = hasGroupBy;
			return result;
		}

		public void K(bool value)
		{
			convertValues = value;
		}

		public AQc bv()
		{
			AQc result = deleteKeys;
			return result;
		}

		public bool bR()
		{
			bool result = isRawJson;
			return result;
		}

		public string be()
		{
			string result = FS.Sa(jsonAlias, "JsonData");
			return result;
		}

		/// <summary>
		/// Clears per-statement state for reuse; no partition keys are assumed until a new parse
		/// finds them.
		/// </summary>
		public void bG()
		{
			columns.Clear();
			filters.Clear();
			groupByColumns.Clear();
			// Only per-statement results are cleared. statementType, partitionKeyColumn,
			// dateFormat, convertValues, useRid, storedText, jsonAlias, orDepth and keyFilter
			// stay, and the statement is nulled, so i(statement) must come before the next bh.
			statement = null;
			isQuery = false;
			selectAll = false;
			hasMultiplePartitionKeys = false;
			httpMethod = null;
			limit = -1;
			documentId = null;
			requestBody = null;
			partitionKey = null;
			isAggregate = false;
			hasGroupBy = false;
			deleteKeys = new AQc();
		}

		public void i(SqlStatement newStatement)
		{
			statement = newStatement;
		}

		public string by()
		{
			string result = storedText;
			return result;
		}

		public void q(string value)
		{
			storedText = value;
		}

		public void J(bool value)
		{
			useRid = value;
		}
	}
}
