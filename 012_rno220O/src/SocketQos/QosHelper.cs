using System;
using System.Windows.Forms;
using System.Net.Sockets;
using nsoftware.Sys.Internal;
using nsoftware.Sys.Internal.Public;
using nsoftware.Errors;
using System.Runtime.Versioning;
using System.Runtime.CompilerServices;

namespace SocketQos
{
    internal sealed class QosHelper
    {
        /// <summary>
        /// Skips the call when priority and flags are both zero, leaving qosHandle and flowId as
        /// they were; otherwise passes both by reference so UpdateQOS can set them.
        /// </summary>
        public static void UpdateQos(Socket socket, Socket remoteSocket, ref nint qosHandle, short priority, ref int flowId, int flags)
        {
            if (priority != 0 || flags != 0)
                NSSystem.UpdateQOS(socket, remoteSocket, null, ref qosHandle, priority, ref flowId, flags);
        }

        public static void CloseQosHandle(ref nint qosHandle)
        {
            if (qosHandle != IntPtr.Zero)
            {
                NSSystem.QOSCloseHandle(qosHandle);
                // Zeroing the handle after closing it makes a repeat call do nothing instead of
                // closing the same handle again.
                qosHandle = IntPtr.Zero;
            }
        }
    }
}
