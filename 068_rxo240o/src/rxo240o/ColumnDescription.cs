namespace rxo240o
{
	/// <summary>
	/// Column description: Q is the header name, s the internal name and b the data type, as used
	/// by the header and read operations.
	/// </summary>
	internal class ColumnDescription
	{
		public int N;
		public int C;
		public string Q;
		public string b;
		public string s;
	}
}
