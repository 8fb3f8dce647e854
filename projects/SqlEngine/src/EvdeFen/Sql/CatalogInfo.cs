using System.Collections.Generic;

namespace EvdeFen.Sql {
	/// <summary>
	/// Metadata of one catalog (IDataAccess.GetCatalogs), with its extra-info name/value list (see InfoUtilities).
	/// </summary>
	public class CatalogInfo : IExtraInfo {
		private readonly string _catalogName;
		private readonly IList<string> _extraInfo;

		public CatalogInfo(string catalogName, IList<string> extraInfo) {
			_catalogName = catalogName;
			_extraInfo = extraInfo;
		}

		public string GetCatalogName() { return _catalogName; }

		public string GetExtraInfo(string infoName) {
			return InfoUtilities.GetExtraInfo(_extraInfo, infoName);
		}

		public string[] ListExtraInfoNames() {
			return InfoUtilities.ListExtraInfoNames(_extraInfo);
		}

		/// <summary>
		/// One CatalogInfo per name, in order, without extra info.
		/// </summary>
		public static CatalogInfo[] Build(string[] catalogNames) {
			CatalogInfo[] rc = new CatalogInfo[catalogNames.Length];
			for(int i = 0; i < catalogNames.Length; i++) {
				rc[i] = new CatalogInfo(catalogNames[i], null);
			}
			return rc;
		}
	}
}
