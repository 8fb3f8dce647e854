/*
 * BQi is a BQn whose pG returns a new BQT on each call, so BQT's Muh.t and Muh.CJ serve as its
 * codec.
 */
namespace fbo220A
{
    using fbo220A;


    internal sealed class BQi : BQn
    {
        internal BQi()
        {
        }

        internal BQi(byte[] buffer, int offset, int count)
            : this()
        {
            // Runs after the parameterless constructor, handing the given byte range to the
            // inherited YY.
            this.YY(buffer, offset, count);
        }

        internal BQi(byte[] buffer)
            : this(buffer, 0, buffer.Length)
        {
        }

        protected internal override BQD pG()
        {
            BQD codec = new BQT();
            return codec;
        }
    }
}
