/*
 * Passes socket QoS settings to NSSystem through a handle and flow id that the caller keeps by
 * reference, and closes that handle once, resetting it to zero.
 */
using System;
using nsoftware.Sys.Internal.Public;
using System.Net.Sockets;
namespace App.Sorting
{
	#pragma warning disable 1591
	internal sealed class QosHelper
	{
		
		/// <summary>
		/// Makes no call when both priority and traffic rate are zero.
		/// </summary>
		public static void UpdateQos(Socket socket, Socket remoteSocket, ref nint qosHandle, short priority, ref int flowId, int trafficRate){if((priority == 0) && (trafficRate == 0))
		return;
		NSSystem.UpdateQOS(socket, remoteSocket, null, ref qosHandle, priority, ref flowId, trafficRate);}
		
		
		public static void CloseQosHandle(ref nint qosHandle){if(qosHandle == System.IntPtr.Zero)
		return;
		NSSystem.QOSCloseHandle(qosHandle);
		// Zeroing the handle makes a second close return early.
		qosHandle = System.IntPtr.Zero;}
		
	}
}
#pragma warning restore 1591
