namespace ft220W
{
	/// <summary>
	/// Rotate event: position, next log name, trailing value.
	/// </summary>
	internal class RotateEvent : BinlogEvent
	{
		public long Y;
		public string aik;
		public int ail;
		public RotateEvent() : base(4)
		{
		}
	}
}
