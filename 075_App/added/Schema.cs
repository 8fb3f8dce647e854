namespace App.Sorting {
	using System;
	using System.Collections.Generic;
	using System.Data;

	using EvdeFen.Sql;

	/// <summary>
	/// A table of the provider: its information (with its extra information, such as the path of its rows in the
	/// service's answer, "other:xpath") and its columns (I).
	/// </summary>
	internal class SearchTable {
		private readonly TableInfo info;
		private readonly ColumnInfo[] columns;

		public SearchTable(TableInfo info, ColumnInfo[] columns) {
			this.info = info;
			this.columns = columns;
		}

		public TableInfo Info {
			get { return info; }
		}

		public ColumnInfo[] I() {
			return columns;
		}

		public string[] ListExtraInfoNames() {
			return info.ListExtraInfoNames();
		}

		public string GetExtraInfo(string name) {
			return info.GetExtraInfo(name);
		}
	}

	/// <summary>
	/// The provider's tables: WebSearch and ImageSearch (the Custom Search JSON API's results, one row per item of
	/// its "items"). The filter columns (SearchAttributeMap) go into the request; the others are read from the item
	/// at their path ("other:xpath"). The part ships no table definitions, so they are given here.
	/// </summary>
	internal static class SearchTables {
		private const string Catalog = "CData";
		private const string Schema = "GoogleSearch";

		private static readonly string[] FilterColumns = {
			"SearchTerms", "TraditionalChineseSearch", "CountryRestrictions", "Date", "FileType", "DuplicateFilter",
			"Geolocation", "UserInterfaceLanguage", "ImageColorType", "ImageDominantColor", "ImageSize", "ImageType",
			"LinkSite", "LanguageRestrictions", "RelatedSite", "Rights", "SearchSafety", "Site", "SearchType"
		};

		private static readonly string[] WebColumns = {
			"Title", "title", "Link", "link", "DisplayLink", "displayLink", "Snippet", "snippet", "HtmlSnippet", "htmlSnippet",
			"FormattedUrl", "formattedUrl", "Mime", "mime", "FileFormat", "fileFormat"
		};

		private static readonly string[] ImageColumns = {
			"Title", "title", "Link", "link", "DisplayLink", "displayLink", "Snippet", "snippet", "Mime", "mime",
			"ContextLink", "image/contextLink", "Height", "image/height", "Width", "image/width", "ByteSize", "image/byteSize",
			"ThumbnailLink", "image/thumbnailLink"
		};

		internal static readonly SearchTable[] Tables = { Build("WebSearch", WebColumns), Build("ImageSearch", ImageColumns) };

		private static SearchTable Build(string name, string[] readColumns) {
			List<ColumnInfo> columns = new List<ColumnInfo>();
			for (int i = 0; i < readColumns.Length; i += 2) {
				columns.Add(new ColumnInfo(columns.Count, Catalog, Schema, name, readColumns[i], (int)(Array.IndexOf(new[] { "Height", "Width", "ByteSize" }, readColumns[i]) >= 0 ? DbType.Int32 : DbType.String), 2000, 0, 0,
					false, true, false, true, true, false, false, null, null, new List<string> { "other:xpath", readColumns[i + 1] }));
			}
			foreach (string filter in FilterColumns) {
				columns.Add(new ColumnInfo(columns.Count, Catalog, Schema, name, filter, (int)(Switch(name, filter) ? DbType.Boolean : DbType.String), 2000, 0, 0,
					false, true, false, true, true, false, false, null, null, new List<string> { "other:filteronly", "true" }));
			}
			TableInfo info = new TableInfo(Catalog, Schema, name, "TABLE", null, null, false, new List<string> { "other:xpath", "/json/items" });
			return new SearchTable(info, columns.ToArray());
		}

		/// <summary>Whether the search attribute map makes the filter a switch sent as 1 or 0 (other:integerboolean).</summary>
		private static bool Switch(string table, string filter) {
			SearchAttributeMap.Initialize();
			StringMap<string, string> attributes = SearchAttributeMap.TableAttributeMap.F(table.ToLower()).F(filter);
			return attributes != null && attributes.F("other:integerboolean") == "true";
		}
	}

	/// <summary>
	/// Reads the provider's tables and the statement's parts: L finds a table, V a column of it, t and z read a side
	/// of a comparison, s puts a column's attribute into a request's input.
	/// </summary>
	internal static class DataTypeMapper {
		internal enum OperandKind {
			NONE,
			USER,
			VALUE
		}

		public static SearchTable L(IDataConnection connection, string table) {
			foreach (SearchTable found in SearchTables.Tables) {
				if (FeatureChecker.gS(found.Info.GetTableName(), table)) {
					return found;
				}
			}
			throw new GoogleSheetsException("500", "The table " + table + " does not exist.");
		}

		public static ColumnInfo V(string column, SearchTable table) {
			foreach (ColumnInfo found in table.I()) {
				if (FeatureChecker.gS(found.GetColumnName(), column)) {
					return found;
				}
			}
			throw new GoogleSheetsException("500", "The column " + column + " does not exist in the table " + table.Info.GetTableName() + ".");
		}

		/// <summary>
		/// A column side: the table's column (its name as nameAttribute gives it, else its own name).
		/// </summary>
		public static ComparisonOperand t(SqlGeneralColumn column, ComparisonOperand side, SearchTable table, string nameAttribute) {
			side.E = V(column.GetColumnName(), table);
			side.d = FeatureChecker.gC(side.E.GetExtraInfo(nameAttribute), side.E.GetColumnName());
			side.k = OperandKind.USER;
			return side;
		}

		/// <summary>
		/// A value side: the value (a parameter's value) as text.
		/// </summary>
		public static ComparisonOperand z(SqlValueExpression value, ComparisonOperand side) {
			side.d = value.IsParameter() ? value.GetParameterValueAsString() : value.GetValue().ToString();
			side.k = OperandKind.VALUE;
			return side;
		}

		/// <summary>
		/// Adds the column's name ("columnnames") and its attribute (else defaultValue) to the input.
		/// </summary>
		public static void s(string attribute, FeedEntry input, ColumnInfo column, string defaultValue) {
			input.vR("columnnames", column.GetColumnName());
			input.vR(attribute, column.GetExtraInfo(attribute) ?? defaultValue);
		}

		public static int ConvertBehavior(CommandBehavior behavior) {
			return (int)behavior;
		}

		public static DbType ToDbType(Type type) {
			if (type == null || type == typeof(string)) return DbType.String;
			if (type == typeof(int)) return DbType.Int32;
			if (type == typeof(long)) return DbType.Int64;
			if (type == typeof(short)) return DbType.Int16;
			if (type == typeof(bool)) return DbType.Boolean;
			if (type == typeof(DateTime) || type == typeof(DateTimeValue)) return DbType.DateTime;
			if (type == typeof(decimal)) return DbType.Decimal;
			if (type == typeof(double)) return DbType.Double;
			if (type == typeof(float)) return DbType.Single;
			if (type == typeof(byte[])) return DbType.Binary;
			if (type == typeof(Guid)) return DbType.Guid;
			return DbType.Object;
		}

		public static DbType FromDataType(int dataType) {
			return (DbType)dataType;
		}
	}

	/// <summary>
	/// The provider's query evaluation (DbOptions.QueryEvaluation): a query on one table whose criteria and formula
	/// columns the service takes (CanPushDownExpression, CanPushDownColumn) runs as a whole; otherwise the result is
	/// partial, with the elements it cannot run.
	/// </summary>
	internal class QueryEvaluationBase : IQueryEvaluation {
		/// <summary>The criteria the service takes (DbOptions.SQLCapabilityCriteria): the comparisons of its filters.</summary>
		public static readonly string[] d = { "=", "!=", "<>", ">", "<", ">=", "<=", "AND", "OR" };

		protected internal IDataConnection bky;

		public IQueryEvaluationResult CanExecute(SQLQuery query) {
			SqlQueryStatement statement = query.GetQuery().GetStatement() as SqlQueryStatement;
			if (statement == null) {
				return new Result(query, new ItemList<object>());
			}
			return EvaluateQuery(statement);
		}

		public IQueryEvaluationResult CanExecuteCUD(SQLQuery query) {
			return new Result(query, new ItemList<object>());
		}

		public IDataConnection GetConnection() {
			return bky;
		}

		public void SetConnection(IDataConnection connection) {
			bky = connection;
		}

		protected internal virtual IQueryEvaluationResult EvaluateQuery(SqlQueryStatement root) {
			DataTypeMapper.L(bky, root.GetTableName());
			ItemList<object> unsupported = new ItemList<object>();
			if (root.GetCriteria() != null && !CriteriaPushDown(root.GetCriteria())) {
				unsupported.Add(root.GetCriteria());
			}
			foreach (SqlColumn column in root.GetColumns()) {
				if (column is SqlFormulaColumn && !CanPushDownColumn(column)) {
					unsupported.Add(column);
				}
			}
			return new Result(new SQLQuery(new SqlParser(root), 0), unsupported);
		}

		/// <summary>Whether the service takes each comparison of the criteria (its left side asked).</summary>
		private bool CriteriaPushDown(SqlConditionNode node) {
			SqlCondition condition = node as SqlCondition;
			if (condition != null) {
				return CriteriaPushDown(condition.GetLeft()) && CriteriaPushDown(condition.GetRight());
			}
			SqlCriteria criteria = node as SqlCriteria;
			return criteria == null || CanPushDownExpression(criteria.GetLeft());
		}

		protected internal virtual bool CanPushDownExpression(SqlExpression exp) {
			return true;
		}

		protected internal virtual bool CanPushDownColumn(SqlColumn c) {
			return true;
		}

		private sealed class Result : IQueryEvaluationResult {
			private readonly SQLQuery query;
			private readonly ItemList<object> unsupported;

			public Result(SQLQuery query, ItemList<object> unsupported) {
				this.query = query;
				this.unsupported = unsupported;
			}

			public ResultInfo GetResultInfo() {
				return unsupported.Size() == 0 ? ResultInfo.Complete : ResultInfo.Partial;
			}

			public SQLQuery GetExecutableQuery() {
				return query;
			}

			public ItemList<object> GetUnsupportedElements() {
				return unsupported;
			}

			public KeyValueMap<OperationRank, ItemList<object>> GetUnsupportedOperations() {
				return new KeyValueMap<OperationRank, ItemList<object>>();
			}

			public KeyValueMap<object, object> GetExecutionTips() {
				return new KeyValueMap<object, object>();
			}
		}
	}
}
