namespace rxo240o
{
	/// <summary>
	/// Holds one raw selection node, written back unchanged.
	/// </summary>
	sealed class SheetSelectionNode
	{
		string node;
		public SheetSelectionNode(string nodeStr)
		{
			node = nodeStr;
		}
		public string w()
		{
			string text = node;
			return text;
		}
	}
}
