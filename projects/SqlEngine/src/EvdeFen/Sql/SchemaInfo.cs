/*
 * Holds one schema's catalog and schema names plus its extra-info list, and answers both
 * extra-info lookups by handing that list to InfoUtilities.
 */
using System.Collections.Generic;

namespace EvdeFen.Sql {
	/// <summary>
	/// Metadata of one schema (IDataAccess.GetSchemas), with its extra-info name/value list (see InfoUtilities).
	/// </summary>
	public class SchemaInfo : IExtraInfo {
		private readonly string _catalogName;
		private readonly string _schemaName;
		/// <summary>
		/// Kept as the same list reference the caller passed in, so later changes to that list show
		/// through GetExtraInfo and ListExtraInfoNames.
		/// </summary>
		private readonly IList<string> _extraInfo;

		public SchemaInfo(string catalogName, string schemaName, IList<string> extraInfo) {
			_catalogName = catalogName;
			_schemaName = schemaName;
			_extraInfo = extraInfo;
		}

		public string GetCatalogName() { return _catalogName; }
		public string GetSchemaName() { return _schemaName; }

		public string GetExtraInfo(string infoName) {
			return InfoUtilities.GetExtraInfo(_extraInfo, infoName);
		}

		public string[] ListExtraInfoNames() {
			return InfoUtilities.ListExtraInfoNames(_extraInfo);
		}
	}
}
