namespace rxo240o {
	/// <summary>The data adapter the provider's internal factory hands out (InternalProviderFactory.CreateDataAdapter).</summary>
	internal class InternalDataAdapter : System.Data.CData.Excel.ExcelDataAdapter {
	}
}
