/*
 * Wraps NSSystem QoS calls: one applies settings to a socket pair through a by-reference handle,
 * the other closes that handle.
 */
using System.Net.Sockets;
using nsoftware.Sys.Internal.Public;

namespace App.Data
{
    internal sealed class QosWrapper
    {
        public static void ApplyQos(Socket socket, Socket remoteSocket, ref nint qosHandle, short trafficType, ref int flowId, int flags)
        {
            // When traffic type and flags are both zero, UpdateQOS is skipped and qosHandle and
            // flowId stay unchanged.
            bool nothingRequested = trafficType == 0 && flags == 0;
            if (!nothingRequested)
            {
                NSSystem.UpdateQOS(socket, remoteSocket, null, ref qosHandle, trafficType, ref flowId, flags);
            }
        }

        public static void ReleaseQosHandle(ref nint qosHandle)
        {
            bool isEmpty = !(qosHandle != System.IntPtr.Zero);
            if (!isEmpty)
            {
                NSSystem.QOSCloseHandle(qosHandle);
                // Zeroing the handle makes a repeated release skip the close.
                qosHandle = System.IntPtr.Zero;
            }
        }
    }
}
