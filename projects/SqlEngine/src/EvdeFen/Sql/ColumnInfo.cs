/*
 * Stores one column's description and offers many ways to build it. Every constructor ends in the
 * full one, with the shorter forms filling gaps with defaults: aliases equal to the names, binary
 * type 0, ordinal -1 or 0, nullable and writable, no extra info. The ordinal copy and CreateFrom
 * hand the source's extra-info list on as the same object. The IDictionary form merges new entries
 * into a fresh list through InfoUtilities.CreateExtraInfo. GetDataTypeName and the extra-info
 * getters search that flat name/value list.
 */
using System.Collections;
using System.Collections.Generic;

namespace EvdeFen.Sql {
	/// <summary>
	/// Metadata of one column of a table, view or result (IDataAccess.GetColumns): where it comes from, its type
	/// code (16 is the string code the providers use), binary type, size, precision, scale, the seven flags, a
	/// description, a reference, and the extra-info name/value list (see InfoUtilities; "DataTypeName" names the
	/// source's own type). Immutable: CreateFrom makes changed copies.
	/// </summary>
	public class ColumnInfo : IExtraInfo {
		/// <summary>
		/// Position of the column; the no-table constructors set -1, the six-argument table form
		/// sets 0.
		/// </summary>
		private readonly int _ordinal;
		private readonly string _catalogName;
		private readonly string _schemaName;
		private readonly string _tableName;
		private readonly string _tableAlias;
		private readonly string _columnName;
		private readonly string _columnAlias;
		/// <summary>
		/// DbType number read back by GetDataTypeName; 0 from the name/alias-only forms.
		/// </summary>
		private readonly int _dataType;
		/// <summary>
		/// 0 whenever a constructor without a binary type is used.
		/// </summary>
		private readonly int _binaryDataType;
		private readonly int _columnSize;
		private readonly int _precision;
		private readonly int _scale;
		private readonly bool _isDbGenerated;
		private readonly bool _isOwnedByDB;
		private readonly bool _isHidden;
		/// <summary>
		/// True in every short constructor, false only when a caller passes it.
		/// </summary>
		private readonly bool _isNullable;
		private readonly bool _isReadonly;
		private readonly bool _isKey;
		private readonly bool _isAutoIncrement;
		private readonly string _description;
		private readonly string _reference;
		/// <summary>
		/// Internal so InfoUtilities.CloneExtraInfo and MetaInfo.CreateFrom can read it; may be
		/// null, and copies made here point at the same list rather than a copy of it.
		/// </summary>
		internal readonly IList<string> _extraInfo;

		/// <summary>
		/// The full form; the shorter ones leave out the aliases (then equal to the names) or the binary type (0).
		/// </summary>
		public ColumnInfo(int ordinal, string catalogName, string schemaName, string tableName, string tableAlias, string columnName, string columnAlias, int dataType, int binaryDataType, int columnSize, int precision, int scale, bool isDbGenerated, bool isOwnedByDB, bool isHidden, bool isNullable, bool isReadonly, bool isKey, bool isAutoIncrement, string description, string reference, IList<string> extraInfo) {
			_ordinal = ordinal;
			_catalogName = catalogName;
			_schemaName = schemaName;
			_tableName = tableName;
			_tableAlias = tableAlias;
			_columnName = columnName;
			_columnAlias = columnAlias;
			_dataType = dataType;
			_binaryDataType = binaryDataType;
			_columnSize = columnSize;
			_precision = precision;
			_scale = scale;
			_isDbGenerated = isDbGenerated;
			_isOwnedByDB = isOwnedByDB;
			_isHidden = isHidden;
			_isNullable = isNullable;
			_isReadonly = isReadonly;
			_isKey = isKey;
			_isAutoIncrement = isAutoIncrement;
			_description = description;
			_reference = reference;
			_extraInfo = extraInfo;
		}

		/// <summary>
		/// Full form without the binary type, which becomes 0.
		/// </summary>
		public ColumnInfo(int ordinal, string catalogName, string schemaName, string tableName, string tableAlias, string columnName, string columnAlias, int dataType, int columnSize, int precision, int scale, bool isDbGenerated, bool isOwnedByDB, bool isHidden, bool isNullable, bool isReadonly, bool isKey, bool isAutoIncrement, string description, string reference, IList<string> extraInfo)
			: this(ordinal, catalogName, schemaName, tableName, tableAlias, columnName, columnAlias, dataType, 0, columnSize, precision, scale, isDbGenerated, isOwnedByDB, isHidden, isNullable, isReadonly, isKey, isAutoIncrement, description, reference, extraInfo) {
		}

