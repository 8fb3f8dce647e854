/*
 * Applies QoS settings to a socket pair through NSSystem and closes the QoS handle afterwards; the
 * handle and flow id pass by ref straight through to UpdateQOS.
 */
using System;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using nsoftware.Sys.Internal.Public;
namespace Couchbase.Provider {
    internal sealed class QosManager {
        // invoke tqos api
        public static void UpdateSocketQos(Socket socket, Socket remoteSocket, ref IntPtr qosHandle, short trafficType, ref int flowId, int priority) {
            // When traffic type and priority are both zero, no call is made and the handle and
            // flow id keep their passed-in values.
            bool nothingConfigured = trafficType == 0 && priority == 0;
            if (!nothingConfigured) { // see if anything is configured
                NSSystem.UpdateQOS(socket, remoteSocket, null, ref qosHandle, trafficType, ref flowId, priority);
            }
        }
        // close tqos handle
        public static void CloseQosHandle(ref IntPtr qosHandle) {
            bool exists = qosHandle != IntPtr.Zero;
            if (exists) { // exists - close
                NSSystem.QOSCloseHandle(qosHandle);
                // Zeroing the handle makes a second close do nothing.
                qosHandle = IntPtr.Zero;
            }
        }
    }
}
