using System;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace System.Data.CData.Excel {
	/// <summary>
	/// The command builder of the provider (ExcelProviderFactory.CreateCommandBuilder, InternalProviderFactory.CreateCommandBuilder): makes
	/// the INSERT, UPDATE and DELETE statements of an ExcelDataAdapter from its select command, with named parameters
	/// (@p1, @p2, ...) and names quoted in brackets.
	/// </summary>
	public class ExcelCommandBuilder : DbCommandBuilder {
		public ExcelCommandBuilder() {
			QuotePrefix = "[";
			QuoteSuffix = "]";
		}

		protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause) {
			// The reader's schema gives each column's .NET type; the parameter takes the matching DbType.
			Type type = row[SchemaTableColumn.DataType] as Type;
			if(type == typeof(int)) {
				parameter.DbType = DbType.Int32;
			} else if(type == typeof(long)) {
				parameter.DbType = DbType.Int64;
			} else if(type == typeof(double)) {
				parameter.DbType = DbType.Double;
			} else if(type == typeof(decimal)) {
				parameter.DbType = DbType.Decimal;
			} else if(type == typeof(bool)) {
				parameter.DbType = DbType.Boolean;
			} else if(type == typeof(DateTime)) {
				parameter.DbType = DbType.DateTime;
			} else {
				parameter.DbType = DbType.String;
			}
		}

		protected override string GetParameterName(int parameterOrdinal) {
			return "@p" + parameterOrdinal.ToString(CultureInfo.InvariantCulture);
		}

		protected override string GetParameterName(string parameterName) {
			return "@" + parameterName;
		}

		protected override string GetParameterPlaceholder(int parameterOrdinal) {
			return GetParameterName(parameterOrdinal);
		}

		public override string QuoteIdentifier(string unquotedIdentifier) {
			if(unquotedIdentifier == null) {
				throw new ArgumentNullException("unquotedIdentifier");
			}
			return QuotePrefix + unquotedIdentifier.Replace(QuoteSuffix, QuoteSuffix + QuoteSuffix) + QuoteSuffix;
		}

		public override string UnquoteIdentifier(string quotedIdentifier) {
			if(quotedIdentifier == null) {
				throw new ArgumentNullException("quotedIdentifier");
			}
			if(quotedIdentifier.StartsWith(QuotePrefix) && quotedIdentifier.EndsWith(QuoteSuffix) && quotedIdentifier.Length >= 2) {
				return quotedIdentifier.Substring(1, quotedIdentifier.Length - 2).Replace(QuoteSuffix + QuoteSuffix, QuoteSuffix);
			}
			return quotedIdentifier;
		}

		protected override void SetRowUpdatingHandler(DbDataAdapter adapter) {
			ExcelDataAdapter excelAdapter = adapter as ExcelDataAdapter;
			if(excelAdapter == null) {
				throw new InvalidOperationException("The adapter is not one of the Excel provider.");
			}
			if(adapter == DataAdapter) {
				excelAdapter.RowUpdating -= OnRowUpdating;
			} else {
				excelAdapter.RowUpdating += OnRowUpdating;
			}
		}

		private void OnRowUpdating(object sender, RowUpdatingEventArgs e) {
			RowUpdatingHandler(e);
		}
	}
}
