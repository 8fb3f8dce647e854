namespace ft220W
{
	/// <summary>
	/// Format description event; Y holds per-type post-header lengths.
	/// </summary>
	internal class FormatDescriptionEvent : BinlogEvent
	{
		public int k;
		public string aij;
		public int i;
		public int y;
		public byte[] Y;
		public FormatDescriptionEvent() : base(15)
		{
		}
	}
}
