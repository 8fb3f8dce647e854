using System;
using System.Collections.Generic;
using System.Globalization;
using EvdeFen.Sql;

namespace YouTubeProvider {
	/// <summary>The formulas and constants of a statement's select list, by alias (ProcessFormula reads them).</summary>
	internal interface IFormulaManager {
		IFormula GetFormulaColumn(string name);
		SqlValue GetConstantColumn(string name);
		void SetConditionalColumn(string value);
		void ProcessFormula(SqlParser parser, HashMap<string, ResultSetMetaData> rsMetaDataMap);
		void ProcessFormula(SqlStatement statement, HashMap<string, ResultSetMetaData> rsMetaDataMap);
	}

	/// <summary>The engine's map under the name the formula classes use (Get gives the default for a missing key).</summary>
	internal class HashMap<TKey, TValue> : KeyValueMap<TKey, TValue> {
	}

	/// <summary>
	/// The columns of a result set: GetIndex finds a column by table alias, name and column alias, ContainsColumn tells
	/// whether it has one, GetColumnInfo reads a column's property ("internalcolumnname": its other:internalname).
	/// </summary>
	internal sealed class ResultSetMetaData {
		private readonly ColumnInfo[] columns;

		public ResultSetMetaData(ColumnInfo[] columns) {
			this.columns = columns ?? new ColumnInfo[0];
		}

		public int GetIndex(string tableAlias, string columnName, string columnAlias) {
			for(int i = 0; i < columns.Length; i++) {
				ColumnInfo column = columns[i];
				if((tableAlias == null || StringUtil.EqualsIgnoreCase(tableAlias, column.GetTableAlias()))
					&& (StringUtil.EqualsIgnoreCase(columnName, column.GetColumnName()) || (columnAlias != null && StringUtil.EqualsIgnoreCase(columnAlias, column.GetColumnAlias())))) {
					return i;
				}
			}
			return -1;
		}

		public bool ContainsColumn(string tableAlias, string columnName) {
			return GetIndex(tableAlias, columnName, null) > -1;
		}

		public string GetColumnInfo(string columnName, string property) {
			int index = GetIndex(null, columnName, null);
			if(index < 0) {
				return null;
			}
			return StringUtil.EqualsIgnoreCase(property, "internalcolumnname") ? columns[index].GetExtraInfo("other:internalname") : columns[index].GetExtraInfo(property);
		}
	}

	/// <summary>A row of values by column name; qualified rows name their columns "table.column" in lower case.</summary>
	internal sealed class YouTubeRow {
		private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		private readonly bool qualified;

		public YouTubeRow(bool qualified) {
			this.qualified = qualified;
		}

		public bool UsesQualifiedColumns() { return qualified; }

		public object Get(string name) {
			object value;
			return values.TryGetValue(name, out value) ? value : null;
		}

	}

	/// <summary>The provider's error with a code.</summary>
	internal class YouTubeException : Exception {
		public readonly string Code;

		public YouTubeException(string code, string message, Exception inner) : base(message, inner) {
			Code = code;
		}
	}

	/// <summary>The text of an error (the inner one of a reflection call).</summary>
	internal static class YouTubeError {
		public static string ErrorText(Exception e) {
			while(e is System.Reflection.TargetInvocationException && e.InnerException != null) {
				e = e.InnerException;
			}
			return e.Message;
		}
	}

