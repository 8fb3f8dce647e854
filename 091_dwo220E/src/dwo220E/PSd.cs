/*
 * PSx implementation that forwards Ae's long and buffer range to Pdx.W, and returns the long
 * Pdx.yq gives for a buffer range.
 */
using System.Net.Sockets;
using System.Runtime.CompilerServices;
namespace dwo220E
{
    internal sealed class PSd : PSx
    {
        public override void Ae(long value, byte[] buffer, int offset, int count)
        {
            Pdx.W(value, buffer, offset, count);
        }

        public override long cK(byte[] buffer, int offset, int count)
        {
            long result = Pdx.yq(buffer, offset, count);
            return result;
        }
    }
}
