/*
 * Applies QOS traffic type and outbound bandwidth limits to a socket through NSSystem, keeping the
 * handle and flow ID in caller-owned ref variables, and later closes that handle.
 */
#region Usings

using System;

#endregion

namespace App.Caching
{
    internal sealed class QosManager
    {
        #region NSSystem Use of QOS

        public static void ApplyQosSettings(System.Net.Sockets.Socket sock, System.Net.Sockets.Socket internalSocket, ref nint handle, short trafficType, ref int flowID, int maxOutboundBandwidth)
        {
            // With both values zero no QOS is requested, so handle and flowID stay unchanged.
            if (trafficType != 0 || maxOutboundBandwidth != 0)
            {
                nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(sock, internalSocket, null, ref handle, trafficType, ref flowID, maxOutboundBandwidth);
            }
        }

        public static void CloseQosHandle(ref nint handle)
        {
            if (handle != IntPtr.Zero)
            {
                nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(handle);

                // Resetting to zero makes a repeated close a no-op.
                handle = IntPtr.Zero;
            }
        }

        #endregion
    }
}
