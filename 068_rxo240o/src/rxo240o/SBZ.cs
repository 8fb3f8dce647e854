using System;
using System.Net.Sockets;
using System.Net.Security;
using System.Runtime.ConstrainedExecution;
using nsoftware.Sys.Internal.Public;

namespace rxo240o
{
	sealed class SBZ
	{
		/// <summary>Updates the quality-of-service information for the given sockets, unless both the request type and the index are zero.</summary>
		///
		/// <param name="pSockSrc">The local socket object.</param>
		/// <param name="pSockDest">The remote socket object.</param>
		/// <param name="qos_params">The quality-of-service flow handle.</param>
		/// <param name="qosreq">The quality-of-service request type.</param>
		/// <param name="qosreqsize">The request size.</param>
		/// <param name="qosreqind">The request index.</param>
		public static void o(Socket pSockSrc, Socket pSockDest, ref IntPtr qos_params, short qosreq, ref int qosreqsize, int qosreqind)
		{
			// The update is skipped only when both values are zero; a nonzero index alone still
			// triggers it.
			if (!(qosreq == 0 && qosreqind == 0))
				nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(pSockSrc, pSockDest, null, ref qos_params, qosreq, ref qosreqsize, qosreqind);
		}
		/// <summary>Closes the quality-of-service flow handle and resets it to zero.</summary>
		///
		/// <param name="flowhandle">The quality-of-service flow handle.</param>
		public static void d(ref IntPtr flowhandle)
		{
			// Zero marks a handle that is absent or already closed, so a second call does nothing
			// and the close routine is never handed a zero handle.
			if (!(flowhandle == IntPtr.Zero))
			{
				nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(flowhandle);
				// Clearing the caller's reference after closing keeps later calls from closing the
				// same handle again.
				flowhandle = IntPtr.Zero;
			}
		}
	}
}
