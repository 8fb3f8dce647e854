namespace rxo240o {
	/// <summary>The command builder the provider's internal factory hands out (InternalProviderFactory.CreateCommandBuilder).</summary>
	internal class InternalCommandBuilder : System.Data.CData.Excel.ExcelCommandBuilder {
	}
}