		/// <summary>
		/// Hashtable form: the table is turned into a new name/value list, so a null table still
		/// gives an empty list, not null; for example {"a": 1} becomes ["a", "1"], since values
		/// pass through Convert.ToString.
		/// </summary>
		public ColumnInfo(int ordinal, string catalogName, string schemaName, string tableName, string tableAlias, string columnName, string columnAlias, int dataType, int columnSize, int precision, int scale, bool isDbGenerated, bool isOwnedByDB, bool isHidden, bool isNullable, bool isReadonly, bool isKey, bool isAutoIncrement, string description, string reference, Hashtable extraInfo)
			: this(ordinal, catalogName, schemaName, tableName, tableAlias, columnName, columnAlias, dataType, 0, columnSize, precision, scale, isDbGenerated, isOwnedByDB, isHidden, isNullable, isReadonly, isKey, isAutoIncrement, description, reference, InfoUtilities.CreateExtraInfo(null, extraInfo)) {
		}

		/// <summary>
		/// Table and column aliases are set to the table and column names.
		/// </summary>
		public ColumnInfo(int ordinal, string catalogName, string schemaName, string tableName, string columnName, int dataType, int binaryDataType, int columnSize, int precision, int scale, bool isDbGenerated, bool isOwnedByDB, bool isHidden, bool isNullable, bool isReadonly, bool isKey, bool isAutoIncrement, string description, string reference, IList<string> extraInfo)
			: this(ordinal, catalogName, schemaName, tableName, tableName, columnName, columnName, dataType, binaryDataType, columnSize, precision, scale, isDbGenerated, isOwnedByDB, isHidden, isNullable, isReadonly, isKey, isAutoIncrement, description, reference, extraInfo) {
		}

		/// <summary>
		/// Aliases equal the names and the binary type is 0.
		/// </summary>
		public ColumnInfo(int ordinal, string catalogName, string schemaName, string tableName, string columnName, int dataType, int columnSize, int precision, int scale, bool isDbGenerated, bool isOwnedByDB, bool isHidden, bool isNullable, bool isReadonly, bool isKey, bool isAutoIncrement, string description, string reference, IList<string> extraInfo)
			: this(ordinal, catalogName, schemaName, tableName, tableName, columnName, columnName, dataType, 0, columnSize, precision, scale, isDbGenerated, isOwnedByDB, isHidden, isNullable, isReadonly, isKey, isAutoIncrement, description, reference, extraInfo) {
		}

		/// <summary>
		/// A nullable, writable column of no table: name, alias, type code and size.
		/// </summary>
		public ColumnInfo(string columnName, string columnAlias, int dataType, int columnSize)
			: this(-1, null, null, null, null, columnName, columnAlias, dataType, 0, columnSize, 0, 0, false, false, false, true, false, false, false, null, null, null) {
		}

		/// <summary>
		/// Alias equals the name.
		/// </summary>
		public ColumnInfo(string columnName, int dataType, int columnSize)
			: this(columnName, columnName, dataType, columnSize) {
		}

		/// <summary>
		/// A column known by name and alias only (type code 0, size 0).
		/// </summary>
		public ColumnInfo(string columnName, string columnAlias)
			: this(columnName, columnAlias, 0, 0) {
		}

		/// <summary>
		/// The casts pick the name/alias form; an untyped null pair would also fit the (ColumnInfo,
		/// IDictionary) form and not compile. Result: no names, ordinal -1, type 0, size 0,
		/// nullable.
		/// </summary>
		public ColumnInfo() : this((string)null, (string)null) {
		}

		/// <summary>
		/// A copy of match at another ordinal.
		/// </summary>
		public ColumnInfo(int ordinal, ColumnInfo match)
			: this(ordinal, match._catalogName, match._schemaName, match._tableName, match._tableAlias, match._columnName, match._columnAlias, match._dataType, match._binaryDataType, match._columnSize, match._precision, match._scale, match._isDbGenerated, match._isOwnedByDB, match._isHidden, match._isNullable, match._isReadonly, match._isKey, match._isAutoIncrement, match._description, match._reference, match._extraInfo) {
		}

		/// <summary>
		/// A copy of baseInfo with the given fields; the extra-info list is kept.
		/// </summary>
		public static ColumnInfo CreateFrom(ColumnInfo baseInfo, int ordinal, string catalogName, string schemaName, string tableName, string tableAlias, string columnName, string columnAlias, int dataType, int binaryDataType, int columnSize, int precision, int scale, bool isDbGenerated, bool isOwnedByDB, bool isHidden, bool isNullable, bool isReadonly, bool isKey, bool isAutoIncrement, string description, string reference) {
			// baseInfo supplies only its extra-info list, passed by reference; every other field
			// comes from the arguments.
			return new ColumnInfo(ordinal, catalogName, schemaName, tableName, tableAlias, columnName, columnAlias, dataType, binaryDataType, columnSize, precision, scale, isDbGenerated, isOwnedByDB, isHidden, isNullable, isReadonly, isKey, isAutoIncrement, description, reference, baseInfo._extraInfo);
		}

