/*
 * Guards native QoS calls for a socket pair, skipping the update when both traffic type and flags
 * are zero and the close when the handle is zero.
 */
using nsoftware.Sys.Internal.Public;
using System.Net.Sockets;
using System;

namespace MongoSqlBridge
{
	internal sealed class QosInterop
	{
		public static void UpdateQos(Socket socket, Socket peerSocket, ref IntPtr qosHandle, Int16 trafficType, ref Int32 flowId, Int32 flags)
		{
			Boolean skip = trafficType == 0 && flags == 0;
			if (!skip)
			{
				NSSystem.UpdateQOS(socket, peerSocket, null, ref qosHandle, trafficType, ref flowId, flags);
			}
		}

		public static void ReleaseQosHandle(ref IntPtr qosHandle)
		{
			Boolean isEmpty = qosHandle != IntPtr.Zero ? false : true;
			if (!isEmpty)
			{
				NSSystem.QOSCloseHandle(qosHandle);
				// Resetting the handle makes a second release call do nothing.
				qosHandle = IntPtr.Zero;
			}
		}
	}
}
