using System;
using System.Net;
using System.Net.Sockets;

using nsoftware.Sys.Internal;

namespace Networking {
	internal sealed class QosHelper {
		public static void UpdateQos(Socket socket, Socket peerSocket, ref IntPtr qosHandle, short trafficType, ref int flowId, int flags) {
			// When traffic type and flags are both zero, the update is skipped, so qosHandle and
			// flowId keep whatever values the caller passed in.
			if(trafficType != 0x0000 || flags != 0x0000) {
				nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(socket, peerSocket, (EndPoint)null, ref qosHandle, trafficType, ref flowId, flags);
			}
		}
		
		public static void CloseQosHandle(ref IntPtr qosHandle) {
			if(qosHandle != IntPtr.Zero) {
				nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(qosHandle);
				
				// Zeroing the handle makes a repeated call do nothing instead of passing the same
				// handle to QOSCloseHandle again.
				qosHandle = IntPtr.Zero;
			}
		}
	}
}
