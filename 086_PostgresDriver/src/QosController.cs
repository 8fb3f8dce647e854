/*
 * Applies QoS settings to a socket through NSSystem only when a DSCP value or service level is
 * nonzero, and releases a held QoS handle.
 */
using System;
using System.Net.Sockets;
using nsoftware.Sys.Internal.Public;

namespace PostgresDriver {
	internal sealed class QosController {
		public static void ApplyQos(Socket _ignoreSock1, Socket _ignoreSock2, ref IntPtr hSocket, short dscp, ref int cb, int serviceLevel) {
			if ((dscp != 0) || (serviceLevel != 0)) {
				NSSystem.UpdateQOS(_ignoreSock1, _ignoreSock2, null, ref hSocket, dscp, ref cb, serviceLevel);
			}
		}
		public static void CloseQosHandle(ref IntPtr hSocket) {
			if (hSocket != IntPtr.Zero) {
				NSSystem.QOSCloseHandle(hSocket);
				// Resetting the caller's handle makes any repeated close call a no-op.
				hSocket = IntPtr.Zero;
			}
		}
	}
}
