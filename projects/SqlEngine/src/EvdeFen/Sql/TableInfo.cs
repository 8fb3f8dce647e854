using System.Collections.Generic;

namespace EvdeFen.Sql {
	/// <summary>
	/// Metadata of one table or view (IDataAccess.GetTables): names, type ("TABLE", "VIEW"...), the provider's
	/// properties text, remark, hidden flag, and the extra-info name/value list (see InfoUtilities).
	/// Immutable: CreateFrom makes changed copies.
	/// </summary>
	public class TableInfo : IExtraInfo {
		private readonly string _catalogName;
		private readonly string _schemaName;
		private readonly string _tableName;
		private readonly string _tableType;
		private readonly string _properties;
		private readonly string _remark;
		private readonly bool _isHidden;
		private readonly IList<string> _extraInfo;

		public TableInfo(string catalogName, string schemaName, string tableName, string tableType, string properties, string remark, bool isHidden, IList<string> extraInfo) {
			_catalogName = catalogName;
			_schemaName = schemaName;
			_tableName = tableName;
			_tableType = tableType;
			_properties = properties;
			_remark = remark;
			_isHidden = isHidden;
			_extraInfo = extraInfo;
		}

		/// <summary>
		/// A copy of baseInfo with the given fields; the extra-info list is kept.
		/// </summary>
		public static TableInfo CreateFrom(TableInfo baseInfo, string catalogName, string schemaName, string tableName, string tableType, string properties, string remark, bool isHidden) {
			return new TableInfo(catalogName, schemaName, tableName, tableType, properties, remark, isHidden, baseInfo._extraInfo);
		}

		public string GetCatalogName() {
			return _catalogName;
		}

		public string GetSchemaName() {
			return _schemaName;
		}

		public string GetTableName() {
			return _tableName;
		}

		public string GetTableType() {
			return _tableType;
		}

		public string GetProperties() {
			return _properties;
		}

		public string GetRemark() {
			return _remark;
		}

		public bool GetIsHidden() {
			return _isHidden;
		}

		public string GetExtraInfo(string infoName) {
			return InfoUtilities.GetExtraInfo(_extraInfo, infoName);
		}

		public string[] ListExtraInfoNames() {
			return InfoUtilities.ListExtraInfoNames(_extraInfo);
		}
	}
}
