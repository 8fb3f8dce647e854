using System;
using System.Collections.Generic;
using System.Text;

namespace EvdeFen.Sql {
	/// <summary>The tables' link columns (AsanaDataModelContext fills relations in CreateModel).</summary>
	internal abstract class DataModelContext {
		protected RMap<string, string[]> relations = new RMap<string, string[]>(StringComparer.OrdinalIgnoreCase);

		public abstract void CreateModel();
	}

	/// <summary>
	/// Which parent table must be read first for a table (AsanaDataSchemaContext): the connection's properties and
	/// the resources (ids) a query already has.
	/// </summary>
	internal abstract class DataSchemaContext {
		protected readonly IDataConnection ConnectionProperties;
		protected readonly IDataAccess dataAccess;
		protected RMap<string, ResourceInfo> availableResources = new RMap<string, ResourceInfo>(StringComparer.OrdinalIgnoreCase);

		protected DataSchemaContext(IDataConnection connection, IDataAccess iDataAccess) {
			ConnectionProperties = connection;
			dataAccess = iDataAccess;
		}

		public abstract RSet<Prerequisite> SetPrerequisites(string tableName);
	}

	/// <summary>A resource (an id column) a query has.</summary>
	internal sealed class ResourceInfo {
		private readonly string name;

		public ResourceInfo(string name) {
			this.name = name;
		}

		public string GetName() {
			return name;
		}
	}

	/// <summary>A parent read first: the column that takes its value, the parent table and its column.</summary>
	internal sealed class Prerequisite {
		public readonly string Column;
		public readonly string ParentTable;
		public readonly string ParentColumn;

		public Prerequisite(string column, string parentTable, string parentColumn) {
			Column = column;
			ParentTable = parentTable;
			ParentColumn = parentColumn;
		}
	}

	/// <summary>One side of a comparison: the column (left side) or the value.</summary>
	internal sealed class ConditionValue {
		public readonly ColumnInfo column;
		public readonly string value;

		public ConditionValue(ColumnInfo column, string value) {
			this.column = column;
			this.value = value;
		}
	}

	/// <summary>A value that fills a {name} of a resource path or goes into the query string.</summary>
	internal sealed class Placeholder {
		public readonly string Name;
		public readonly string Value;
		public readonly ComparisonType Operator;
		public readonly ColumnInfo Column;

		public Placeholder(string name, string value, ComparisonType op, ColumnInfo column) {
			Name = name;
			Value = value;
			Operator = op;
			Column = column;
		}
	}

	/// <summary>The columns of a table by name (names ignore case).</summary>
	internal class DataTableInfo {
		private readonly KeyValueMap<string, ColumnInfo> byName = new KeyValueMap<string, ColumnInfo>(StringComparer.OrdinalIgnoreCase);
		public readonly ColumnInfo[] Columns;

		public DataTableInfo(ColumnInfo[] columns) {
			Columns = columns;
			foreach(ColumnInfo column in columns) {
				byName.Put(column.GetColumnName(), column);
			}
		}

		public ColumnInfo GetColumn(string name) {
			return byName.Get(name);
		}
	}

	/// <summary>
	/// Builds a service path from a statement (AsanaQueryFormatter): the statement's table, kind and columns, and the
	/// placeholders its filters give.
	/// </summary>
	internal abstract class QueryFormatter {
		protected internal RMap<string, Placeholder> placeholders = new RMap<string, Placeholder>(StringComparer.OrdinalIgnoreCase);
		protected internal StatementType statementType;
		protected internal string tableName;
		protected internal SqlStatement table;
		protected internal DataTableInfo tableInfo;

		public void SetStatement(SqlStatement statement, StatementType type, string name, DataTableInfo info) {
			table = statement;
			statementType = type;
			tableName = name;
			tableInfo = info;
		}

		public abstract bool AreOperationsSupported(ComparisonType operatr, ConditionValue leftValue, ConditionValue rightValue, bool reverse);

		public abstract string GetQuery();

		/// <summary>
		/// The table's columns the rows must hold for the statement: those it selects (all for *) and those its WHERE
		/// and ORDER BY name (the engine's row filter applies them to the rows).
		/// </summary>
		protected internal SqlCollection<SqlColumn> Needed() {
			SqlCollection<SqlColumn> needed = new SqlCollection<SqlColumn>();
			Action<SqlColumn> add = column => {
				if(column is SqlWildcardColumn) {
					Array.ForEach(tableInfo.Columns, info => needed.Add(new SqlGeneralColumn(info.GetColumnName())));
				} else if(tableInfo.GetColumn(column.GetColumnName() ?? "") != null) {
					needed.Add(column);
				}
			};
			foreach(SqlColumn column in table.GetColumns()) Walk(column, add);
			Walk(table.GetCriteria(), add);
			if(table is SqlQueryStatement && ((SqlQueryStatement)table).GetOrderBy() != null) {
				foreach(SqlOrderSpec spec in ((SqlQueryStatement)table).GetOrderBy()) Walk(spec.GetExpr(), add);
			}
			return needed;
		}

