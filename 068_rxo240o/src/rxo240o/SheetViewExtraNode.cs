namespace rxo240o
{
	/// <summary>
	/// Holds one raw extra sheetView child node, written back unchanged.
	/// </summary>
	sealed class SheetViewExtraNode
	{
		string node;
		public SheetViewExtraNode(string nodeStr)
		{
			node = nodeStr;
		}
		public string y()
		{
			string text = node;
			return text;
		}
	}
}
