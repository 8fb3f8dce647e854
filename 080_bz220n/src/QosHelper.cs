/*
 * Forwards QoS updates to a library call only when priority or rate is nonzero, and closes a
 * nonzero QoS handle once.
 */
using System;
namespace bz220n{
/// <summary>
/// Zeroing the handle after closing it makes any later CloseQosHandle call on the same handle do
/// nothing.
/// </summary>
internal sealed class QosHelper{public static void UpdateQos(System.Net.Sockets.Socket socket, System.Net.Sockets.Socket listener, ref IntPtr handle, short priority, ref int flowId, int rate){bool skip=priority==0&&rate==0;if(!skip){nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(socket,listener,null,ref handle,priority,ref flowId,rate);}}public static void CloseQosHandle(ref IntPtr handle){bool skip=!(handle!=IntPtr.Zero);if(!skip){nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(handle);handle=IntPtr.Zero;}}}}
