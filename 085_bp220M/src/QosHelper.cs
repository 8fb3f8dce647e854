using System;
using System.Net.Sockets;
using nsoftware.Sys.Internal.Public;

namespace bp220M
{
    /// <summary>
    /// This class uses nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS.
    /// </summary>
    internal sealed class QosHelper
    {
        /// <summary>
        /// Updates the QOS attributes for the provided IntPtr subflow by setting the associated attribute Id, Value, and FlowRate.
        /// </summary>
        public static void UpdateQos(Socket socket, Socket dgramSocket, ref IntPtr qosSubflow, short qosAttrId, ref int qosAttrValue, int qosFlowRate)
        {
            // The update is skipped only when both the attribute id and the flow rate are zero;
            // either one alone being set is enough to apply settings.
            if (!(qosAttrId == 0 && qosFlowRate == 0))
            {
                NSSystem.UpdateQOS(socket, dgramSocket, null, ref qosSubflow, qosAttrId, ref qosAttrValue, qosFlowRate);
            }
        }

        /// <summary>
        /// Closes the QOS IntPtr handle.
        /// </summary>
        public static void CloseQosHandle(ref IntPtr qosSubflow)
        {
            // A zero handle means no subflow is open.
            if (!(qosSubflow == IntPtr.Zero))
            {
                NSSystem.QOSCloseHandle(qosSubflow);
                // Clearing the handle after closing makes a repeated call a no-op, so the same
                // subflow is never closed twice.
                qosSubflow = IntPtr.Zero;
            }
        }
    }
}
