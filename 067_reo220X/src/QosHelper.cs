/*
 * Wraps the library's QoS calls for a socket pair: UpdateQos sets traffic type and priority,
 * keeping the handle and flow id in caller-held refs that CloseQosHandle later releases.
 */
using System;
using System.Net;

namespace reo220X
{
	internal sealed class QosHelper
	{
		public static void UpdateQos(System.Net.Sockets.Socket primarySocket, System.Net.Sockets.Socket secondarySocket, ref IntPtr qosHandle, short trafficType, ref int flowId, int priorityValue)
		{
			bool flag = trafficType == 0 && priorityValue == 0;
			if (!flag)
			{
				nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(primarySocket, secondarySocket, (EndPoint)null, ref qosHandle, trafficType, ref flowId, priorityValue);
			}
		}
		public static void CloseQosHandle(ref IntPtr qosHandle)
		{
			bool flag = !(qosHandle != System.IntPtr.Zero);
			if (!flag)
			{
				nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(qosHandle);
				// Zeroing the caller's handle makes any repeat call do nothing.
				qosHandle = System.IntPtr.Zero;
			}
		}
	}
}
