/*
 * Passes QoS updates for a socket to NSSystem only when a traffic type or priority is set, and
 * closes a nonzero QoS handle, then clears it.
 */
using System;
using System.Net;
using System.Net.Sockets;
using nsoftware.Sys.Internal.Public;
namespace fx220L
{
    internal sealed class QosHelper
    {
        public static void UpdateQos(Socket socket, Socket targetSocket, ref nint qosHandle, short trafficType, ref int flowId, int priority)
        {
            // If both are zero, qosHandle and flowId stay unchanged.
            bool num = trafficType == 0 && priority == 0;
            if (!num)
            {
                NSSystem.UpdateQOS(socket, targetSocket, (EndPoint)null, ref qosHandle, trafficType, ref flowId, priority);
            }
        }

        public static void CloseQosHandle(ref nint qosHandle)
        {
            bool num = qosHandle == IntPtr.Zero;
            if (!num)
            {
                NSSystem.QOSCloseHandle(qosHandle);
                // Zeroing makes later calls skip the close.
                qosHandle = IntPtr.Zero;
            }
        }
    }
}
