/*
 * Wraps library QoS calls: updates are skipped when priority and traffic type are both zero, and
 * handles are closed only when nonzero.
 */
using System;
using System.ComponentModel.Design;
using System.Data.Common;
using System.Resources;

namespace NetworkInternals {
   internal sealed class QosHelper {
      public static void UpdateQos(System.Net.Sockets.Socket socket, System.Net.Sockets.Socket peerSocket, ref global::System.IntPtr qosHandle, short priority, ref int flowId, int trafficType) {
         bool nothingToSet = priority == 0 && trafficType == 0;
         if (!nothingToSet) {
            // The null endpoint and by-ref handle and flow id let the call update the caller's
            // values.
            nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(socket, peerSocket, (System.Net.EndPoint)null, ref qosHandle, priority, ref flowId, trafficType);
         }
      }

      public static void CloseQosHandle(ref global::System.IntPtr qosHandle) {
         bool isEmpty = !(qosHandle != System.IntPtr.Zero);
         if (!isEmpty) {
            nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(qosHandle);
            // Zeroing makes a repeated close a no-op rather than closing the same handle twice.
            qosHandle = System.IntPtr.Zero;
         }
      }
   }
}
