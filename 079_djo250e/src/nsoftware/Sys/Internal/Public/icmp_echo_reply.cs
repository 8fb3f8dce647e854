/*
 * Describes an echo reply: address and status as ints, round-trip time, the size of the reply data
 * and a pointer to it, and its IP options.
 */
using System;
using System.ComponentModel;

namespace nsoftware.Sys.Internal.Public
{
    [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
    internal struct icmp_echo_reply
    {
        public int Address;
        public int Status;
        public int RoundTripTime;
        public short DataSize;
        public short Reserved;
        public IntPtr Data;
        public ip_option_information Options;
    }
}
