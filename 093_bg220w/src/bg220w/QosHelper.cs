/*
 * Wraps native socket QoS calls, applying settings only when a flow rate or write limit is set,
 * and closing a QoS handle once.
 */
using System;
using System.Net.Sockets;
using nsoftware.Sys.Internal.Public;

namespace bg220w {
    internal sealed class QosHelper
    {
        public static void UpdateQos(Socket socket, Socket _aSocket, ref IntPtr qosHandle, short qosFlowRate, ref int qosFlowId, int writeLimit)
        {
            // Proceeds unless both values are zero, so rate 0 with limit 500 still updates.
            bool bContinue = !((qosFlowRate == 0) && (writeLimit == 0));
            if (bContinue == true)
            {
                nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(socket, _aSocket, null, ref qosHandle, qosFlowRate, ref qosFlowId, writeLimit);
            }
        }

        public static void CloseQosHandle(ref IntPtr qosHandle)
        {
            bool bConnected = (qosHandle != IntPtr.Zero);

            if (bConnected == true)
            {
                nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(qosHandle);
                // Resetting to zero makes a second close do nothing.
                qosHandle = IntPtr.Zero;
            }
        }
    }
}
