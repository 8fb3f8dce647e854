using System;
using System.Net.Sockets;
using nsoftware.Sys.Internal.Public;

namespace MailChimpConnector
{
  sealed class QosHelper
  {
    /// <summary>Update QOS (Quality of Service).</summary>
    /// <param name="socket">The socket of the session.</param>
    /// <param name="eventSocket">The socket that will be receive QOS events.</param>
    /// <param name="qosHandle">Handle to quality of service information.</param>
    public static void ApplyQos(Socket socket, Socket eventSocket, ref IntPtr qosHandle, short qosPolicy, ref int qosValue, int qosOptions)
    {
      // With no policy and no options set, QoS is left untouched, and qosHandle and qosValue keep
      // their values.
      bool empty = qosPolicy == 0 && qosOptions == 0;
      if (!empty)
      {
        NSSystem.UpdateQOS(socket, eventSocket, null, ref qosHandle, qosPolicy, ref qosValue, qosOptions);
      }
    }

    /// <summary>Close QOS (Quality of Service) handle.</summary>
    /// <param name="qosHandle">Handle of a quality of service flow.</param>
    public static void CloseQosHandle(ref IntPtr qosHandle)
    {
      // IntPtr.Zero marks that no QoS handle is open, so the close call is skipped and a repeated
      // call does nothing.
      bool empty = !(qosHandle != IntPtr.Zero);
      if (!empty)
      {
        NSSystem.QOSCloseHandle(qosHandle);
        // Clearing the handle after closing keeps a later call from closing the same handle twice.
        qosHandle = IntPtr.Zero;
      }
    }
  }
}
