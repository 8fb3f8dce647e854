namespace ft220W
{
	/// <summary>
	/// Start event: version, server version string, creation time.
	/// </summary>
	internal class StartEvent : BinlogEvent
	{
		public int S;
		public string N;
		public int q;
		public StartEvent() : base(1)
		{
		}
	}
}
