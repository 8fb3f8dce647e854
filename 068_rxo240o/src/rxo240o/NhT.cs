namespace rxo240o
{
	/// <summary>
	/// Holds one raw selection node, written back unchanged.
	/// </summary>
	sealed class NhT
	{
		string node;
		public NhT(string nodeStr)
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
