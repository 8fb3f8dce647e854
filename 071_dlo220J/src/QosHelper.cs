/*
 * Applies QoS settings to a socket pair through NSSystem and later releases the handle, which both
 * methods share by reference.
 */
using System;
using System.Net.Sockets;
using dlo220J;
using nsoftware.Sys.Internal.Public;

namespace dlo220J
{
    internal sealed class QosHelper
    {
        public static void UpdateQos(Socket socket, Socket remoteSocket, ref IntPtr qosHandle, short trafficType, ref int flowId, int rate)
        {
            // With traffic type and rate both zero, the native call is skipped and the handle and
            // flow id stay unchanged.
            bool nothingToApply = trafficType == 0 && rate == 0;
            if (!nothingToApply)
            {
                NSSystem.UpdateQOS(socket, remoteSocket, null, ref qosHandle, trafficType, ref flowId, rate);
            }
        }

        public static void CloseQosHandle(ref IntPtr qosHandle)
        {
            bool hasNoHandle = !(qosHandle != (IntPtr)0);
            if (!hasNoHandle)
            {
                NSSystem.QOSCloseHandle(qosHandle);
                // Zeroing the handle makes a second close do nothing.
                qosHandle = (IntPtr)(0);
            }
        }
    }
}
