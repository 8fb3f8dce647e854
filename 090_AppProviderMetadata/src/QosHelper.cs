using System;
using System.Net;
using System.Net.Sockets;

namespace App.ProviderMetadata
{
	/// <summary>
	/// Contains common utility methods.
	/// </summary>
	internal sealed class QosHelper
	{
		/// <summary>
		/// Updates the Quality Of Service on the given socket.
		/// </summary>
		/// <param name="p_Socket">The socket.</param>
		/// <param name="p_OutSocket">Outgoing socket; if null p_Socket is used.</param>
		/// <param name="p_hFlowHandle">Flow handle.</param>
		/// <param name="p_nTokenRate">Tokens per second of service level.</param>
		/// <param name="p_nPeekBandwidth">Peek bytes per second of service level.</param>
		public static void ApplyQos(Socket p_Socket, Socket p_OutSocket, ref IntPtr p_hFlowHandle, short p_nServiceLevel, ref int p_nTokenRate, int p_nPeekBandwidth)
		{
			// QoS is skipped only when both the service level and the peak bandwidth are zero;
			// either one being nonzero is enough to apply it.
			bool isDisabled = p_nServiceLevel == 0 && p_nPeekBandwidth == 0;
			if(!(isDisabled))
			{
				// No endpoint is passed; p_nTokenRate is passed by reference and may come back
				// changed.
				nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(p_Socket, p_OutSocket, (EndPoint)null, ref p_hFlowHandle, p_nServiceLevel, ref p_nTokenRate, p_nPeekBandwidth);
			}
		}
		/// <summary>
		/// Closes the given QOS Handle.
		/// </summary>
		/// <param name="p_hFlowHandle">Flow handle.</param>
		public static void CloseQosHandle(ref IntPtr p_hFlowHandle)
		{
			bool isEmpty = !(p_hFlowHandle != IntPtr.Zero);
			if(!(isEmpty))
			{
				nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(p_hFlowHandle);
				// Zeroing the caller's handle after closing means a repeated call does nothing, so
				// the same handle is never closed twice.
				p_hFlowHandle = IntPtr.Zero;
			}
		}
	}
}
