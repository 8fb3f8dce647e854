/*
 * Applies quality-of-service settings to a pair of sockets through an external helper, and later
 * closes a handle the caller keeps.
 */
using System;
using System.Net.Sockets;

namespace SquareConnector {
  internal sealed class QosController
  {
		public static void UpdateQos(Socket primarySocket, Socket secondarySocket, ref IntPtr qosHandle, short priority, ref int flowId, int rateLimit)
		{
			// Zero priority together with zero rate limit skips the call, leaving qosHandle and
			// flowId unchanged.
			bool noQosRequested = priority == 0 && rateLimit == 0;
			if (!noQosRequested)
			{
				nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(primarySocket, secondarySocket, (System.Net.EndPoint) null, ref qosHandle, priority, ref flowId, rateLimit);
			}
		}

		public static void ReleaseHandle(ref IntPtr qosHandle)
		{
			bool hasHandle = qosHandle != IntPtr.Zero;
			if (hasHandle)
			{
				nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(qosHandle);
				// Zeroing the handle makes a repeated release do nothing.
				qosHandle = IntPtr.Zero;
			}
		}
	}
}
