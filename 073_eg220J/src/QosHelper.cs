/*
 * Applies a traffic type and DSCP value to a socket pair through NSSystem, holding the QoS handle
 * and flow id in caller-owned ref variables, and releases that handle afterward.
 */
using System;
using System.Net;
using System.Net.Sockets;

using nsoftware.Sys.Internal.Public;

namespace eg220J {
  sealed internal class QosHelper {
    public static void UpdateQos(Socket localSocket, Socket remoteSocket, ref IntPtr qosHandle, short trafficType, ref int flowId, int dscpValue) {
        // When both values are zero, nothing is applied and qosHandle and flowId stay unchanged.
        bool unchanged = trafficType == 0 && dscpValue == 0;
        if (!unchanged) {
          NSSystem.UpdateQOS(localSocket, remoteSocket, (EndPoint)null, ref qosHandle, trafficType, ref flowId, dscpValue);
        }
    }
    public static void CloseHandle(ref IntPtr qosHandle) {
        bool hasHandle = qosHandle != IntPtr.Zero;
        if (hasHandle) {
          NSSystem.QOSCloseHandle(qosHandle);
          // Zeroing the handle makes a repeated CloseHandle call do nothing.
          qosHandle = IntPtr.Zero;
        }
    }
  }
}
