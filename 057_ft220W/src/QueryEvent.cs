namespace ft220W
{
	/// <summary>
	/// Query event; x is the database, p the statement text.
	/// </summary>
	internal class QueryEvent : BinlogEvent
	{
		public int Y;
		public int f;
		public int A;
		public string x;
		public string p;
		public QueryEvent() : base(2)
		{
		}
	}
}
