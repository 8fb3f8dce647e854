/*
 * Wraps native QoS calls that release a flow handle or pass sockets and marking values through to
 * NSSystem.UpdateQOS.
 */
namespace SocketQos {
    using nsoftware.Sys.Internal.Public;
    using System;
    using System.Net;
    using System.Net.Sockets;

    internal sealed class QosHelper {
        public static void CloseFlow(ref IntPtr flowId) {
            if (flowId != IntPtr.Zero) {
                NSSystem.QOSCloseHandle(flowId);

                // Zeroing the caller's handle makes a repeated CloseFlow a no-op.
                flowId = IntPtr.Zero;
            }
        }

        public static void UpdateFlow(Socket socket, Socket udpSocket, ref IntPtr flowId, short dscp, ref int qosError, int appId) {
            // With dscp and appId both zero, nothing is called and flowId and qosError stay
            // unchanged.
            if (dscp != 0 || appId != 0) {
                NSSystem.UpdateQOS(socket, udpSocket, (EndPoint)null, ref flowId, dscp, ref qosError, appId);
            }
        }
    }
}
