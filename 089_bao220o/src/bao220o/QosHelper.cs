/*
 * Wraps two NSSystem QoS calls: UpdateQos passes the settings on with a null endpoint unless
 * traffic type and rate are both zero, and CloseQosHandle closes a nonzero handle.
 */
using System;
using System.Net;
using System.Net.Sockets;
using nsoftware.Sys.Internal.Public;

namespace bao220o
{
    internal sealed class QosHelper
    {
        public static void UpdateQos(Socket socket, Socket otherSocket, ref IntPtr qosHandle, short trafficType, ref int flowId, int rate)
        {
            bool skip = trafficType == 0 && rate == 0;
            if (!skip)
            {
                NSSystem.UpdateQOS(socket, otherSocket, (EndPoint)null, ref qosHandle, trafficType, ref flowId, rate);
            }
        }

        public static void CloseQosHandle(ref IntPtr qosHandle)
        {
            bool isClosed = !(qosHandle != IntPtr.Zero);
            if (!isClosed)
            {
                NSSystem.QOSCloseHandle(qosHandle);
                // Zeroing the handle makes a repeated call skip the close instead of closing the
                // same handle twice.
                qosHandle = IntPtr.Zero;
            }
        }
    }
}
