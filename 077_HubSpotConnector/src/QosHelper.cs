/*
 * Wraps the library's QoS calls for a socket pair: updates are skipped when both traffic type and
 * QoS value are zero, and a handle is closed only if set.
 */
using System;
using System.Net.Sockets;
using nsoftware.Sys.Internal.Public;

namespace HubSpotConnector {
	internal sealed class QosHelper {
		public static void UpdateQos( Socket socket, Socket remoteSocket, ref IntPtr qosHandle, short trafficType, ref Int32 flowId, Int32 qosValue ) {
			bool noQos = ( trafficType == 0 && qosValue == 0 );
			if ( !noQos ) {
				NSSystem.UpdateQOS( socket, remoteSocket, null, ref qosHandle, trafficType, ref flowId, qosValue );
			}
		}

		public static void CloseQosHandle( ref IntPtr qosHandle ) {
			bool hasHandle = ( qosHandle != IntPtr.Zero );
			if ( hasHandle ) {
				NSSystem.QOSCloseHandle( qosHandle );
				// Zeroing the caller's handle makes a repeated close do nothing.
				qosHandle = IntPtr.Zero;
			}
		}
	}
}
