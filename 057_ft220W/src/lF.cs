/*
 * Row event: pz.fj stores before-row values in T and after-row values in h.
 */
namespace ft220W
{
    internal class lF : lT
    {
        public byte[] m;
        public int a;
        public byte[] p;
        public dQC<object[]> T;
        public dQC<object[]> h;
        public lF(int b) : base(b)
        {
        }
    }
}
