// Stand-in for the system calls (local memory, last error, performance counter, socket QoS) of the nsoftware system library embedded in part 100.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace rto220B {
	/// <summary>
	/// Local memory (S allocates, f frees, m copies out), the last error (e, X formats it, CC formats a code, d clears
	/// it), the performance counter (g) and its frequency (w), and the quality of service of a socket (K; y and d
	/// without a DSCP value or an end point; Cn closes the handle), which goes to the nsoftware QoS stand-in
	/// (stubs/NSoftware).
	/// </summary>
	public static class JnS {
		public static IntPtr S(int size) {
			return Marshal.AllocHGlobal(size);
		}

		public static void f(ref IntPtr memory) {
			if(memory != IntPtr.Zero) {
				Marshal.FreeHGlobal(memory);
				memory = IntPtr.Zero;
			}
		}

		public static byte[] m(IntPtr memory, int size) {
			byte[] bytes = new byte[size];
			Marshal.Copy(memory, bytes, 0, size);
			return bytes;
		}

		public static int e() {
			return Marshal.GetLastWin32Error();
		}

		public static void d() {
		}

		public static string X() {
			return CC(e());
		}

		public static string CC(int code) {
			return new Win32Exception(code).Message;
		}

		public static bool g(ref long count) {
			count = Stopwatch.GetTimestamp();
			return true;
		}

		public static bool w(ref long frequency) {
			frequency = Stopwatch.Frequency;
			return true;
		}

		public static bool Cn(IntPtr handle) {
			nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(handle);
			return true;
		}

		public static void y(Socket socket, Socket otherSocket, ref IntPtr handle, short trafficType, ref int flowId) {
			K(socket, otherSocket, null, ref handle, trafficType, ref flowId, 0);
		}

		public static void d(Socket socket, Socket otherSocket, EndPoint destination, ref IntPtr handle, short trafficType, ref int flowId) {
			K(socket, otherSocket, destination, ref handle, trafficType, ref flowId, 0);
		}

		public static void K(Socket socket, Socket otherSocket, EndPoint destination, ref IntPtr handle, short trafficType, ref int flowId, int dscpValue) {
			nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(socket, otherSocket, destination, ref handle, trafficType, ref flowId, dscpValue);
		}
	}
}
