/*
 * Applies and releases socket quality-of-service settings through NSSystem, keeping the handle and
 * flow id in caller-owned refs so a later close can release that handle.
 */
namespace SuiteCrmConnector
{
    using System;
    using System.Net.Sockets;
    using nsoftware.Sys.Internal.Public;

    internal sealed class SocketQosHelper
    {
        public static void ApplyQos(System.Net.Sockets.Socket socket, Socket parentSocket, ref IntPtr qosHandle, short trafficType, ref int flowId, int outgoingRate)
        {
            // The update is skipped only when traffic type and outgoing rate are both zero,
            // leaving qosHandle and flowId untouched.
            bool qosDisabled = trafficType == 0 && outgoingRate == 0;
            if (!qosDisabled)
            {
                NSSystem.UpdateQOS(socket, parentSocket, null, ref qosHandle, trafficType, ref flowId, outgoingRate);
            }
        }

        public static void CloseQosHandle(ref IntPtr qosHandle)
        {
            bool noHandle = qosHandle == IntPtr.Zero;
            if (!noHandle)
            {
                NSSystem.QOSCloseHandle(qosHandle);
                // Resetting to zero makes a repeated close call do nothing.
                qosHandle = IntPtr.Zero;
            }
        }
    }
}
