/*
 * Turns a parsed SQL statement into the maps the operations send. For SELECT it builds selector
 * entries keyed by paths such as selector/$and[0]/<field>/<operator>, plus the chosen columns,
 * sort keys and a partition key. INSERT and UPDATE get one FieldValue per column, and CREATE gets
 * the column definitions. w and Q must be called before U, since parsing reads the metadata and
 * separator. Translating a condition also records each filtered column in columns, so the order of
 * steps in ParseSelectStatement matters.
 */
using System;
using EvdeFen.Sql;

namespace ew220P
{
	internal class StatementParser	{
		private DateTimeValue dateValue = new DateTimeValue();
		private TableColumns metaData = null;
		/// <summary>
		/// For SELECT, U overwrites this with the criteria map, after ParseSelectStatement has used
		/// it to collect both selected and filtered columns.
		/// </summary>
		private ObjectMap columns = new ObjectMap();
		private ObjectMap selectedColumns = new ObjectMap();
		private ObjectMap sortMap = new ObjectMap();
		private char separator = StatementParser.DefaultSeparator;
		private bool isSchema = false;
		private SqlCollection<SqlColumnDefinition> columnDefinitions = new SqlCollection<SqlColumnDefinition>();
		private bool hasFormula = false;
		/// <summary>
		/// The largest cParts length seen among the selected column names.
		/// </summary>
		private int levels = 0;
		/// <summary>
		/// Set from a top-level PartitionKey equality, or from one lifted out of an AND-only branch
		/// in g.
		/// </summary>
		private String partitionKey = null;

		/// <summary>
		/// The three slots take the branch path, the field and the operator.
		/// </summary>
		private static string SelectorFormat = "selector/{0}/{1}/{2}";
		private static char DefaultSeparator = '.';
		private static char PathSeparator = '/';
		
		public void w(TableColumns metaData) {
			this.metaData = metaData;
		}

		public void Q(char separator) {
			this.separator = separator;
		}

		public ObjectMap f() {
			ObjectMap map = this.sortMap;
			return map;
		}

		public ObjectMap a() {
			ObjectMap map = this.selectedColumns;
			return map;
		}

		public ObjectMap l() {
			ObjectMap map = this.columns;
			return map;
		}

		public bool Y() {
			return isSchema;
		}

		public SqlCollection<SqlColumnDefinition> O() {
			SqlCollection<SqlColumnDefinition> definitions = this.columnDefinitions;
			return definitions;
		}

		public bool I() {
			return hasFormula;
		}
		
		public String M() {
			return this.partitionKey;
		}

		/// <summary>
		/// Only SELECT's return value (the selector criteria) is stored in columns. DELETE ignores
		/// the criteria map; it takes _id from an equality and checks its WHERE itself (DeleteOperation).
		/// </summary>
		public void U(SqlStatement statement, StatementType type) {
			if (type == StatementType.SELECT) {
				this.columns = ParseSelectStatement((SqlSelectStatement)statement);
			} else if (type == StatementType.INSERT) {
				this.columns = this.ParseColumns(statement.GetColumns());
			} else if (type == StatementType.UPDATE) {
				this.columns = this.ParseColumns(statement.GetColumns());
			} else if (type == StatementType.DELETE) {
				// The call is kept for its side effects: filtered columns go into columns, and a
				// PartitionKey equality can set partitionKey.
				g(statement.GetCriteria(), new ObjectMap(), null, false);
			} else if (type == StatementType.CREATE) {
				this.columnDefinitions = this.ParseCreateTableStatement(statement);
			}
		}
		
		public int g() {
			int count = levels;
			return count;
		}

		private SqlCollection<SqlColumnDefinition> ParseCreateTableStatement(SqlStatement statement) {
			SqlCollection<SqlColumnDefinition> definitions;
			// Any other statement yields an empty collection, and a failure while reading the
			// definitions becomes a provider error with code 500.
			if (statement is SqlCreateTableStatement) {
				try {
					definitions = ((SqlCreateTableStatement)statement).GetColumnDefinitions();
				} catch (Exception ex) {
					throw AfS.b("500", "Create table exception: " + vm.nk(ex));
				}
			} else {
				definitions = new SqlCollection<SqlColumnDefinition>();
			}
			return definitions;
		}

