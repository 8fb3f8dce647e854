/*
 * Wraps NSSystem QoS calls for a socket pair: applying settings and closing the QoS handle.
 */
namespace SocketQos {
	using System;
	using System.Net.Sockets;

	using nsoftware.Sys.Internal.Public;

	internal sealed class QosHelper {

    /// <exclude/>
    public static void UpdateQos(Socket s, Socket ns, ref IntPtr hQOS, short tos, ref int flow, int sendSize) {
      // With both tos and sendSize zero, the update call is skipped.
      if (!(tos == 0 && sendSize == 0))
        NSSystem.UpdateQOS(s, ns, null, ref hQOS, tos, ref flow, sendSize);
    }

    /// <exclude/>
    public static void CloseQosHandle(ref IntPtr hQOS) {
      if (hQOS != IntPtr.Zero) {
        NSSystem.QOSCloseHandle(hQOS);
        // Zeroing the caller's handle makes a repeat close a no-op.
        hQOS = IntPtr.Zero;
      }
    }
	}

}
