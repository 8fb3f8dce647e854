/*
 * Declares four member-less interfaces inside a static holder, with six static methods that take
 * only object arguments, return dynamic and always throw NotSupportedException, whatever arguments
 * they get.
 */
using System;
namespace djo250e {
	internal static class FtpHelper {
		internal interface IFtpHostContext {
		}

		internal interface IFtpSessionSink {
		}

		internal interface IFtpTransferContext {
		}

		internal interface IFtpCloseContext {
		}
		/// <summary>
		/// Every message names IFtpCloseContext, whichever method throws it.
		/// </summary>
		public static dynamic P(object p0, object p1) { throw new NotSupportedException("IFtpCloseContext.P is not here."); }
		public static dynamic i(object p0, object p1) { throw new NotSupportedException("IFtpCloseContext.i is not here."); }
		public static dynamic y(object p0, object p1) { throw new NotSupportedException("IFtpCloseContext.y is not here."); }
		public static dynamic L(object p0, object p1, object p2) { throw new NotSupportedException("IFtpCloseContext.L is not here."); }
		/// <summary>
		/// This overload of y is chosen over the two-argument one only when three arguments are
		/// passed.
		/// </summary>
		public static dynamic y(object p0, object p1, object p2) { throw new NotSupportedException("IFtpCloseContext.y is not here."); }
		public static dynamic w(object p0, object p1, object p2, object p3) { throw new NotSupportedException("IFtpCloseContext.w is not here."); }
	}
}
