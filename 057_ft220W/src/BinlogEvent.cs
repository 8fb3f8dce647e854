namespace ft220W
{
	/// <summary>
	/// Base event: type code, timestamp and server id.
	/// </summary>
	internal class BinlogEvent
	{
		public readonly int R;
		public int n;
		public int c;
		public BinlogEvent(int a)
		{
			this.R = a;
		}
	}
}
