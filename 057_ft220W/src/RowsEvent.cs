namespace ft220W
{
    /// <summary>
    /// Rows event; T holds rows, h holds update after-images.
    /// </summary>
    internal class RowsEvent : BinlogEvent
    {
        public byte[] m;
        public int a;
        public byte[] p;
        public dQC<object[]> T;
        public dQC<object[]> h;
        public RowsEvent(int b) : base(b)
        {
        }
    }
}
