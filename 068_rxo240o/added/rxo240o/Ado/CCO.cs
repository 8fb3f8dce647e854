namespace rxo240o {
	/// <summary>The data adapter the provider's internal factory hands out (CCg.CreateDataAdapter).</summary>
	internal class CCO : System.Data.CData.Excel.ExcelDataAdapter {
	}
}
