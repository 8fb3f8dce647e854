/*
 * Applies QoS settings to a socket through NSSystem only when a traffic type or rate is given, and
 * closes a QoS handle at most once, resetting it to zero.
 */
namespace ew220P {
    using System.Net.Sockets;
    using System;

    using nsoftware.Sys.Internal.Public;

    sealed class QosHelper {
        public static void UpdateQos(Socket socket, Socket peerSocket, ref nint handle, short trafficType, ref int flowId, int rate) {
            // With both traffic type and rate at zero there is nothing to apply, so NSSystem is
            // not called and handle and flowId keep their values.
            bool noSettings = trafficType == 0 && rate == 0;
            if (noSettings == false) {
                nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(socket, peerSocket, null, ref handle, trafficType, ref flowId, rate);
            }
        }

        public static void CloseQosHandle(ref nint handle) {
            bool isEmpty = handle == IntPtr.Zero;
            if (isEmpty == false) {
                NSSystem.QOSCloseHandle(handle);
                // Zeroing the handle makes any later call return without closing it again.
                handle = IntPtr.Zero;
            }
        }
    }
}
