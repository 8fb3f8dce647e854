/*
 * Passes a socket pair's QoS settings to NSSystem and later closes the handle it fills, which
 * callers keep through ref.
 */
using System;

namespace ShopifyConnector {
	internal sealed class QosSocketHelper {
		public static void UpdateQos(System.Net.Sockets.Socket socket, System.Net.Sockets.Socket peerSocket, ref nint qosHandle, short trafficType, ref int flowId, int flags) {
			// The call is skipped only when trafficType and flags are both zero.
			bool nothingToApply = trafficType == 0 && flags == 0;
			if (!nothingToApply) {
				nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(socket, peerSocket, (System.Net.EndPoint)null, ref qosHandle, trafficType, ref flowId, flags);
			}
		}

		public static void ReleaseQosHandle(ref nint qosHandle) {
			bool noHandle = !(qosHandle != 0);
			if (!noHandle) {
				nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(qosHandle);
				// Zeroing the handle makes a repeated release a no-op.
				qosHandle = 0;
			}
		}
	}
}
