namespace rxo240o {
	/// <summary>
	/// The command the provider's internal factory hands out (InternalProviderFactory.CreateCommand): the provider's command, run on the
	/// internal connection CCA (or on an ExcelConnection).
	/// </summary>
	internal class InternalCommand : System.Data.CData.Excel.ExcelCommand {
	}
}
