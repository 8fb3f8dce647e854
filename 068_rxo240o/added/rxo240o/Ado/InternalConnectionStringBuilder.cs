namespace rxo240o {
	/// <summary>
	/// The connection-string builder the provider's factory hands out (InternalProviderFactory.CreateConnectionStringBuilder): the Excel
	/// connection-string builder, with its settings and their defaults.
	/// </summary>
	internal class InternalConnectionStringBuilder : System.Data.CData.Excel.ExcelConnectionStringBuilder {
		public InternalConnectionStringBuilder() {
		}
	}
}
