/*
 * Passes QOS requests to NSSystem, skipping updates when traffic type and flags are both zero, and
 * closes a QOS handle only if it is set.
 */
using System;
using System.Net.Sockets;
using nsoftware;
using nsoftware.Sys.Internal.Public;

namespace cg190q {
    internal sealed class QosHelper {
        /// <summary>
        /// Updates the QOS of the socket
        /// </summary>
        public static void UpdateQos(Socket socket, Socket connection, ref IntPtr qosHandle, short trafficType, ref int flowId, int flags) {
            // With both values zero, no update is made, so qosHandle and flowId keep their values.
            bool flag = trafficType == 0 && flags == 0;
            if (!flag) {
                NSSystem.UpdateQOS(socket, connection, null, ref qosHandle, trafficType, ref flowId, flags);
            }
        }

        /// <summary>
        /// Closes the QOS session.
        /// </summary>
        public static void CloseQos(ref IntPtr qosHandle) {
            bool flag = qosHandle != IntPtr.Zero;
            if (flag) {
                NSSystem.QOSCloseHandle(qosHandle);
                // Clearing the caller's handle makes a second CloseQos call do nothing instead of
                // closing the same handle again.
                qosHandle = IntPtr.Zero;
            }
        }
    }
}
