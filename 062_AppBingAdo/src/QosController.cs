/*
 * Forwards QoS updates to NSSystem only when num or num3 is nonzero, and closes a held QoS handle
 * at most once.
 */
using nsoftware.Sys.Internal.Public;
using System;
using System.Net;
using System.Net.Sockets;

namespace App.BingAdo
{
	internal sealed class QosController
	{
		public static void UpdateQos(Socket socket, Socket socket2, ref IntPtr intptr, short num, ref int num2, int num3)
		{
			bool flag = num != 0 || num3 != 0;
			if (flag)
			{
				NSSystem.UpdateQOS(socket, socket2, (EndPoint)null, ref intptr, num, ref num2, num3);
			}
		}

		public static void ReleaseQosHandle(ref IntPtr intptr)
		{
			bool flag = intptr != IntPtr.Zero;
			if (flag)
			{
				NSSystem.QOSCloseHandle(intptr);
				// Zeroing the handle makes a repeated release call skip the close.
				intptr = IntPtr.Zero;
			}
		}
	}
}
