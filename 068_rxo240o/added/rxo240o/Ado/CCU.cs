namespace rxo240o {
	/// <summary>
	/// The command the provider's internal factory hands out (CCg.CreateCommand): the provider's command, run on the
	/// internal connection CCA (or on an ExcelConnection).
	/// </summary>
	internal class CCU : System.Data.CData.Excel.ExcelCommand {
	}
}