		private ObjectMap ParseColumns(SqlCollection<SqlColumn> sqlColumns) {
			ObjectMap parsed = new ObjectMap();
			foreach (SqlColumn sqlColumn in sqlColumns) {
				GZ value = new GZ();
				MetadataLookups.t((SqlValueExpression)sqlColumn.GetValueExpr(), value);

				FieldValue column = new FieldValue();
				column.J = sqlColumn.GetColumnName();
				column.C = value.l;

				// With metadata, the internal name is used when it is set. A column the metadata
				// does not know keeps no ColumnInfo, so it skips the DateTime step, and
				// CloudantHelpers.t later scans its text for a type.
				try {
					column.l = metaData.Y(sqlColumn.GetColumnName());
					column.J = column.l.GetExtraInfo("other:internalname");
					if (vm.ec(column.J)) {
						column.J = sqlColumn.GetColumnName();
					}
				} catch (ProviderError) {
				}

				// DateTime values are reparsed and reformatted with CloudantHelpers.C before the write.
				if (column.l != null && column.l.GetDataType() == (int)global::System.Data.DbType.DateTime) {
					this.dateValue = DateTimeValue.r(value.l, false, true);
					value.l = this.dateValue.BK(CloudantHelpers.C);
					column.C = value.l;
				}

				// Keys are lowercased field names, so "Email" is stored under "email".
				parsed.N(column.J.ToLower(), column);
			}

			ObjectMap map = parsed;
			return map;
		}

		private ObjectMap ParseSelectStatement(SqlSelectStatement statement) {

			foreach (SqlColumn sqlColumn in statement.GetColumns()) {

				// Once * is seen, later named columns are skipped: SELECT a, * collects a and sets
				// isSchema, while SELECT *, a collects nothing.
				if (sqlColumn is SqlWildcardColumn) {
					isSchema = true;
				} else if (!isSchema && sqlColumn is SqlGeneralColumn) {
					String column = CloudantHelpers.S(sqlColumn.GetColumnName(), metaData);
					String[] cParts = vm.kR(column, separator);
					if (levels < cParts.Length) {
						levels = cParts.Length;
					}
					this.columns.N(column, new FieldValue());
				} else if (sqlColumn is SqlFormulaColumn && vm.RP(sqlColumn.GetColumnName(), "document")) {
					hasFormula = true;
				}
			}

			ObjectMap criteria = new ObjectMap();
			if (statement.GetCriteria() != null) {
				g(statement.GetCriteria(), criteria, null, false);
			}

			// Taken after g has run, so the copy holds the WHERE columns as well as the selected
			// ones.
			this.selectedColumns = new ObjectMap(this.columns);

			this.ParseOrderBy(statement);

			ObjectMap result = criteria;
			return result;
		}
		
		private void ParseOrderBy(SqlQueryStatement statement) {
			// The key keeps the ORDER BY position, so ORDER BY alias, name yields only
			// sort[1]/name.
			for (int i = 0; i < statement.GetOrderBy().Size(); ++i) {
				String dir = statement.GetOrderBy().Get(i).GetOrder() == SortOrder.Asc ? "asc" : "desc";
				// Keys look like "sort[0]/name" -> "asc", one for each ORDER BY item that names a column of the table (an
				// alias or a position is left to the rows).
				if (Array.Exists(metaData.Names(), n => vm.RP(n, statement.GetOrderBy().Get(i).GetResolvedColumnName())))
				this.sortMap.N("sort[" + i + "]" + "/" + statement.GetOrderBy().Get(i).GetResolvedColumnName(), dir);
			}
		}

