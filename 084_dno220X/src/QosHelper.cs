/*
 * Forwards a socket pair's QoS priority and rate to NSSystem, skipping the call when both are
 * zero, and closes the caller-owned handle passed by ref.
 */
using nsoftware.Sys.Internal.Public;
using System;
using System.Net.Sockets;

namespace dno220X
{
  internal sealed class QosHelper
  {
    public static void UpdateQos(Socket socket, Socket peerSocket, ref nint qosHandle, short priority, ref int flowId, int rate)
    {
      bool nothingToSet = priority == (short) 0 && rate == 0;
      if (nothingToSet)
        return;
      NSSystem.UpdateQOS(socket, peerSocket, (System.Net.EndPoint) null, ref qosHandle, priority, ref flowId, rate);
    }

    public static void CloseQosHandle(ref nint qosHandle)
    {
      int num = qosHandle != IntPtr.Zero ? 1 : 0;
      if (num == 0)
        return;
      NSSystem.QOSCloseHandle(qosHandle);
      // Zeroing the caller's handle makes a second close return early instead of closing the same
      // handle twice.
      qosHandle = IntPtr.Zero;
    }
  }
}