	/// <summary>Makes the provider's error from a code and a message with its arguments.</summary>
	internal static class ExceptionFactory {
		public static Exception Create(string code, string format, object[] args) {
			return new YouTubeException(code, args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args), null);
		}
	}

	internal static class StringUtil {
		public static bool IsNullOrEmpty(string value) { return string.IsNullOrEmpty(value); }
		public static bool EqualsIgnoreCase(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
	}

	/// <summary>The provider's options as the formula classes read them (cg190q.ProviderRegistry.f).</summary>
	internal sealed class YTFactory {
		public static readonly YTFactory Instance = new YTFactory();

		public bool GetConfigAsBoolean(DbOptions option) { return cg190q.ProviderRegistry.f.GetConfigAsBoolean(option); }
		public bool GetConfigAsBoolean(DbOptions option, bool defaultValue) { return cg190q.ProviderRegistry.f.GetConfigAsBoolean(option, defaultValue); }
	}

	/// <summary>An id of a table or result set of a connection.</summary>
	internal sealed class ResourceId {
		private readonly Guid id = Guid.NewGuid();

		public override string ToString() { return id.ToString(); }
	}

	/// <summary>A CACHE statement: the statement whose rows it caches (GetCacheStatement).</summary>
	internal sealed class SqlCacheStatement : SqlStatement {
		private readonly SqlStatement cached;

		public SqlCacheStatement(SqlStatement cached) : base(null) {
			this.cached = cached;
		}

		public SqlStatement GetCacheStatement() { return cached; }
		public override StatementType GetStatementType() { return StatementType.UNKNOWN; }
	}

	/// <summary>Finds the function a formula names (GetFunction): the connection's, else FILTER.</summary>
	internal static class SqlFunctionManager {
		public static IFunction GetFunction(IFunctionResolver resolver, object ticket, string tableName, SqlStatement statement, SqlFormulaColumn formula, string alias) {
			IFunction function = resolver == null ? null : resolver.ResolveFunction(formula);
			if(function == null && StringUtil.EqualsIgnoreCase(formula.GetColumnName(), "FILTER")) {
				function = new FILTER();
			}
			return function;
		}
	}

	/// <summary>FILTER(condition): whether the current row meets the condition (its arguments: the formula, the row, then the condition).</summary>
	internal sealed class FILTER : IFunction {
		public object Evaluate(FunctionEvaluationContext ctx, object[] parameters) {
			return parameters.Length > 2 && parameters[2] is bool && (bool)parameters[2];
		}

		public IFunctionArg Prepare(IFunctionArg[] args) { return null; }
		public string GetName() { return "FILTER"; }
		public int GetReturnDataType() { return (int)System.Data.DbType.Boolean; }
		public int GetMaxArgs() { return 1; }
		public int GetMinArgs() { return 1; }
		public bool IsServerSideFunction() { return false; }
		public bool IsAggregateFunction() { return false; }
		public bool IsPreEvaluatable() { return false; }
	}

	internal static class FunctionCalls {
		/// <summary>Evaluates a function on its arguments.</summary>
		public static object Evaluate(this IFunction function, object[] parameters) {
			return function.Evaluate(null, parameters);
		}
	}

	/// <summary>Compares two values (numbers as numbers, the others as text ignoring case) by a comparison.</summary>
	internal sealed class ValueComparer {
		public bool Compare(object left, object right, ComparisonType op) {
			int order;
			double a, b;
			if(left is bool || right is bool) {
				order = Convert.ToBoolean(left, CultureInfo.InvariantCulture).CompareTo(Convert.ToBoolean(right, CultureInfo.InvariantCulture));
			} else if(double.TryParse(Convert.ToString(left, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out a)
				&& double.TryParse(Convert.ToString(right, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out b)) {
				order = a.CompareTo(b);
			} else {
				order = string.Compare(Convert.ToString(left, CultureInfo.InvariantCulture), Convert.ToString(right, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
			}
			switch(op) {
				case ComparisonType.EQUAL: return order == 0;
				case ComparisonType.NOT_EQUAL: return order != 0;
				case ComparisonType.BIGGER: return order > 0;
				case ComparisonType.BIGGER_EQUAL: return order >= 0;
				case ComparisonType.SMALLER: return order < 0;
				case ComparisonType.SMALLER_EQUAL: return order <= 0;
				default: throw new NotSupportedException("The comparison " + op + " is not evaluated here.");
			}
		}
	}

	/// <summary>The engine's formula calls: the function, a constant-ness and the type of the result; Evaluate on a result set's row.</summary>
	internal partial class YouTubeFormulaInfo {
		object IFormula.Evaluate(FormulaEvaluationContext ctx, IResultSet rs) { return Evaluate(rs); }
		ResultDataType IFormula.GetResultDataType(FormulaEvaluationContext ctx) { return null; }
		IFunction IFormula.GetFunction(FormulaEvaluationContext ctx) { return function; }
		bool IFormula.ResultIsConstant() { return false; }
	}
}