		public int GetOrdinal() { return _ordinal; }
		public string GetCatalogName() { return _catalogName; }
		public string GetSchemaName() { return _schemaName; }
		public string GetTableName() { return _tableName; }
		public string GetTableAlias() { return _tableAlias; }
		public string GetColumnName() { return _columnName; }
		public string GetColumnAlias() { return _columnAlias; }
		public int GetDataType() { return _dataType; }

		/// <summary>
		/// The source's own type name (extra info "native type") when it gives one, else the name of the type code
		/// (the System.Data.DbType numbers: 16 String, 11 Int32, ...).
		/// </summary>
		public string GetDataTypeName() {
			// Null when the column has no list or no such entry, as the short constructors leave
			// the list null.
			string native = GetExtraInfo("native type");
			if(native != null) {
				return native;
			}
			// A number outside DbType gives null, for example 999; type 0, set by the
			// name/alias-only forms, reads as "AnsiString".
			return global::System.Enum.IsDefined(typeof(global::System.Data.DbType), _dataType) ? ((global::System.Data.DbType)_dataType).ToString() : null;
		}
		public int GetBinaryDataType() { return _binaryDataType; }
		public int GetColumnSize() { return _columnSize; }
		public int GetPrecision() { return _precision; }
		public int GetScale() { return _scale; }
		public bool GetIsDbGenerated() { return _isDbGenerated; }
		public bool GetIsOwnedByDB() { return _isOwnedByDB; }
		public bool GetIsHidden() { return _isHidden; }
		public bool GetIsNullable() { return _isNullable; }
		public bool GetIsReadonly() { return _isReadonly; }
		public bool GetIsKey() { return _isKey; }
		public bool GetIsAutoIncrement() { return _isAutoIncrement; }
		public string GetDescription() { return _description; }
		public string GetReference() { return _reference; }

		/// <summary>
		/// Case-insensitive scan of the names at even indices; the first match wins. Null if the
		/// list or name is null or nothing matches.
		/// </summary>
		public string GetExtraInfo(string infoName) {
			return InfoUtilities.GetExtraInfo(_extraInfo, infoName);
		}

		/// <summary>
		/// Names in list order; a null list gives an empty array, and a trailing name without a
		/// value is left out.
		/// </summary>
		public string[] ListExtraInfoNames() {
			return InfoUtilities.ListExtraInfoNames(_extraInfo);
		}
	
		/// <summary>A nullable, writable column of a table, at an ordinal.</summary>
		public ColumnInfo(int ordinal, string tableName, string tableAlias, string columnName, string columnAlias, int dataType, int columnSize)
			: this(ordinal, null, null, tableName, tableAlias, columnName, columnAlias, dataType, columnSize, 0, 0, false, false, false, true, false, false, false, null, null, (IList<string>)null) {
		}

		/// <summary>
		/// Same as the ordinal form above, but the ordinal is fixed at 0 instead of given.
		/// </summary>
		public ColumnInfo(string tableName, string tableAlias, string columnName, string columnAlias, int dataType, int columnSize)
			: this(0, null, null, tableName, tableAlias, columnName, columnAlias, dataType, columnSize, 0, 0, false, false, false, true, false, false, false, null, null, (IList<string>)null) {
		}
	
		/// <summary>
		/// A copy of baseInfo with more extra info (name/value pairs; a name it has already takes the new value).
		/// </summary>
		public ColumnInfo(ColumnInfo baseInfo, IDictionary extraInfo)
			: this(baseInfo._ordinal, baseInfo._catalogName, baseInfo._schemaName, baseInfo._tableName, baseInfo._tableAlias, baseInfo._columnName, baseInfo._columnAlias, baseInfo._dataType, baseInfo._binaryDataType, baseInfo._columnSize, baseInfo._precision, baseInfo._scale, baseInfo._isDbGenerated, baseInfo._isOwnedByDB, baseInfo._isHidden, baseInfo._isNullable, baseInfo._isReadonly, baseInfo._isKey, baseInfo._isAutoIncrement, baseInfo._description, baseInfo._reference, InfoUtilities.CreateExtraInfo(baseInfo._extraInfo, extraInfo == null ? null : new Hashtable(extraInfo))) {
		}
	}
}
