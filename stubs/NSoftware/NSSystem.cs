// Stand-in for nsoftware.Sys.Internal.Public.NSSystem (the socket quality-of-service calls of the nsoftware system library).
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace nsoftware.Sys.Internal.Public {
	/// <summary>
	/// Marks a socket's traffic for quality of service: the DSCP value (or, when it is 0, the DSCP of the traffic
	/// type: 1 background, 2 excellent effort, 3 audio/video, 4 voice, 5 control) goes into the IP type-of-service
	/// field. The first call for a socket opens a handle and a flow, which the caller keeps and passes back.
	/// </summary>
	public static class NSSystem {
		private static long lastHandle;
		private static int lastFlow;

		public static void UpdateQOS(Socket socket, Socket otherSocket, EndPoint destination, ref IntPtr qosHandle, short trafficType, ref int flowId, int dscpValue) {
			if(qosHandle == IntPtr.Zero) {
				qosHandle = new IntPtr(Interlocked.Increment(ref lastHandle));
			}
			if(flowId == 0) {
				flowId = Interlocked.Increment(ref lastFlow);
			}
			int dscp = dscpValue != 0 ? dscpValue : DscpOf(trafficType);
			if(socket != null) {
				socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.TypeOfService, (dscp & 0x3F) << 2);
			}
		}

		/// <summary>
		/// Releases a handle that UpdateQOS opened (the marks stay on the sockets until they close).
		/// </summary>
		public static void QOSCloseHandle(IntPtr qosHandle) {
		}

		private static int DscpOf(short trafficType) {
			switch(trafficType) {
				case 1: return 8;
				case 2: case 3: return 40;
				case 4: case 5: return 56;
				default: return 0;
			}
		}
	}
}

namespace nsoftware.Sys.Internal {
	// The namespace the parts import beside Public.
	internal static class NamespaceMarker {
	}
}

namespace nsoftware.Errors {
	// The namespace the parts import for the library's errors.
	internal static class NamespaceMarker {
	}
}
