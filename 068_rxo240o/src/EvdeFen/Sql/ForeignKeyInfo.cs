/*
 * Holds one immutable row of foreign-key metadata. It records the primary-key side and the
 * foreign-key side, each with catalog, schema, table and column. It also holds both key names, a
 * key sequence, a deferrability code and an extra-info list. CreateFrom and Clone build new
 * instances that share the source's extra-info list instead of copying it. Extra-info lookups are
 * handed to InfoUtilities.
 */
using System.Collections.Generic;
using System.Collections;

namespace EvdeFen.Sql {
	public sealed class ForeignKeyInfo : IExtraInfo {
		/// <summary>
		/// Values 5 to 7 repeat the DEFERRABILITY_ constants below, so either name gives the same
		/// number for a deferrability code.
		/// </summary>
		public const short IMPORTEDKEY_CASCADE = 0;
		public const short IMPORTEDKEY_RESTRICT = 1;
		public const short IMPORTEDKEY_SETNULL = 2;
		public const short IMPORTEDKEY_NOACTION = 3;
		public const short IMPORTEDKEY_SETDEFAULT = 4;
		public const short IMPORTEDKEY_INITIALLYDEFERRED = 5;
		public const short IMPORTEDKEY_INITIALLYIMMEDIATE = 6;
		public const short IMPORTEDKEY_NOTDEFERRABLE = 7;
		public const int DEFERRABILITY_INITIALLYDEFERRED = 5;
		public const int DEFERRABILITY_INITIALLYIMMEDIATE = 6;
		public const int DEFERRABILITY_NOTDEFERRABLE = 7;

		private readonly string _pkCatalogName;
		private readonly string _pkSchemaName;
		private readonly string _pkTableName;
		private readonly string _pkColumnName;
		private readonly string _fkCatalogName;
		private readonly string _fkSchemaName;
		private readonly string _fkTableName;
		private readonly string _fkColumnName;
		private readonly string _pkName;
		private readonly string _fkName;
		private readonly short _keySeq;
		private readonly int _deferrability;
		/// <summary>
		/// Stored as given, so a null list is kept as null, and later changes to the caller's list
		/// show through the extra-info methods.
		/// </summary>
		private readonly IList<string> _extraInfo;

		/// <summary>
		/// keySeq is a short, so a sequence above 32767 cannot be passed.
		/// </summary>
		public ForeignKeyInfo(short keySeq, string pkCatalogName, string pkschemaName, string pktableName, string pkcolumnName, string fkCatalogName, string fkschemaName, string fktableName, string fkcolumnName, string pkName, string fkName, int deferrability, IList<string> extraInfo) {
			_keySeq = keySeq;
			_pkCatalogName = pkCatalogName;
			_pkSchemaName = pkschemaName;
			_pkTableName = pktableName;
			_pkColumnName = pkcolumnName;
			_fkCatalogName = fkCatalogName;
			_fkSchemaName = fkschemaName;
			_fkTableName = fktableName;
			_fkColumnName = fkcolumnName;
			_pkName = pkName;
			_fkName = fkName;
			_deferrability = deferrability;
			_extraInfo = extraInfo;
		}

		/// <summary>
		/// Every field comes from the arguments except the extra info, which is keyInfo's list by
		/// reference; keyInfo itself is unchanged.
		/// </summary>
		public static ForeignKeyInfo CreateFrom(ForeignKeyInfo keyInfo, short keySeq, string pkCatalogName, string pkSchemaName, string pkTableName, string pkColumnName, string fkCatalogName, string fkSchemaName, string fkTableName, string fkColumnName, string pkName, string fkName, int deferrability) {
			ForeignKeyInfo rc = new ForeignKeyInfo(keySeq, pkCatalogName, pkSchemaName, pkTableName, pkColumnName, fkCatalogName, fkSchemaName, fkTableName, fkColumnName, pkName, fkName, deferrability, keyInfo._extraInfo);
			return rc;
		}

		public short GetKeySeq() {
			return _keySeq;
		}

		public string GetPkCatalogName() {
			return _pkCatalogName;
		}

		public string GetPkSchemaName() {
			return _pkSchemaName;
		}

		public string GetPkTableName() {
			return _pkTableName;
		}

		public string GetPkColumnName() {
			return _pkColumnName;
		}

		public string GetFkCatalogName() {
			return _fkCatalogName;
		}

		public string GetFkSchemaName() {
			return _fkSchemaName;
		}

		public string GetFkTableName() {
			return _fkTableName;
		}

		public string GetFkColumnName() {
			return _fkColumnName;
		}

		public string GetPkName() {
			return _pkName;
		}

		public string GetFkName() {
			return _fkName;
		}

		public int GetDeferrability() {
			return _deferrability;
		}

		public string GetExtraInfo(string infoName) {
			return InfoUtilities.GetExtraInfo(_extraInfo, infoName);
		}

		public string[] ListExtraInfoNames() {
			return InfoUtilities.ListExtraInfoNames(_extraInfo);
		}

		/// <summary>
		/// A shallow copy: every field is an immutable string or number except _extraInfo, which
		/// the clone shares with this instance.
		/// </summary>
		public ForeignKeyInfo Clone() {
			ForeignKeyInfo rc = new ForeignKeyInfo(_keySeq, _pkCatalogName, _pkSchemaName, _pkTableName, _pkColumnName, _fkCatalogName, _fkSchemaName, _fkTableName, _fkColumnName, _pkName, _fkName, _deferrability, _extraInfo);
			return rc;
		}
	}
}
