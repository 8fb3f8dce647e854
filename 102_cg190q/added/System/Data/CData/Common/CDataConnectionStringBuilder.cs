namespace System.Data.CData.Common {
	using System.Data.Common;
	using cg190q;

	/// <summary>
	/// A connection string builder whose text (ConnectionString) shows the sensitive properties (those the connection
	/// properties' table ConnectionPropertyTable marks sensitive or as a password) as "*".
	/// </summary>
	public class CDataConnectionStringBuilder : DbConnectionStringBuilder {
		public new string ConnectionString {
			get {
				DbConnectionStringBuilder shown = new DbConnectionStringBuilder();
				shown.ConnectionString = base.ConnectionString;
				ConnectionPropertyTable properties = new ConnectionPropertyTable("ado", false);
				while(properties.MoveNext()) {
					bool sensitive = TextHelpers.Ey(properties.i(), false) || properties.Options().Contains("PASSWORD") || properties.Options().Contains("SENSITIVE");
					if(sensitive && shown.ContainsKey(properties.Name())) {
						shown[properties.Name()] = "*";
					}
				}
				return shown.ConnectionString;
			}
			set { base.ConnectionString = value; }
		}
	}
}
