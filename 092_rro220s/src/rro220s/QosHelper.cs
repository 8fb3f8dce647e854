/*
 * Applies and releases QoS settings through NSSystem, sharing the handle rsp by reference: k
 * forwards settings unless eXO and perHopFlowMax are both zero, and Vz closes a nonzero rsp.
 */
using System;
using System.Net.Sockets;
using nsoftware.Sys.Internal.Public;
namespace rro220s {
    internal sealed class QosHelper {
        public QosHelper() { }
        public static void k(Socket s, Socket peerSocket, ref IntPtr rsp, short eXO, ref int scB, int perHopFlowMax) {
            // With eXO 0 and perHopFlowMax 0 the update is skipped, leaving rsp and scB unchanged.
            bool flag9_c = (int)eXO == 0 && perHopFlowMax == 0;
            bool flag = !flag9_c;
            if (flag) {
                NSSystem.UpdateQOS(s, peerSocket, null, ref rsp, eXO, ref scB, perHopFlowMax);
            }
        }
        public static void Vz(ref IntPtr rsp) {
            bool flag = rsp != IntPtr.Zero;
            if (flag) {
                nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(rsp);
                // Zeroing rsp makes a repeated Vz call do nothing.
                rsp = IntPtr.Zero;
            }
        }
    }
}
