/*
 * Describes an ICMPv6 echo reply with one-byte packing: the replying IPv6 address, a status code,
 * the round-trip time and a pointer to the reply data.
 */
using System;
using System.ComponentModel;

namespace nsoftware.Sys.Internal.Public
{
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    [global::System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
    internal struct icmp6_echo_reply
    {
        public ipv6_address_ex Address;
        public uint Status;
        public uint RoundTripTime;
        public IntPtr Data;
    }
}
