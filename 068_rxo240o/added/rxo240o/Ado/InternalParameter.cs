namespace rxo240o {
	/// <summary>The parameter the provider's internal factory hands out (InternalProviderFactory.CreateParameter).</summary>
	internal class InternalParameter : System.Data.CData.Excel.ExcelParameter {
	}
}
