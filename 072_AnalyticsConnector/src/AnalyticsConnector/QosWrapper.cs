using System;
using System.Net.Sockets;
using nsoftware.Sys.Internal.Public;

namespace AnalyticsConnector
{
    /// <summary>
    /// Helper class for dealing with network functions
    /// </summary>
    internal sealed class QosWrapper
    {
        /// <summary>
        /// Applies QoS marking only when a DSCP value or priority is requested. hQOS and DSCPStatus
        /// are passed by reference so the caller keeps the handle for CloseQosHandle.
        /// </summary>
        public static void ApplyQos(Socket socket, Socket udpSocket, ref IntPtr hQOS, short dscp, ref int DSCPStatus, int priority)
        {
            if (dscp !=0 || priority != 0)
            {
                NSSystem.UpdateQOS(socket, udpSocket, null, ref hQOS, dscp, ref DSCPStatus, priority );
            }

        }
        #region QOS
        /// <summary>
        /// Releases the QOS handle
        /// </summary>
        /// <param name="hQOS">Reference to handle</param>
        public static void CloseQosHandle(ref IntPtr hQOS)
        {
            if( hQOS != IntPtr.Zero )
            {
                NSSystem.QOSCloseHandle(hQOS);	
                // Zeroing the handle makes repeated calls do nothing, so it is never closed twice.
                hQOS = IntPtr.Zero;
            }
        }

        #endregion
    }
}
