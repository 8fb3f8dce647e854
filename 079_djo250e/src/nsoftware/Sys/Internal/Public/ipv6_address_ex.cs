/*
 * Lays out an IPv6 address block with one-byte packing, so the fields sit without padding: port,
 * flow info, the 16-byte address and a scope ID.
 */
using System.ComponentModel;

namespace nsoftware.Sys.Internal.Public
{
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    [global::System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
    internal struct ipv6_address_ex
    {
        public short Port;
        public int FlowInfo;
        /// <summary>
        /// ByValArray with SizeConst 16 marshals Address inline as a fixed 16-byte block rather
        /// than as a pointer to an array.
        /// </summary>
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] Address;
        public uint ScopeID;
    }
}
