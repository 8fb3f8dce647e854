using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace MongoSqlBridge {
	/// <summary>
	/// Writes a statement (uX, SetStatement) as MongoDB request documents: the command (BuildCommandBytes, for
	/// OP_MSG, with "$db"), the query (LN) and the fields (LC) of a legacy query. A WHERE clause becomes a filter
	/// ($and, $or, $eq, $gt, $gte, $lt, $lte, $in, $regex for LIKE; <> and NOT as $not on a field that is $ne null),
	/// ORDER BY a sort, LIMIT and OFFSET the limit and skip, the columns a projection.
	/// </summary>
	internal abstract class ExtraFieldWriter {
		/// <summary>The bytes of an empty document.</summary>
		public static readonly byte[] EmptyDocument = { 5, 0, 0, 0, 0 };

		protected readonly IDataConnection Connection;
		protected readonly ScriptWriter Errors;
		protected SqlStatement Statement;
		/// <summary>The result's columns, by which an ORDER BY alias or position is read (none: the names as written).</summary>
		public ColumnInfo[] Columns;

		protected ExtraFieldWriter(IDataConnection connection, CommandContext context, ScriptWriter errors) {
			Connection = connection;
			QueryOptions = context;
			Errors = errors ?? new ScriptWriter();
		}

		/// <summary>The connection's settings.</summary>
		protected CommandContext QueryOptions { get; }

		public void uX(SqlStatement statement) {
			Statement = statement;
		}

		public void SetStatement(SqlStatement statement) {
			Statement = statement;
		}

		/// <summary>The query document (the command document where the request is a command).</summary>
		public virtual byte[] LN() {
			return BuildCommandBytes();
		}

		/// <summary>The fields document of a legacy query.</summary>
		public virtual byte[] LC() {
			BsonWriter writer = new BsonWriter(Errors);
			writer.StartDocument();
			WriteProjection(writer);
			writer.EndDocument();
			return writer.ToArray();
		}

		/// <summary>The command document: a find of the statement's table.</summary>
		protected internal virtual byte[] BuildCommandBytes() {
			BsonWriter writer = new BsonWriter(Errors);
			writer.StartDocument();
			writer.StartElement("find", 2);
			writer.WriteValue(Collection());
			writer.EndElement();
			writer.StartElement("filter", 3);
			WriteFilter(writer);
			writer.EndElement();
			if (HasProjection()) {
				writer.StartElement("projection", 3);
				WriteProjection(writer);
				writer.EndElement();
			}
			WriteSortSkipLimit(writer);
			if (QueryOptions.BatchSize > 0) {
				writer.StartElement("batchSize", 16);
				writer.WriteValue(QueryOptions.BatchSize);
				writer.EndElement();
			}
			WriteCommonFields(writer);
			WriteExtraFields(writer);
			if (!StringHelper.IsNullOrEmpty(QueryOptions.ReadPreferenceMode)) {
				WriteReadPreference(writer, QueryOptions.ReadPreferenceMode, QueryOptions.ReadPreferenceTags);
			}
			writer.EndDocument();
			return writer.ToArray();
		}

		/// <summary>The collection the statement names.</summary>
		protected virtual string Collection() {
			return Statement.GetTableName();
		}

		/// <summary>The database of the request ("$db").</summary>
		protected internal void WriteCommonFields(BsonWriter writer) {
			SqlTable table = Statement == null ? null : Statement.GetTable();
			writer.StartElement("$db", 2);
			writer.WriteValue(table != null && table.GetSchema() != null ? table.GetSchema() : QueryOptions.Database);
			writer.EndElement();
		}

		/// <summary>The fields the connection adds to every request: none beyond "$db".</summary>
		protected internal void WriteExtraFields(BsonWriter writer) {
		}

		/// <summary>"$readPreference" with its mode and tags ("name:value,...").</summary>
		public static void WriteReadPreference(BsonWriter writer, string mode, string tags) {
			writer.StartElement("$readPreference", 3);
			writer.StartElement("mode", 2);
			writer.WriteValue(mode);
			writer.EndElement();
			if (!StringHelper.IsNullOrEmpty(tags)) {
				writer.StartElement("tags", 4);
				writer.StartElement("0", 3);
				foreach (string pair in StringHelper.rb(tags, ",")) {
					int colon = pair.IndexOf(':');
					if (colon > 0) {
						writer.StartElement(pair.Substring(0, colon).Trim(), 2);
						writer.WriteValue(pair.Substring(colon + 1).Trim());
						writer.EndElement();
					}
				}
				writer.EndElement();
				writer.EndElement();
			}
			writer.EndElement();
		}

		public static void O(BsonWriter writer, string mode, string tags) {
			WriteReadPreference(writer, mode, tags);
		}

		/// <summary>The WHERE clause as filter fields.</summary>
		protected void WriteFilter(BsonWriter writer) {
			SqlConditionNode criteria = Statement == null ? null : Statement.GetCriteria();
			if (criteria != null) {
				dateColumns = DateColumns();
				WriteCondition(writer, criteria, false);
			}
		}

		/// <summary>The table's date columns, read with a WHERE or for the first value that reads as a date: text compared with them or set into them is sent as a date.</summary>
		private HashSet<string> dateColumns;

		private HashSet<string> KnownDateColumns() {
			if (dateColumns == null) {
				try {
					dateColumns = DateColumns();
				} catch (NotFoundException) {
					// a collection that an INSERT makes has no columns yet
					dateColumns = new HashSet<string>();
				}
			}
			return dateColumns;
		}

		private HashSet<string> DateColumns() {
			HashSet<string> names = new HashSet<string>();
			foreach (ColumnInfo info in Connection.GetColumns(null, Statement.GetTable().GetSchema(), Statement.GetTableName())) {
				if (info.GetDataType() == (int)System.Data.DbType.DateTime || info.GetDataType() == (int)System.Data.DbType.Date) {
					names.Add(info.GetColumnName());
				}
			}
			return names;
		}

		/// <summary>The condition, or under a NOT (not) its negation: AND and OR swapped, each comparison negated on a non-null field.</summary>
		private void WriteCondition(BsonWriter writer, SqlExpression node, bool not) {
			if (node is SqlCondition) {
				SqlCondition condition = (SqlCondition)node;
				writer.StartElement((condition.GetLogicOp() == SqlLogicalOperator.Or) != not ? "$or" : "$and", 4);
				writer.StartElement("0", 3);
				WriteCondition(writer, condition.GetLeft(), not);
				writer.EndElement();
				writer.StartElement("1", 3);
				WriteCondition(writer, condition.GetRight(), not);
				writer.EndElement();
				writer.EndElement();
			} else if (node is SqlConditionNot) {
				WriteCondition(writer, ((SqlConditionNot)node).GetCondition(), !not);
			} else if (node is SqlCriteria) {
				WriteCriteria(writer, (SqlCriteria)node, not);
			} else {
				throw new UnsupportedException("The condition '" + node + "' can't be sent to MongoDB.");
			}
		}

		private void WriteCriteria(BsonWriter writer, SqlCriteria criteria, bool not) {
			SqlGeneralColumn column = criteria.GetLeft() as SqlGeneralColumn;
			if (column == null) {
				throw new UnsupportedException("Only a column can be compared in a filter sent to MongoDB.");
			}
			string name = column.GetColumnName();
			SqlExpression right = criteria.GetRight();
			writer.StartElement(name, 3);
			ComparisonType op = criteria.GetOperator();
			if (op == ComparisonType.NOT_EQUAL || op == ComparisonType.NOT_IN) {
				op = op == ComparisonType.NOT_IN ? ComparisonType.IN : ComparisonType.EQUAL;
				not = !not;
			}
			if (op != ComparisonType.IS && op != ComparisonType.IS_NOT && HasNull(right)) {
				throw new UnsupportedException("The condition '" + criteria + "' compares with NULL, which no value equals; MongoDB would match missing and null fields: write IS NULL.");
			}
			if (not && op != ComparisonType.IS && op != ComparisonType.IS_NOT) {
				writer.StartElement("$ne", 10);
				writer.EndElement();
			}
			if (not) {
				writer.StartElement("$not", 3);
			}
			switch (op) {
			case ComparisonType.EQUAL:
				WriteOperand(writer, "$eq", name, right);
				break;
			case ComparisonType.BIGGER:
				WriteOperand(writer, "$gt", name, right);
				break;
			case ComparisonType.BIGGER_EQUAL:
				WriteOperand(writer, "$gte", name, right);
				break;
			case ComparisonType.SMALLER:
				WriteOperand(writer, "$lt", name, right);
				break;
			case ComparisonType.SMALLER_EQUAL:
				WriteOperand(writer, "$lte", name, right);
				break;
			case ComparisonType.IS:
				writer.StartElement("$eq", 10);
				writer.EndElement();
				break;
			case ComparisonType.IS_NOT:
				writer.StartElement("$ne", 10);
				writer.EndElement();
				break;
			case ComparisonType.LIKE:
				writer.StartElement("$regex", 2);
				writer.WriteValue(LikeRegex(Literal(right).Evaluate().GetValueAsString(""), criteria.GetEscape() == null ? null : Literal(criteria.GetEscape()).Evaluate().GetValueAsString("")));
				writer.EndElement();
				writer.StartElement("$options", 2);
				writer.WriteValue("s");
				writer.EndElement();
				break;
			case ComparisonType.IN:
				writer.StartElement("$in", 4);
				int index = 0;
				foreach (SqlExpression item in ((SqlExpressionList)right).GetExprList()) {
					WriteValue(writer, (index++).ToString(CultureInfo.InvariantCulture), name, item);
				}
				writer.EndElement();
				break;
			default:
				throw new UnsupportedException("The operator " + criteria.GetOperator() + " can't be sent to MongoDB.");
			}
			if (not) {
				writer.EndElement();
			}
			writer.EndElement();
		}

		/// <summary>A LIKE pattern as an anchored regular expression: % any text, _ one character, the escape character's next character as itself.</summary>
		private static string LikeRegex(string pattern, string escape) {
			StringBuilder regex = new StringBuilder("^");
			for (int i = 0; i < pattern.Length; i++) {
				char c = pattern[i];
				bool escaped = !string.IsNullOrEmpty(escape) && c == escape[0] && i + 1 < pattern.Length;
				regex.Append(escaped ? Regex.Escape(pattern[++i].ToString()) : c == '%' ? ".*" : c == '_' ? "." : Regex.Escape(c.ToString()));
			}
			return regex.Append('$').ToString();
		}

		/// <summary>Whether the value, or an item of the list, is NULL.</summary>
		private static bool HasNull(SqlExpression right) {
			if (right is SqlExpressionList) {
				foreach (SqlExpression item in ((SqlExpressionList)right).GetExprList()) {
					if (HasNull(item)) {
						return true;
					}
				}
				return false;
			}
			return Literal(right).Evaluate().GetValueType() == SqlValueType.NULL;
		}

		/// <summary>The expression, where it has a value without a row (a literal, a bound parameter, an operation of those); else refused.</summary>
		private static SqlExpression Literal(SqlExpression expression) {
			if (!expression.IsEvaluatable()) {
				throw new UnsupportedException("Only a literal value can be sent to MongoDB, not '" + expression + "'.");
			}
			return expression;
		}

		private void WriteOperand(BsonWriter writer, string op, string column, SqlExpression value) {
			WriteValue(writer, op, column, value);
		}

		/// <summary>A value of the statement as a BSON element (an "_id" of 24 hex digits as an ObjectId).</summary>
		protected void WriteValue(BsonWriter writer, string name, string column, SqlExpression expression) {
			SqlValue value = Literal(expression).Evaluate();
			string text = value.GetValueAsString(null);
			switch (value.GetValueType()) {
			case SqlValueType.NULL:
				writer.StartElement(name, 10);
				break;
			case SqlValueType.BOOLEAN:
				writer.StartElement(name, 8);
				writer.WriteValue(text);
				break;
			case SqlValueType.NUMBER:
			case SqlValueType.INTEGER:
			case SqlValueType.LONG:
			case SqlValueType.SHORT:
			case SqlValueType.DECIMAL:
			case SqlValueType.FLOAT: {
				long whole;
				if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole)) {
					writer.StartElement(name, whole >= int.MinValue && whole <= int.MaxValue ? 16 : 18);
					writer.WriteValue(whole);
				} else {
					writer.StartElement(name, 1);
					writer.WriteValue(text);
				}
				break;
			}
			case SqlValueType.DATETIME:
				writer.StartElement(name, 9);
				writer.WriteValue(text);
				break;
			default:
				bool objectId = column == "_id" && text != null && Regex.IsMatch(text, "^[0-9a-fA-F]{24}$");
				DateTime when;
				bool date = DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out when) && KnownDateColumns().Contains(column);
				writer.StartElement(name, objectId ? 7 : date ? 9 : 2);
				writer.WriteValue(text);
				break;
			}
			writer.EndElement();
		}

		private bool HasProjection() {
			if (Statement == null || Statement.GetColumns() == null || Statement.GetColumns().Size() == 0) {
				return false;
			}
			foreach (SqlColumn column in Statement.GetColumns()) {
				if (!(column is SqlGeneralColumn) || column is SqlWildcardColumn || column is SqlFormulaColumn) {
					return false;
				}
			}
			return true;
		}

		/// <summary>The statement's plain columns as a projection (nothing for "*" or functions).</summary>
		protected void WriteProjection(BsonWriter writer) {
			if (!HasProjection()) {
				return;
			}
			foreach (SqlColumn column in Statement.GetColumns()) {
				writer.StartElement(column.GetColumnName(), 16);
				writer.WriteValue(1);
				writer.EndElement();
			}
		}

		/// <summary>ORDER BY, OFFSET and LIMIT of a query.</summary>
		protected void WriteSortSkipLimit(BsonWriter writer) {
			SqlQueryStatement query = Statement as SqlQueryStatement;
			if (query == null) {
				return;
			}
			WriteSort(writer, query, "sort");
			if (query.GetOffset() > 0) {
				writer.StartElement("skip", 16);
				writer.WriteValue(query.GetOffset());
				writer.EndElement();
			}
			if (query.GetLimit() > 0) {
				writer.StartElement("limit", 16);
				writer.WriteValue(query.GetLimit());
				writer.EndElement();
			}
		}

		/// <summary>ORDER BY as the element of the name ("sort" of a find, "$orderby" of a legacy query).</summary>
		protected void WriteSort(BsonWriter writer, SqlQueryStatement query, string name) {
			SqlCollection<SqlOrderSpec> order = query.GetOrderBy();
			if (order != null && order.Size() > 0) {
				writer.StartElement(name, 3);
				foreach (SqlOrderSpec spec in order) {
					writer.StartElement(SortField(spec), 16);
					writer.WriteValue(spec.GetOrder() == SortOrder.Desc ? -1 : 1);
					writer.EndElement();
				}
				writer.EndElement();
			}
		}

		/// <summary>The field an ORDER BY item sorts by: a position or an alias of the result's columns as its column's name.</summary>
		private string SortField(SqlOrderSpec spec) {
			SqlValueExpression position = spec.GetExpr() as SqlValueExpression;
			if (Columns != null && position != null && position.GetValue().GetValueType() == SqlValueType.NUMBER) {
				int index = position.GetValue().GetValueAsInt(0);
				if (index < 1 || index > Columns.Length) {
					throw new UnsupportedException("ORDER BY " + index + " is not a position of the select list.");
				}
				return Columns[index - 1].GetColumnName();
			}
			foreach (ColumnInfo column in Columns ?? new ColumnInfo[0]) {
				if (spec.GetExpr() is SqlGeneralColumn && StringHelper.lH(column.GetColumnAlias(), spec.GetResolvedColumnName())) {
					return column.GetColumnName();
				}
			}
			return spec.GetResolvedColumnName();
		}

		/// <summary>The filter alone.</summary>
		protected byte[] FilterBytes() {
			BsonWriter writer = new BsonWriter(Errors);
			writer.StartDocument();
			WriteFilter(writer);
			writer.EndDocument();
			return writer.ToArray();
		}
	}

	/// <summary>A SELECT as a find command (the cursor path).</summary>
	internal sealed class ProjectionTranslator : ExtraFieldWriter {
		public ProjectionTranslator(IDataConnection connection, CommandContext context) : base(connection, context, null) {
		}
	}

	/// <summary>A SELECT as a legacy query: the filter, with "$orderby" under "$query" where it has an ORDER BY (LN), and the fields (LC).</summary>
	internal sealed class DocumentRecordBuilder : ExtraFieldWriter {
		public DocumentRecordBuilder(IDataConnection connection, CommandContext context, ScriptWriter errors) : base(connection, context, errors) {
		}

		public override byte[] LN() {
			SqlQueryStatement query = Statement as SqlQueryStatement;
			if (query == null || query.GetOrderBy() == null || query.GetOrderBy().Size() == 0) {
				return FilterBytes();
			}
			BsonWriter writer = new BsonWriter(Errors);
			writer.StartDocument();
			writer.StartElement("$query", 3);
			WriteFilter(writer);
			writer.EndElement();
			WriteSort(writer, query, "$orderby");
			writer.EndDocument();
			return writer.ToArray();
		}
	}

	/// <summary>A COUNT as a count command, whose reply holds "n".</summary>
	internal sealed class ScalarRecordBuilder : ExtraFieldWriter {
		public ScalarRecordBuilder(IDataConnection connection, CommandContext context) : base(connection, context, null) {
		}

		protected internal override byte[] BuildCommandBytes() {
			BsonWriter writer = new BsonWriter(Errors);
			writer.StartDocument();
			writer.StartElement("count", 2);
			writer.WriteValue(Statement.GetTableName());
			writer.EndElement();
			writer.StartElement("query", 3);
			WriteFilter(writer);
			writer.EndElement();
			WriteCommonFields(writer);
			writer.EndDocument();
			return writer.ToArray();
		}
	}
}
