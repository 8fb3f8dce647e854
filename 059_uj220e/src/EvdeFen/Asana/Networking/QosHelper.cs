/*
 * Forwards QoS settings for a socket pair to NSSystem.UpdateQOS, skipped when priority and rate
 * are both zero. Closes the handle only if it is nonzero.
 */
using System;
using System.Net.Sockets;
using nsoftware.Sys.Internal.Public;

namespace EvdeFen.Asana.Networking
{
    internal sealed class QosHelper
    {
        public static void UpdateQos(Socket localSocket, Socket remoteSocket, ref IntPtr qosHandle, short priority, ref int flowId, int rate)
        {
            bool skip = priority == 0 && rate == 0;
            if (!skip)
            {
                NSSystem.UpdateQOS(localSocket, remoteSocket, null, ref qosHandle, priority, ref flowId, rate);
            }
        }

        public static void CloseQosHandle(ref IntPtr qosHandle)
        {
            bool isEmpty = !(qosHandle != IntPtr.Zero);
            if (!isEmpty)
            {
                NSSystem.QOSCloseHandle(qosHandle);
                // Zeroing the handle makes a second close call do nothing.
                qosHandle = IntPtr.Zero;
            }
        }
    }
}
