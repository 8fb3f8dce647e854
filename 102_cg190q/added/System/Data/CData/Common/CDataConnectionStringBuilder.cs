namespace System.Data.CData.Common {
	using System.Data.Common;
	using cg190q;

	/// <summary>
	/// A connection string builder whose text (ConnectionString) shows the sensitive properties (those the connection
	/// properties' table JDb marks sensitive or as a password) as "*".
	/// </summary>
	public class CDataConnectionStringBuilder : DbConnectionStringBuilder {
		public new string ConnectionString {
			get {
				DbConnectionStringBuilder shown = new DbConnectionStringBuilder();
				shown.ConnectionString = base.ConnectionString;
				JDb properties = new JDb("ado", false);
				while(properties.MoveNext()) {
					bool sensitive = mg.Ey(properties.i(), false) || properties.z().Contains("PASSWORD") || properties.z().Contains("SENSITIVE");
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
