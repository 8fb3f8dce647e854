using System;
using System.Net.Sockets;

using nsoftware.Sys.Internal.Public;

namespace djo250e {
	internal sealed class QosHelper
	{
		///<summary> This method applies QOS settings to the target sockets for ingress and egress.
		/// </summary>
		public static void ConfigureQos(Socket p_socketOut, Socket p_socketIn, ref IntPtr p_ulSFHandleIn,
			short p_wSLID, ref int p_ulEgressTrafficFlags, int p_ulIngressTrafficFlags) {

			// only take action if QOS has been requested
			if (((p_wSLID != 0) || (p_ulIngressTrafficFlags != 0))) {
				// The egress flags are passed by reference, so the caller's value may change after
				// this call.
				NSSystem.UpdateQOS(p_socketOut, p_socketIn, null, ref p_ulSFHandleIn,
					p_wSLID, ref p_ulEgressTrafficFlags, p_ulIngressTrafficFlags);
			}
		}

		///<summary> This method cleans up any allocated resources.
		/// </summary>
		public static void CloseQosHandle(ref IntPtr p_SFHandle) {
			if (p_SFHandle != IntPtr.Zero) {
				NSSystem.QOSCloseHandle(p_SFHandle);
				// Zeroing the caller's handle after closing makes a repeated call a no-op, so the
				// same handle is never closed twice.
				p_SFHandle = IntPtr.Zero;
			}
		}


	} // End class
} // End namespace
