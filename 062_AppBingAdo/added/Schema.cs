namespace App.BingAdo {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Xml;

	using EvdeFen.Sql;

	/// <summary>
	/// A table of the provider as its script (SchemaRegistry) defines it: its name and description, its columns (the
	/// script's attr elements, then its input elements; each column's extra info holds the element's attributes and
	/// "element": attr or input), the values the script sets (mirorel:set, e.g. XPaths1) and the operation it calls
	/// for each method ("bingadoSelect" is registered as MELMETRO.BINGADOOPS.SELECT).
	/// </summary>
	internal sealed class TableScript {
		public readonly TableInfo Info;
		public readonly ColumnList Columns = new ColumnList();
		public readonly PropStore Settings = new PropStore();
		public readonly Dictionary<string, string> Operations = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		internal TableScript(string text) {
			XmlElement script = Parse(text);
			XmlElement info = Child(script, "info");
			string name = info.GetAttribute("title");
			foreach (XmlNode node in info.ChildNodes) {
				XmlElement column = node as XmlElement;
				if (column != null && (column.LocalName == "attr" || column.LocalName == "input")) {
					Columns.Add(Column(name, column));
				}
			}
			foreach (XmlNode node in script.ChildNodes) {
				XmlElement element = node as XmlElement;
				if (element != null && element.LocalName == "set") {
					Settings.Set(element.GetAttribute("attr"), element.GetAttribute("value"));
				} else if (element != null && element.LocalName == "script") {
					Operations[element.GetAttribute("method")] = OperationKey(Child(element, "call"));
				} else if (element != null && element.LocalName == "call") {
					Operations["GET"] = OperationKey(element);
				}
			}
			Info = new TableInfo(SchemaHelper.Catalog, SchemaHelper.Schema, name, "TABLE", null, Attribute(info, "description"),
				KeywordParser.LO(Attribute(info, "other:isinternal"), false), Extra(info));
		}

		/// <summary>Whether a column is sent with the request (an input, or a column with a query-string name).</summary>
		public static bool IsRequestParameter(ColumnInfo column) {
			return column.GetExtraInfo("element") == "input" || !KeywordParser.IsEmpty(column.GetExtraInfo("other:urlname"));
		}

		private ColumnInfo Column(string table, XmlElement element) {
			int dataType = DataType(Attribute(element, "xs:type"));
			int size = KeywordParser.ToInt(Attribute(element, "columnsize"), dataType == (int)System.Data.DbType.String ? 2000 : 0);
			List<string> extra = Extra(element);
			extra.Add("element");
			extra.Add(element.LocalName);
			return new ColumnInfo(Columns.Count(), SchemaHelper.Catalog, SchemaHelper.Schema, table, element.GetAttribute("name"), dataType, size, 0, 0,
				false, true, false, true, true, false, false, Attribute(element, "desc") ?? Attribute(element, "description"), null, extra);
		}

		/// <summary>The type code of a script type (string, integer as 64 bits: view counts pass 2^31, datetime, boolean).</summary>
		private static int DataType(string type) {
			switch ((type ?? "").ToLowerInvariant()) {
				case "integer":
				case "int":
					return (int)System.Data.DbType.Int64;
				case "datetime":
					return (int)System.Data.DbType.DateTime;
				case "boolean":
				case "bool":
					return (int)System.Data.DbType.Boolean;
				default:
					return (int)System.Data.DbType.String;
			}
		}

		private static string OperationKey(XmlElement call) {
			string operation = call == null ? null : call.GetAttribute("op");
			return operation != null && operation.StartsWith("bingado", StringComparison.Ordinal)
				? "MELMETRO.BINGADOOPS." + operation.Substring("bingado".Length).ToUpperInvariant() : operation;
		}

		/// <summary>The scripts write the xs: and other: prefixes without declaring them; they are declared here.</summary>
		private static XmlElement Parse(string text) {
			NameTable names = new NameTable();
			XmlNamespaceManager namespaces = new XmlNamespaceManager(names);
			namespaces.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema");
			namespaces.AddNamespace("other", "urn:other");
			XmlDocument document = new XmlDocument(names);
			using (XmlReader reader = XmlReader.Create(new StringReader(text), new XmlReaderSettings(), new XmlParserContext(names, namespaces, null, XmlSpace.None))) {
				document.Load(reader);
			}
			return document.DocumentElement;
		}

		private static XmlElement Child(XmlElement element, string localName) {
			foreach (XmlNode node in element.ChildNodes) {
				if (node is XmlElement && node.LocalName == localName) {
					return (XmlElement)node;
				}
			}
			return null;
		}

		private static string Attribute(XmlElement element, string name) {
			return element.HasAttribute(name) ? element.GetAttribute(name) : null;
		}

		private static List<string> Extra(XmlElement element) {
			List<string> extra = new List<string>();
			foreach (System.Xml.XmlAttribute attribute in element.Attributes) {
				extra.Add(attribute.Name);
				extra.Add(attribute.Value);
			}
			return extra;
		}
	}

	/// <summary>
	/// The provider's tables and their columns, from the scripts of SchemaRegistry (the .RSD ones; the .MIROREL ones are
	/// its hidden procedures), read once.
	/// </summary>
	internal static class SchemaHelper {
		public const string Catalog = "CData";
		public const string Schema = "Bing";

		private static readonly object sync = new object();
		private static List<TableScript> tables;

		public static List<TableScript> Tables() {
			lock (sync) {
				if (tables == null) {
					List<TableScript> read = new List<TableScript>();
					SchemaRegistry registry = SchemaRegistry.GetBingSchemas();
					foreach (string name in registry.GetTableNames()) {
						if (name.EndsWith(".RSD", StringComparison.Ordinal)) {
							read.Add(new TableScript(registry.GetTableDefinition(name)));
						}
					}
					tables = read;
				}
				return tables;
			}
		}

		/// <summary>The script of a table (any case); an unknown table is an error.</summary>
		public static TableScript Table(string name) {
			foreach (TableScript table in Tables()) {
				if (KeywordParser.EqualsIgnoreCase(table.Info.GetTableName(), name)) {
					return table;
				}
			}
			throw new MirorelException("", "The table " + name + " does not exist.");
		}

		public static ColumnList GetColumns(ScriptContext context, string tableName) {
			return Table(tableName).Columns;
		}

		/// <summary>Puts each column's source path (its extra info pathInfo, e.g. other:xpath) into a rows' attribute map, so the rows give the column by its name.</summary>
		public static void ApplyColumns(ItemMap attributes, ColumnList columns, string pathInfo) {
			foreach (ColumnInfo column in columns) {
				string path = column.GetExtraInfo(pathInfo);
				if (!KeywordParser.IsEmpty(path)) {
					attributes.Set(column.GetColumnName(), path);
				}
			}
		}
	}

	/// <summary>
	/// A statement as the Bing request builder sees it: its table, whether it only counts (COUNT with no condition but
	/// the request's: the total is read from the answer, at an offset not known before), and the request path: the
	/// table's endpoint with the criteria on the request's parameters (inputs such as SearchTerms, sent as q) and the
	/// page size (count).
	/// </summary>
	internal sealed class BingStatement {
		private readonly SqlStatement statement;
		private ColumnList columns = new ColumnList();

		public BingStatement(SqlStatement statement) {
			this.statement = statement;
		}

		public string GetTableName() {
			return statement.GetTableName();
		}

		public bool HasUnknownOffset() {
			SqlFormulaColumn first = statement.GetColumns().Size() > 0 ? statement.GetColumns().Get(0) as SqlFormulaColumn : null;
			return first != null && KeywordParser.EqualsIgnoreCase(first.GetColumnName(), "COUNT") && !RestDataAccess.RowsFiltered(statement, SchemaHelper.Table(GetTableName()));
		}

		public void SetColumns(ColumnList tableColumns) {
			columns = tableColumns;
		}

		public string GetPath() {
			string table = GetTableName().ToLowerInvariant();
			string endpoint = table == "imagesearch" ? "images/search" : table == "newssearch" ? "news/search" : table == "videosearch" ? "videos/search" : "search";
			string path = endpoint;
			foreach (KeyValuePair<ColumnInfo, string> parameter in RequestParameters(statement, columns)) {
				string name = parameter.Key.GetExtraInfo("other:urlname");
				path = BingApiBase.SetQueryParameter(path, KeywordParser.IsEmpty(name) ? parameter.Key.GetColumnName() : name, parameter.Value, 0);
			}
			return BingApiBase.SetQueryParameter(path, "count", endpoint == "search" ? "50" : "100", 0);
		}

		/// <summary>
		/// The request parameters of a statement's criteria (column = value joined by AND); another operator on one, or one
		/// under an OR or NOT, is refused (the rest is applied to the rows).
		/// </summary>
		internal static List<KeyValuePair<ColumnInfo, string>> RequestParameters(SqlStatement statement, ColumnList columns) {
			List<KeyValuePair<ColumnInfo, string>> parameters = new List<KeyValuePair<ColumnInfo, string>>();
			foreach (SqlConditionNode node in Comparisons(statement.GetCriteria())) {
				SqlCriteria criteria = node as SqlCriteria;
				ColumnInfo column = criteria == null ? null : columns.Find(criteria.GetResolvedLeftName());
				if (column == null || !TableScript.IsRequestParameter(column)) {
					RowFilter.Matches(node, name => {
						ColumnInfo input = columns.Find(name);
						if (input != null && TableScript.IsRequestParameter(input)) {
							throw BingErrorMessages.CreateError("", "The input {0} is sent only from an equality joined by AND", input.GetColumnName());
						}
						return null;
					});
					continue;
				}
				if (criteria.GetOperator() != ComparisonType.EQUAL) {
					throw BingErrorMessages.CreateError("", "Operator {0} not supported", criteria.GetOperatorAsString());
				}
				parameters.Add(new KeyValuePair<ColumnInfo, string>(column, criteria.GetRight().Evaluate().GetValueAsString(null)));
			}
			return parameters;
		}

		/// <summary>The conditions joined by AND (comparisons, and ORs and NOTs whole).</summary>
		internal static List<SqlConditionNode> Comparisons(SqlConditionNode node) {
			List<SqlConditionNode> comparisons = new List<SqlConditionNode>();
			if (node is SqlCondition && ((SqlCondition)node).GetLogicOp() == SqlLogicalOperator.And) {
				SqlCondition condition = (SqlCondition)node;
				comparisons.AddRange(Comparisons(condition.GetLeft()));
				comparisons.AddRange(Comparisons(condition.GetRight()));
			} else if (node != null) {
				comparisons.Add(node);
			}
			return comparisons;
		}
	}

	/// <summary>The criteria the service takes (DbOptions.SQLCapabilityCriteria): the provider's operators.</summary>
	internal static class CapabilityCriteria {
		public static readonly string[] Default = ProviderMetadata.GetSupportedOperators();
	}

	/// <summary>
	/// The provider's query evaluation (DbOptions.QueryEvaluation): a query's ORDER BY is not done by the service, and
	/// nor is a comparison or join whose operator is not one of the capability criteria.
	/// </summary>
	internal class BingQueryEvaluator : IQueryEvaluation {
		private IDataConnection connection;

		public IQueryEvaluationResult CanExecute(SQLQuery query) {
			KeyValueMap<OperationRank, ItemList<object>> unsupported = new KeyValueMap<OperationRank, ItemList<object>>();
			SqlQueryStatement select = query.GetQuery().GetStatement() as SqlQueryStatement;
			if (select != null) {
				string[] operators = (string[])connection.GetDbOption(DbOptions.SQLCapabilityCriteria);
				ItemList<object> criteria = new ItemList<object>();
				Collect(select.GetCriteria(), new List<string>(operators), criteria);
				if (criteria.Count() > 0) {
					unsupported.Put(OperationRank.Where, criteria);
				}
				if (select.GetOrderBy() != null && select.GetOrderBy().Size() > 0) {
					unsupported.Put(OperationRank.OrderBy, new ItemList<object>(select.GetOrderBy()));
				}
			}
			return new Result(query, unsupported);
		}

		public IQueryEvaluationResult CanExecuteCUD(SQLQuery query) {
			return CanExecute(query);
		}

		public IDataConnection GetConnection() {
			return connection;
		}

		public void SetConnection(IDataConnection dataConnection) {
			connection = dataConnection;
		}

		private static void Collect(SqlConditionNode node, List<string> operators, ItemList<object> unsupported) {
			SqlCondition condition = node as SqlCondition;
			if (condition != null) {
				if (!operators.Contains(condition.GetLogicOp().ToString().ToUpperInvariant())) {
					unsupported.Add(condition);
					return;
				}
				Collect(condition.GetLeft(), operators, unsupported);
				Collect(condition.GetRight(), operators, unsupported);
			} else if (node is SqlCriteria) {
				if (!operators.Contains(((SqlCriteria)node).GetOperatorAsString())) {
					unsupported.Add(node);
				}
			} else if (node != null) {
				unsupported.Add(node);
			}
		}

		private sealed class Result : IQueryEvaluationResult {
			private readonly SQLQuery query;
			private readonly KeyValueMap<OperationRank, ItemList<object>> unsupported;

			public Result(SQLQuery query, KeyValueMap<OperationRank, ItemList<object>> unsupported) {
				this.query = query;
				this.unsupported = unsupported;
			}

			public ResultInfo GetResultInfo() {
				return unsupported.Count == 0 ? ResultInfo.Complete : ResultInfo.Partial;
			}

			public SQLQuery GetExecutableQuery() {
				return query;
			}

			public ItemList<object> GetUnsupportedElements() {
				ItemList<object> elements = new ItemList<object>();
				foreach (ItemList<object> list in unsupported.Values) {
					foreach (object element in list) {
						elements.Add(element);
					}
				}
				return elements;
			}

			public KeyValueMap<OperationRank, ItemList<object>> GetUnsupportedOperations() {
				return unsupported;
			}

			public KeyValueMap<object, object> GetExecutionTips() {
				return new KeyValueMap<object, object>();
			}
		}
	}
}