		/// <summary>
		/// Translates a WHERE tree into selector entries in result and reports whether all of it
		/// could be expressed. AND and OR nodes extend the path with $and or $or, with [0] for the
		/// left side and [1] for the right. A branch's entries reach result only when both sides
		/// succeed. For example, a = 1 AND b = 2 puts a under $and[0] and b under $and[1].
		/// </summary>
		public bool g(SqlConditionNode expression, ObjectMap result, String prefix, bool negated) {

			// A negated AND or OR falls through to the final else and returns false; negation is
			// absorbed only by single criteria.
			if (expression is SqlCondition && !negated) {
				SqlCondition condition = (SqlCondition)expression;
				SqlLogicalOperator condOp = condition.GetLogicOp();

				TextBuilder path = new TextBuilder();
				if (!vm.ec(prefix)) {
					path.yy(prefix).yy(StatementParser.PathSeparator);
				}
				path.yy(condOp == SqlLogicalOperator.And ? "$and" : "$or");

				ObjectMap branch = new ObjectMap();
				bool left = g(condition.GetLeft(), branch, path.ToString() +
						"[0]", negated);

				if (left) {

					String index = "[1]";

					// When the left branch was a PartitionKey test under ANDs only, it is lifted out of
					// the selector and the right side takes index [0], so no gap is left.
					if (!path.ToString().Contains("$or") && branch.ContainsKey("PartitionKey")) {
						// For PartitionKey = 'p' AND name = 'x', partitionKey becomes p and name
						// goes under $and[0].
						this.partitionKey = ((FieldValue) branch.Remove("PartitionKey")).C;
						index = "[0]";
					}

					bool right = g(condition.GetRight(), branch,
							path.ToString() + index, negated);

					if (right && !path.ToString().Contains("$or") && branch.ContainsKey("PartitionKey")) {
						this.partitionKey = ((FieldValue) branch.Remove("PartitionKey")).C;
					}
					// Under an $or path the PartitionKey entry stays in branch, so nothing is
					// merged and the condition reports false, as with PartitionKey = 'p' OR name =
					// 'x'.
					if (right && !branch.ContainsKey("PartitionKey")) {
						KeySnapshotIterator keys = branch.r();
						while (keys.yo()) {
							Object key = keys.yG();
							result.N(key, branch.l(key));
						}
					}

					return left && right && !branch.ContainsKey("PartitionKey");
				} else {
					return false;
				}
			} else if (expression is SqlConditionNot) {
				// NOT is applied by flipping the operator of the criteria underneath it (= only), not by
				// adding a $not node.
				return g(((SqlConditionNot)expression).GetCondition(), result, prefix, !negated);
			} else if (expression is SqlCriteria) {

				SqlCriteria sqlCriteria = (SqlCriteria)expression;
				ComparisonType type = sqlCriteria.GetOperator();
				String comparison = ParseComparisonType(type, negated);

				if (comparison == null) {
					return false;
				}

				GZ column = new GZ();
				GZ value = new GZ();
				ParseCriteria(sqlCriteria, column, value, metaData, type);
				// With the value on the left, as in 5 < price, type becomes MetadataLookups.TJ's
				// result for the operator written into the selector. comparison, which the checks
				// below use, keeps the original operator.
				if (!(sqlCriteria.GetLeft() is SqlGeneralColumn) && sqlCriteria.GetRight() is SqlGeneralColumn && sqlCriteria.GetLeft() is SqlValueExpression) {
					type = MetadataLookups.TJ(type);
				}

				// From here on the column name is the internal one returned by CloudantHelpers.S.
				column.Fx(CloudantHelpers.S(column.ui(), metaData));

				// Only what Cloudant compares as SQL does is sent: no dates, no LIKE with ESCAPE, and ranges on
				// numbers only; the rest is left to the rows.
				if (value.uB() == MetadataLookups.SideKind.Unresolved || column.y == null || column.y.GetDataType() == (int)global::System.Data.DbType.DateTime
						|| (comparison == "$regex" && sqlCriteria.GetEscape() != null) || ((comparison.StartsWith("$g") || comparison.StartsWith("$l")) && MetadataLookups.hd(column.y.GetDataType(), 0) != JsonValueKindCodes<JsonValueKinds>.b)) {
					return false;
				}
				// For LIKE 'j_n%' the pattern becomes (?is)^j.n.*$. Regex.Escape leaves % and _
				// alone, so the replacements still find them.
				if (comparison == "$regex") {
					// LIKE is sent as the whole-text, case-blind pattern it means: % any text, _ one character.
					value.l = "(?is)^" + global::System.Text.RegularExpressions.Regex.Escape(value.l).Replace("%", ".*").Replace("_", ".") + "$";
				}

				if (column.y != null && column.y.GetDataType() == (int)global::System.Data.DbType.Binary && value.uB() == MetadataLookups.SideKind.String) {
					// a string value cannot be matched against a binary column, so the column is treated as text
					column.y = new ColumnInfo(column.y.GetColumnName(), 16, 2000);
				}

				// A criterion with no enclosing AND or OR is placed under $and[0].
				String docComparer = prefix == null ? "$and[0]" : prefix;
				String field = vm.Mw(column.l, vm.eD(separator), vm.eD(StatementParser.DefaultSeparator));
				String selector = vm.ka(StatementParser.SelectorFormat, new String[] { docComparer, field, ParseComparisonType(type, negated) });

				// PartitionKey accepts only a single-value equality. At the top level it sets
				// partitionKey directly; inside AND or OR it is stored in result for the caller to
				// lift out.
				if (vm.Ro(column.l, "PartitionKey")) {
					if (value.X == MetadataLookups.SideKind.Array || comparison != "$eq")  {
						return false;
					}
					if (prefix == null) {
						this.partitionKey = value.l;
					} else {
						result.N("PartitionKey", new FieldValue("PartitionKey", column.y, value.l));
					}						
				} else {
					// An IN list gets one key per value with an [i] suffix, and columns gets the
					// values joined by commas. For name IN ('a','b') the keys end in $in[0] and
					// $in[1], and the column value is a,b.
					if (value.X == MetadataLookups.SideKind.Array) {
						TextBuilder sb = new TextBuilder();
						fpe<string> values = value.C;
						for (int i = 0; i < values.pA(); i++) {
							String val = values.hy(i);
							result.N(selector + "[" + i + "]", new FieldValue(selector + "[" + i + "]", column.y, val));
							sb.yy(i == 0 ? val : "," + val);
						}
						this.columns.N(column.l, new FieldValue(column.l, column.y, sb.ToString()));
					} else {
						result.N(selector, new FieldValue(selector, column.y, value.l));
						this.columns.N(column.l, new FieldValue(column.l, column.y, value.l));
					}
				}

				return true;
			} else {
				return false;
			}
		}
		
