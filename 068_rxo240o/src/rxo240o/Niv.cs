namespace rxo240o
{
	/// <summary>
	/// Parsed workbook parts, handed over so a new reader can reuse them instead of parsing them
	/// again.
	/// </summary>
	internal class Niv
	{
		internal NJB g;
		internal NJO H;
		internal NiQ t;
		internal NJZ W;
		internal SheetTablesReader[] s;
	}
}
