/*
 * Forwards QoS updates for a socket pair to NSSystem, skipping them when traffic type and flow
 * rate are both zero, and closes QoS handles once.
 */
using System;
using nsoftware.Sys.Internal.Public;

namespace Networking
{
internal sealed class QosHelper
{
	public static void UpdateQos(System.Net.Sockets.Socket socket, System.Net.Sockets.Socket remoteSocket, ref IntPtr qosHandle, short trafficType, ref int flowId, int flowRate)
	{
		if (!((trafficType == 0) && (flowRate == 0)))
			{
			NSSystem.UpdateQOS(socket, remoteSocket, null, ref qosHandle, trafficType, ref flowId, flowRate);
		}
	}

		
	public static void CloseQosHandle(ref IntPtr qosHandle)
	{
		if (!(qosHandle == IntPtr.Zero)) {
			NSSystem.QOSCloseHandle(qosHandle);
			// Zeroing the caller's handle makes a repeated close call a no-op.
			qosHandle = IntPtr.Zero;
		}
	}
}
}
