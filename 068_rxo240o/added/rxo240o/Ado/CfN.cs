namespace rxo240o {
	/// <summary>The parameter the provider's internal factory hands out (CCg.CreateParameter).</summary>
	internal class CfN : System.Data.CData.Excel.ExcelParameter {
	}
}
