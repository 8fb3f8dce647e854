/*
 * Passes a socket pair's QoS settings to native calls only when a traffic type or priority is set,
 * and closes a held QoS handle once by resetting it afterward.
 */
using System;
using System.Net.Sockets;
using nsoftware.Sys.Internal.Public;

namespace rqo220f {
    internal sealed class QosHelper {
        public static void UpdateQos(Socket socket, Socket remoteSocket, ref IntPtr qosHandle, short trafficType, ref int flowId, int priority) {
            // When both values are zero, no native call is made and qosHandle and flowId keep
            // their values.
            if (trafficType != 0 || priority != 0) {
                NSSystem.UpdateQOS(socket, remoteSocket, null, ref qosHandle, trafficType, ref flowId, priority);
            }
        }

        public static void CloseQos(ref IntPtr qosHandle) {
            if (qosHandle != IntPtr.Zero) {
                NSSystem.QOSCloseHandle(qosHandle);
                // Zeroing the handle makes a repeated CloseQos call do nothing.
                qosHandle = IntPtr.Zero;
            }
        }
    }
}
