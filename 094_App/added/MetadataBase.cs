using System;
using EvdeFen.Sql;

namespace App.Data {
	/// <summary>
	/// The base of the provider's operations (start.cs holds its body) under the short names some of its files use.
	/// </summary>
	internal partial class IMetadataBase {
		/// <summary>
		/// How a statement reads reference and choice columns (the DisplayValue setting): their values, their display
		/// texts, or both. The names in each group are the same mode.
		/// </summary>
		internal enum ConnectionMode {
			LeaveEmpty = 0,
			Default = 0,
			Value = 0,
			Replace = 1,
			Display = 1,
			DisplayValue = 1,
			Add = 2,
			Both = 2,
			All = 2,
			ReplaceChoicesOnly = 3
		}

		protected internal NativeDataConnection u {
			get { return ConnectionInfo2; }
		}

		protected internal ConnectionInfo dfr {
			get { return RequestParams; }
		}

		protected internal IListingContext H {
			get { return ResultSink; }
		}

		protected internal SqlParser dfs {
			get { return QueryInfo; }
		}

		protected internal SqlStatement dfu {
			get { return TableInfo3; }
		}

		protected internal QueryTranslator dft {
			get { return NameResolver; }
		}

		protected internal TableInfo2 dfv {
			get { return ColumnSource; }
		}

		protected internal SchemaList<ConnectionInfo> E {
			get { return results; }
		}

		protected internal string dfw {
			get { return displayValueColumnName; }
		}

		protected internal bool T {
			get { return useDisplayTableNames; }
		}

		protected internal bool O {
			get { return excludeReferenceLink; }
		}

		protected internal ConnectionMode h {
			get { return displayValueMode; }
		}

		protected internal void i(IListingContext context) {
			Initialize(context);
		}

		protected internal void w(IListingContext context, StatementType type) {
			InitializeStatement(context, type);
		}

		protected internal void w() {
			WriteResults();
		}

		protected internal void e(SqlStatement statement, int count) {
			CacheTokenList(statement, count);
		}

		protected internal string N(string tableName, bool isDisplayNames) {
			return ResolveTableName(tableName, isDisplayNames);
		}

		protected internal string Y(string tableName) {
			return BuildPostData(tableName);
		}

		protected internal bool v(string tableName) {
			return IsInternalView(tableName);
		}

		protected internal static string b(string tableName, bool isDisplayNames) {
			return ConvertSystemTableName(tableName, isDisplayNames);
		}

		protected internal static string b(ConnectionMode mode) {
			return DisplayValueToString(mode);
		}
	}
}
