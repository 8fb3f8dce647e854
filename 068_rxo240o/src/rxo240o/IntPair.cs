/*
 * Holds two public mutable integers, both zero until assigned.
 */
namespace rxo240o
{
    internal sealed class IntPair
    {
        public IntPair()
        {
        }

        public int First;

        public int Second;
    }
}
