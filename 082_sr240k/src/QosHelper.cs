/*
 * Applies quality-of-service settings to a socket pair through the library, keeps the handle and
 * flow id in caller-owned refs, and closes that handle.
 */
namespace sr240k
{
    internal sealed class QosHelper
    {
        public static void UpdateQos(System.Net.Sockets.Socket socket, System.Net.Sockets.Socket otherSocket, ref nint qosHandle, short trafficType, ref int flowId, int dscpValue)
        {
            bool nothingToApply = trafficType == 0 && dscpValue == 0;
            // When traffic type and DSCP are both zero, the library is skipped and the refs stay
            // unchanged.
            if (!nothingToApply)
            {
                nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(socket, otherSocket, (System.Net.EndPoint)null, ref qosHandle, trafficType, ref flowId, dscpValue);
            }
        }
        
        public static void CloseQosHandle(ref nint qosHandle)
        {
            bool isClosed = !(qosHandle != System.IntPtr.Zero);
            if (!isClosed)
            {
                nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(qosHandle);
                // Zeroing makes a repeated close a no-op.
                qosHandle = System.IntPtr.Zero;
            }
        }
    }
}
