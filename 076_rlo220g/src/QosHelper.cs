/*
 * Applies and releases socket quality-of-service settings through NSSystem, with both methods
 * sharing one handle passed by reference.
 */
namespace rlo220g
{
    using nsoftware.Sys.Internal.Public;
    using System;
    using System.Net.Sockets;
    using System.Runtime.CompilerServices;

    internal sealed class QosHelper
    {
        public static void W(Socket primarySocket, Socket secondarySocket, ref IntPtr qosHandle, short trafficType, ref int flowId, int qosFlags)
        {
            // When both values are zero, no QoS is requested and the handle and flow id stay
            // unchanged.
            if ((trafficType != 0x0000) || (qosFlags != 0x0000))
            {
                NSSystem.UpdateQOS(primarySocket, secondarySocket, null, ref qosHandle, trafficType, ref flowId, qosFlags);
            }
        }

        public static void j(ref IntPtr qosHandle)
        {
            if (qosHandle != IntPtr.Zero)
            {
                NSSystem.QOSCloseHandle(qosHandle);
                // Zeroing the handle makes a repeated call do nothing instead of closing it twice.
                qosHandle = IntPtr.Zero;
            }
        }
    }
}
