/*
 * Carries IP options for an echo request: time-to-live, type of service, flags, and a pointer to
 * raw option bytes with their count.
 */
using System;
using System.ComponentModel;

namespace nsoftware.Sys.Internal.Public
{
    [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
    internal struct ip_option_information
    {
        public byte Ttl;
        public byte Tos;
        public byte Flags;
        public byte OptionsSize;
        public IntPtr OptionsData;
    }
}
