/*
 * Applies and releases socket quality-of-service settings through a native handle that callers
 * keep by reference and pass back between calls.
 */
using System;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Resources;

namespace App.Cryptography {
    internal sealed class QosController {
        public static void UpdateQos(Socket socket, Socket remoteSocket, ref IntPtr qosHandle, Int16 priority, ref Int32 flowId, int rateLimit) {
            // The native call is skipped only when both values are zero; priority 0 with rateLimit
            // 500 still updates.
            bool skipUpdate = priority == 0 && rateLimit == 0;
            if (!skipUpdate) {
                nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(socket, remoteSocket, null, ref qosHandle, priority, ref flowId, rateLimit);
            }
        }
        public static void ReleaseQosHandle(ref IntPtr qosHandle) {
            bool noHandle = !(qosHandle != IntPtr.Zero);
            if (!noHandle) {
                nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(qosHandle);
                // Zeroing the handle makes a second release a no-op.
                qosHandle = IntPtr.Zero;
            }
        }
    }
}
