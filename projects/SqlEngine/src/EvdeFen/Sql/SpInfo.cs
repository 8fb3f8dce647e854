using System.Collections.Generic;

namespace EvdeFen.Sql {
	/// <summary>
	/// Metadata of one stored procedure (IDataAccess.GetProcedures): names, type, description, and the extra-info name/value list.
	/// </summary>
	public class SpInfo : IExtraInfo {
		private readonly string _catalogName;
		private readonly string _schemaName;
		private readonly string _procedureName;
		private readonly string _procedureType;
		private readonly string _description;
		private readonly IList<string> _extraInfo;

		public SpInfo(string catalogName, string schemaName, string procedureName, string procedureType, string description, IList<string> extraInfo) {
			_catalogName = catalogName;
			_schemaName = schemaName;
			_procedureName = procedureName;
			_procedureType = procedureType;
			_description = description;
			_extraInfo = extraInfo;
		}

		public string GetCatalogName() { return _catalogName; }
		public string GetSchemaName() { return _schemaName; }
		public string GetProcedureName() { return _procedureName; }
		/// <summary>The name that tells overloads apart; procedures here have none, so it is the procedure's name.</summary>
		public string GetSpecificName() { return _procedureName; }
		public string GetProcedureType() { return _procedureType; }
		public string GetDescription() { return _description; }

		public string GetExtraInfo(string infoName) {
			return InfoUtilities.GetExtraInfo(_extraInfo, infoName);
		}

		public string[] ListExtraInfoNames() {
			return InfoUtilities.ListExtraInfoNames(_extraInfo);
		}
	}
}