		/// <summary>
		/// When a column is compared with a value on either side, the column goes into column and
		/// the literal or list into value, whatever their order in the SQL.
		/// </summary>
		private bool ParseCriteria(SqlCriteria criteria, CriteriaSide column, CriteriaSide value,
				TableColumns meta, ComparisonType type) {
			// if left is column, right is value
			// if left is value, right is column

			if (criteria.GetLeft() is SqlGeneralColumn) {

				J((SqlGeneralColumn)criteria.GetLeft(), column, meta);

				if (criteria.GetRight() is SqlValueExpression) {
					MetadataLookups.t((SqlValueExpression) criteria.GetRight(), value);
				} else if (criteria.GetRight() is SqlExpressionList) {
					MetadataLookups.hP((SqlExpressionList) criteria.GetRight(), value);
				}

			} else if (criteria.GetRight() is SqlGeneralColumn && criteria.GetLeft() is SqlValueExpression) {

				J((SqlGeneralColumn)criteria.GetRight(), column, meta);
				MetadataLookups.t((SqlValueExpression) criteria.GetLeft(), value);
				MetadataLookups.TJ(type);
			}

			return column.uB() != MetadataLookups.SideKind.Unresolved && value.uB() != MetadataLookups.SideKind.Unresolved;
		}
		
		/// <summary>
		/// Marks the side as a column name; a failing metadata lookup is swallowed, leaving only
		/// the name set.
		/// </summary>
		public static CriteriaSide J(SqlGeneralColumn sqlColumn, CriteriaSide column, TableColumns meta)
			{
			column.FF(MetadataLookups.SideKind.ColumnName);
			column.Fx(sqlColumn.GetColumnName());

			try {
				ColumnInfo info = MetadataLookups.M(sqlColumn.GetColumnName(), meta);
				column.Fu(info);
			} catch (Exception) {
			}

			CriteriaSide result = column;
			return result;
		}

		/// <summary>
		/// Returns null for a comparison that cannot be expressed. NOT with any but = is such a case, and
		/// any null here makes the criteria unsupported.
		/// </summary>
		private String ParseComparisonType(ComparisonType type, bool negated) {
			if (negated && ComparisonType.EQUAL != type) {
				return null;
			}
			// NOT_EQUAL and a negated EQUAL both map to $ne, and any operator not listed here
			// returns null.
			if (ComparisonType.EQUAL == type) {
				if (negated) {
					return "$ne";
				} else {
					return "$eq";
				}
			} else if (ComparisonType.BIGGER_EQUAL == type) {
				return "$gte";
			} else if (ComparisonType.BIGGER == type) {
				return "$gt";
			} else if (ComparisonType.SMALLER_EQUAL == type) {
				return "$lte";
			} else if (ComparisonType.SMALLER == type) {
				return "$lt";
			} else if (ComparisonType.NOT_EQUAL == type) {
				return "$ne";
			} else if (ComparisonType.LIKE == type) {
				if (negated) {
					return null;
				} else {
					return "$regex";
				}
			} else if (type == ComparisonType.IN) {
				return "$in";
			} else if (type == ComparisonType.NOT_IN) {
				return "$nin";
			} else {
				return null;
			}
		}
		
	}}
