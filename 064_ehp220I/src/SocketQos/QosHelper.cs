/*
 * Wraps QoS calls on a socket through a shared handle: UpdateQos skips the call when traffic type
 * and flags are both zero, and CloseQosHandle releases a nonzero handle.
 */
using System;
using System.Net.Sockets;

namespace SocketQos
{

	internal sealed class QosHelper
	{
			public static void UpdateQos(Socket socket, Socket remoteSocket, ref IntPtr qosHandle, short trafficType, ref int flowId, int flags)
			{
				bool flag = (int)trafficType == 0 && flags == 0;
				if (!flag)
				{
					global::nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(socket, remoteSocket, null, ref qosHandle, trafficType, ref flowId, flags);
				}
			}

			public static void CloseQosHandle(ref IntPtr qosHandle)
			{
				bool flag = qosHandle != IntPtr.Zero;
				if (flag)
				{
					global::nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(qosHandle);
					// Resetting to zero makes a second close a no-op.
					qosHandle = IntPtr.Zero;
				}
			}
	}
}
