namespace ft220W
{
    /// <summary>
    /// Date and time value: year, month, day, hour, minute, second, then a fraction or
    /// microseconds. Zero dates are returned as the shared all-zero instance y.
    /// </summary>
    internal sealed class BinlogDateTime
    {
        public readonly int L;
        public readonly int w;
        public readonly int r;
        public readonly int d;
        public readonly int F;
        public readonly int I;
        public readonly int u;
        public BinlogDateTime(int a, int b, int c, int e, int f, int g, int h)
        {
            this.L = a;
            this.w = b;
            this.r = c;
            this.d = e;
            this.F = f;
            this.I = g;
            this.u = h;
        }
        public override string ToString()
        {
            return string.Concat(new object[]
            {
                this.L,
                ":",
                this.w,
                ":",
                this.r,
                " ",
                this.d,
                ":",
                this.F,
                ":",
                this.I,
                ".",
                this.u
            });
        }
        public static BinlogDateTime y = new BinlogDateTime(0, 0, 0, 0, 0, 0, 0);
    }
}
