/*
 * PSQ variant whose dt hands out a fresh PSd each call; the buffer constructors pass their range
 * to the inherited a.
 */
namespace dwo220E
{
    internal sealed class PST : PSQ
    {
        //Constructors.
        internal PST() { }
        internal PST(byte[] buffer, int offset, int count) : this() { this.a(buffer, offset, count); }
        /// <summary>
        /// Reading buffer.Length means a null buffer throws before a is reached.
        /// </summary>
        internal PST(byte[] buffer) : this(buffer, 0, buffer.Length) { }

        protected internal override PSx dt()
        {
            PSx codec = new PSd();
            return codec;
        }
    }
}
