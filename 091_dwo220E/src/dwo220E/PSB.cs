/*
 * PSx implementation that passes Ae's long and buffer range straight to Pdx.Q, and gets cK's long
 * from Pdx.yF over the same range.
 */
using System.Net.Sockets;
using System.Runtime.CompilerServices;
namespace dwo220E
{
    internal sealed class PSB : PSx
    {
        public override void Ae(long value, byte[] buffer, int offset, int count)
        {
            Pdx.Q(value, buffer, offset, count);
        }

        public override long cK(byte[] buffer, int offset, int count)
        {
            long result = Pdx.yF(buffer, offset, count);
            return result;
        }
    }
}
