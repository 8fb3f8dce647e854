/*
 * Passes QoS updates for a socket pair to NSSystem, skipping them when mode and rate are both
 * zero, and closes a QoS handle once.
 */
using System;
using System.Net.Sockets;

namespace NetworkQos {
	sealed internal class QosHelper{
        public static void UpdateQos(Socket endpoint1, Socket endpoint2, ref IntPtr qosHandle, short mode, ref int service, int rate) {
			bool noQOS = (mode == 0 && rate == 0);
			if (!noQOS) nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(endpoint1, endpoint2, null, ref qosHandle, mode, ref service, rate);
		}
		public static void CloseQosHandle(ref IntPtr qosHandle) {
			bool noQOS = (qosHandle == IntPtr.Zero);
			if (!noQOS) {
				nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(qosHandle);
				// Zeroing the handle makes a repeated close call skip the native close.
				qosHandle = IntPtr.Zero;
			}
		}
	}
}
