namespace rxo240o {
	/// <summary>
	/// The connection-string builder the provider's factory hands out (CCg.CreateConnectionStringBuilder): the Excel
	/// connection-string builder, with its settings and their defaults.
	/// </summary>
	internal class CCx : System.Data.CData.Excel.ExcelConnectionStringBuilder {
		public CCx() {
		}
	}
}
