namespace ft220W
{
	/// <summary>
	/// Table map: id, names, column types O and metadata R.
	/// </summary>
	internal class TableMapEvent : BinlogEvent
	{
		public byte[] d;
		public int aim;
		public string Y;
		public string f;
		public int[] O;
		public int[] R;
		public byte[] U;
		public TableMapEvent() : base(19)
		{
		}
	}
}
