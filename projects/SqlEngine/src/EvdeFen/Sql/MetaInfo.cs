using System.Collections.Generic;

namespace EvdeFen.Sql {
	/// <summary>
	/// A column of a query result: a ColumnInfo placed at its result position, under the table and column labels
	/// the query gives it (PreparedResult.GetColumns).
	/// </summary>
	public class MetaInfo : ColumnInfo {
		public MetaInfo(int ordinal, string catalogName, string schemaName, string tableName, string tableAlias, string columnName, string columnAlias, int dataType, int binaryDataType, int columnSize, int precision, int scale, bool isDbGenerated, bool isOwnedByDB, bool isHidden, bool isNullable, bool isReadonly, bool isKey, bool isAutoIncrement, string description, string reference, IList<string> extraInfo)
			: base(ordinal, catalogName, schemaName, tableName, tableAlias, columnName, columnAlias, dataType, binaryDataType, columnSize, precision, scale, isDbGenerated, isOwnedByDB, isHidden, isNullable, isReadonly, isKey, isAutoIncrement, description, reference, extraInfo) {
		}

		/// <summary>
		/// source at result position ordinal, under the given table and column names and aliases; all else kept.
		/// </summary>
		public static MetaInfo CreateFrom(int ordinal, string tableName, string tableAlias, string columnName, string columnAlias, ColumnInfo source) {
			return new MetaInfo(ordinal, source.GetCatalogName(), source.GetSchemaName(), tableName, tableAlias, columnName, columnAlias, source.GetDataType(), source.GetBinaryDataType(), source.GetColumnSize(), source.GetPrecision(), source.GetScale(), source.GetIsDbGenerated(), source.GetIsOwnedByDB(), source.GetIsHidden(), source.GetIsNullable(), source.GetIsReadonly(), source.GetIsKey(), source.GetIsAutoIncrement(), source.GetDescription(), source.GetReference(), source._extraInfo);
		}
	}
}
