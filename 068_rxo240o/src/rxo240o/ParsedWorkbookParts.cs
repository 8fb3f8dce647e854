namespace rxo240o
{
	/// <summary>
	/// Parsed workbook parts, handed over so a new reader can reuse them instead of parsing them
	/// again.
	/// </summary>
	internal class ParsedWorkbookParts
	{
		internal SharedStringsPartReader g;
		internal WorkbookPartReader H;
		internal StylesPartReader t;
		internal RelationshipsPartReader W;
		internal SheetTablesReader[] s;
	}
}
