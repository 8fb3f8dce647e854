/*
 * Forwards socket QOS settings to NSSystem and later closes the handle that is filled in, passed
 * by reference so callers keep it across calls.
 */
using System;
using System.Net.Sockets;
namespace App.Security.BlockCipher
{
    internal sealed class SocketQosHelper
    {
        public static void ApplyQos(Socket socket, Socket peerSocket, ref IntPtr qosHandle, short trafficType, ref int flowId, int flags)
        {
            // With traffic type 0 and flags 0, no call is made, so qosHandle and flowId stay as
            // given.
            bool skip = trafficType == 0 && flags == 0;
            if (!skip)
            {
                nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(socket, peerSocket, null, ref qosHandle, trafficType, ref flowId, flags);
            }
        }

        public static void ReleaseQosHandle(ref IntPtr qosHandle)
        {
            bool isZero = !(qosHandle != IntPtr.Zero);
            if (!isZero)
            {
                nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(qosHandle);
                // Zeroing the handle makes a repeated release do nothing.
                qosHandle = IntPtr.Zero;
            }
        }
    }
}
