/*
 * Wraps NSSystem quality-of-service calls, skipping the update when both traffic type and rate are
 * zero, and closing a nonzero handle on release.
 */
using System;
using nsoftware.Sys.Internal.Public;
namespace FacebookConnector { internal sealed class QosHelper { public static void UpdateQos(System.Net.Sockets.Socket socket,System.Net.Sockets.Socket peerSocket,ref IntPtr qosHandle,short trafficType,ref int flowId,int rate){ bool noQos=trafficType==0&&rate==0;
if(!noQos){ NSSystem.UpdateQOS(socket,peerSocket,null,ref qosHandle,trafficType,ref flowId,rate); } } public static void ReleaseQosHandle(ref IntPtr qosHandle){ bool noHandle=!(qosHandle!=IntPtr.Zero);
// Resetting the handle to zero after closing makes a second release call do nothing.
if(!noHandle){ NSSystem.QOSCloseHandle(qosHandle); qosHandle=IntPtr.Zero; } } }}
