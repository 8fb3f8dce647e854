/*
 * Forwards QoS updates for a socket pair to an external routine, skipping the call when traffic
 * type and flags are both zero, and releases the QoS handle passed by reference.
 */
using System;
using System.Net.Sockets;

namespace NetworkQos
{
    internal sealed class QosHelper
    {
        public static void UpdateQos(Socket socket, Socket otherSocket, ref IntPtr qosHandle, short trafficType, ref Int32 flowId, Int32 flags)
        {
            if (trafficType == 0 && flags == 0) return;
            nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(socket, otherSocket, null, ref qosHandle, trafficType, ref flowId, flags);
        }
        public static void CloseQosHandle(ref IntPtr qosHandle)
        {
            if (qosHandle == IntPtr.Zero) return;
            nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(qosHandle);
            // Zeroing the caller's handle makes a second close return early instead of closing it
            // again.
            qosHandle = IntPtr.Zero;
        }
    }
}
