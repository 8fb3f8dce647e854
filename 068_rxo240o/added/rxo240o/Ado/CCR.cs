namespace rxo240o {
	/// <summary>The command builder the provider's internal factory hands out (CCg.CreateCommandBuilder).</summary>
	internal class CCR : System.Data.CData.Excel.ExcelCommandBuilder {
	}
}
