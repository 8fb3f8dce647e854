/*
 * Applies QoS settings to a socket through the library and releases the handle that call keeps by
 * reference.
 */
using System;
namespace bj220w
{
   internal sealed class QosHelper
   {
      public static void UpdateQos(System.Net.Sockets.Socket socket, System.Net.Sockets.Socket otherSocket, ref IntPtr qosHandle, short trafficType, ref int flowId, int flags)
      {
         // Both zero means nothing to apply, so qosHandle and flowId stay untouched.
         if (trafficType != 0 || flags != 0)
            nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(socket, otherSocket, null, ref qosHandle, trafficType, ref flowId, flags);
      }

      public static void CloseQosHandle(ref IntPtr qosHandle)
      {
         if (qosHandle != IntPtr.Zero)
         {
            nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(qosHandle);
            // Zeroing makes a repeated close a no-op.
            qosHandle = IntPtr.Zero;
         }
      }
   }
}
