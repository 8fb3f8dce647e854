using System.Collections.Generic;

namespace EvdeFen.Sql {
	/// <summary>
	/// One column of a table's primary key (IDataAccess.GetPrimaryKeys): its place in the key (KeySeq), the key name, where it stands, and the extra-info name/value list.
	/// </summary>
	public class PrimaryKeyInfo : IExtraInfo {
		private readonly int _keySeq;
		private readonly string _keyName;
		private readonly string _catalogName;
		private readonly string _schemaName;
		private readonly string _tableName;
		private readonly string _columnName;
		private readonly IList<string> _extraInfo;

		public PrimaryKeyInfo(int keySeq, string keyName, string catalogName, string schemaName, string tableName, string columnName, IList<string> extraInfo) {
			_keySeq = keySeq;
			_keyName = keyName;
			_catalogName = catalogName;
			_schemaName = schemaName;
			_tableName = tableName;
			_columnName = columnName;
			_extraInfo = extraInfo;
		}

		public int GetKeySeq() { return _keySeq; }
		public string GetKeyName() { return _keyName; }
		public string GetCatalogName() { return _catalogName; }
		public string GetSchemaName() { return _schemaName; }
		public string GetTableName() { return _tableName; }
		public string GetColumnName() { return _columnName; }

		public string GetExtraInfo(string infoName) {
			return InfoUtilities.GetExtraInfo(_extraInfo, infoName);
		}

		public string[] ListExtraInfoNames() {
			return InfoUtilities.ListExtraInfoNames(_extraInfo);
		}
	}
}