		/// <summary>Each plain column (or *) an expression or condition names, to found (the * of a function is none).</summary>
		internal static void Walk(SqlExpression node, Action<SqlColumn> found) {
			if(node is SqlFormulaColumn) {
				foreach(SqlExpression parameter in ((SqlFormulaColumn)node).GetParameters()) if(!(parameter is SqlWildcardColumn)) Walk(parameter, found);
			} else if(node is SqlColumn && ((SqlColumn)node).GetExpr() != node) {
				Walk(((SqlColumn)node).GetExpr(), found);
			} else if(node is SqlColumn) {
				found((SqlColumn)node);
			} else if(node is SqlCondition) {
				Walk(((SqlCondition)node).GetLeft(), found);
				Walk(((SqlCondition)node).GetRight(), found);
			} else if(node is SqlConditionNot) {
				Walk(((SqlConditionNot)node).GetCondition(), found);
			} else if(node is SqlCriteria) {
				Walk(((SqlCriteria)node).GetLeft(), found);
				Walk(((SqlCriteria)node).GetRight(), found);
			} else if(node is SqlOperationExpression) {
				Walk(((SqlOperationExpression)node).GetLeft(), found);
				Walk(((SqlOperationExpression)node).GetRight(), found);
			}
		}

		/// <summary>
		/// The path of the first template with the most {names}, all of which the placeholders have, filled with their
		/// values (escaped); for a query the placeholders no {name} took follow as the query string.
		/// </summary>
		public static string generateDataURL(RMap<string, Placeholder> placeholders, string[] templates, bool escape, bool isQuery) {
			string best = null;
			List<string> bestNames = null;
			// A {name} takes the placeholder of that key, else the one whose column has that name.
			Func<string, Placeholder> find = name => placeholders.Get(name) ?? System.Linq.Enumerable.FirstOrDefault(placeholders.Values, placeholder => placeholder.Value != null && placeholder.Column != null && QueryUtils.eq(placeholder.Column.GetColumnName(), name));
			List<string> missing = null;
			foreach(string template in templates) {
				List<string> names = new List<string>();
				List<string> absent = new List<string>();
				foreach(System.Text.RegularExpressions.Match match in System.Text.RegularExpressions.Regex.Matches(template, "\\{([^}]+)\\}")) {
					names.Add(match.Groups[1].Value);
					if(find(match.Groups[1].Value) == null) {
						absent.Add(match.Groups[1].Value);
					}
				}
				if(absent.Count > 0) {
					missing = missing ?? absent;
				} else if(bestNames == null || names.Count > bestNames.Count) {
					best = template;
					bestNames = names;
				}
			}
			if(best == null) {
				throw new EvdeFenException(EvdeFenException.BadRequest, "A value for " + string.Join(", ", missing.ToArray()) + " is required.");
			}
			StringBuilder url = new StringBuilder(best);
			foreach(string name in bestNames) {
				string value = find(name).Value ?? "";
				url.Replace("{" + name + "}", escape ? Uri.EscapeDataString(value) : value);
			}
			if(isQuery) {
				string separator = "?";
				foreach(KeyValuePair<string, Placeholder> entry in placeholders) {
					if(bestNames.Exists(name => find(name) == entry.Value) || entry.Value.Value == null) {
						continue;
					}
					url.Append(separator).Append(entry.Key).Append('=').Append(escape ? Uri.EscapeDataString(entry.Value.Value) : entry.Value.Value);
					separator = "&";
				}
			}
			return url.ToString();
		}
	}

	/// <summary>Text helpers of the query formatter (names and values compare ignoring case).</summary>
	internal static class QueryUtils {
		public static bool eq(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public static bool isNull(string value) {
			return string.IsNullOrEmpty(value);
		}

		public static bool contains(string[] values, string value, bool ignoreCase) {
			return Array.Exists(values, item => string.Equals(item, value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));
		}

		public static int indexOf(string[] values, string value) {
			return Array.FindIndex(values, item => eq(item, value));
		}

		public static bool toBoolean(string value, bool nullValue) {
			bool result;
			return bool.TryParse(value, out result) ? result : nullValue;
		}
	}

	/// <summary>The operation name of a statement kind (SELECT, INSERT, UPDATE, DELETE).</summary>
	internal static class ResourceUtils {
		public static string getSqlType(StatementType type) {
			return type.ToString();
		}
	}

	/// <summary>The tables read under a workspace or a project: the lists of the part's query handler (QueryHandler).</summary>
	internal static class ParentTables {
		public static readonly string[] WorkspaceTables = uj220e.QueryHandler.T;
		public static readonly string[] ProjectTables = uj220e.QueryHandler.J;
	}

	/// <summary>An error with its code; NewException lets the given formatter (FormatMessage) word the message.</summary>
	internal class EvdeFenException : Exception {
		public const string BadRequest = "400";
		public readonly string Code;

		public EvdeFenException(string code, string message) : base(message) {
			Code = code;
		}

		public static Exception NewException(object formatter, string code, string message, params object[] args) {
			System.Reflection.MethodInfo format = formatter.GetType().GetMethod("FormatMessage");
			string text = format == null ? message : (string)format.Invoke(formatter, new object[] { code, message });
			return new EvdeFenException(code, args == null || args.Length == 0 ? text : string.Format(text, args));
		}
	}
}
