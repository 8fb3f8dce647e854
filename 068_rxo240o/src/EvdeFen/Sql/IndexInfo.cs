/*
 * Holds one immutable row of index metadata: the owning table, the index and column names,
 * uniqueness, a primary flag, an INDEX_TYPE_ code, the sort order, an ordinal and an extra-info
 * list. Fields are public readonly and are also exposed through getters. Both CreateFrom overloads
 * and Clone make new instances that reuse the source's extra-info list, either directly or as
 * input to InfoUtilities.CreateExtraInfo.
 */
using System.Collections.Generic;
using System.Collections;

namespace EvdeFen.Sql {
	public sealed class IndexInfo : IExtraInfo {
		public const int INDEX_TYPE_STATISTIC = 0;
		public const int INDEX_TYPE_CLUSTERED = 1;
		public const int INDEX_TYPE_HASHED = 2;
		public const int INDEX_TYPE_OTHER = 3;

		public readonly string _catalogName;
		public readonly string _schemaName;
		public readonly string _tableName;
		public readonly string _indexName;
		public readonly string _columnName;
		public readonly string _sortOrder;
		public readonly bool _isUnique;
		public readonly bool _isPrimary;
		/// <summary>
		/// Meant to hold an INDEX_TYPE_ value from 0 to 3, though the constructor accepts any int.
		/// </summary>
		public readonly int _Type;
		public readonly int _ordinal;
		public readonly IList<string> _extraInfo;

		public IndexInfo(string catalogName, string schemaName, string tableName, string indexName, string columnName, bool isUnique, bool isPrimary, int type, string sortOrder, int ordinal, IList<string> extraInfo) {
			_catalogName = catalogName;
			_schemaName = schemaName;
			_tableName = tableName;
			_indexName = indexName;
			_columnName = columnName;
			_isUnique = isUnique;
			_isPrimary = isPrimary;
			_Type = type;
			_sortOrder = sortOrder;
			_ordinal = ordinal;
			_extraInfo = extraInfo;
		}

		public static IndexInfo CreateFrom(IndexInfo baseInfo, string catalogName, string schemaName, string tableName, string indexName, string columnName, bool isUnique, bool isPrimary, int type, string sortOrder, int ordinal) {
			IndexInfo rc = new IndexInfo(catalogName, schemaName, tableName, indexName, columnName, isUnique, isPrimary, type, sortOrder, ordinal, baseInfo._extraInfo);
			return rc;
		}

		/// <summary>
		/// Keeps every field of baseInfo and replaces only the extra info, using
		/// InfoUtilities.CreateExtraInfo of the old list and the Hashtable.
		/// </summary>
		public static IndexInfo CreateFrom(IndexInfo baseInfo, Hashtable extraInfo) {
			IndexInfo rc = new IndexInfo(baseInfo._catalogName, baseInfo._schemaName, baseInfo._tableName, baseInfo._indexName, baseInfo._columnName, baseInfo._isUnique, baseInfo._isPrimary, baseInfo._Type, baseInfo._sortOrder, baseInfo._ordinal, InfoUtilities.CreateExtraInfo(baseInfo._extraInfo, extraInfo));
			return rc;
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

		public string GetIndexName() {
			return _indexName;
		}

		public string GetColumnName() {
			return _columnName;
		}

		/// <summary>
		/// Hides object.GetType: through an IndexInfo-typed reference it returns the int type code,
		/// but through an object reference it returns the runtime System.Type.
		/// </summary>
		public int GetType() {
			return _Type;
		}

		public string GetSortOrder() {
			return _sortOrder;
		}

		public bool GetIsUnique() {
			return _isUnique;
		}

		public bool GetIsprimary() {
			return _isPrimary;
		}

		public int GetOrdinal() {
			return _ordinal;
		}

		public string GetExtraInfo(string infoName) {
			return InfoUtilities.GetExtraInfo(_extraInfo, infoName);
		}

		public string[] ListExtraInfoNames() {
			return InfoUtilities.ListExtraInfoNames(_extraInfo);
		}

		/// <summary>
		/// The clone shares _extraInfo with this instance; all other fields are strings, bools or
		/// ints.
		/// </summary>
		public IndexInfo Clone() {
			IndexInfo rc = new IndexInfo(_catalogName, _schemaName, _tableName, _indexName, _columnName, _isUnique, _isPrimary, _Type, _sortOrder, _ordinal, _extraInfo);
			return rc;
		}
	}
}
