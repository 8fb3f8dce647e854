using System;

namespace rto220B {
	/// <summary>
	/// A 64-bit hash of bytes whose steps (a JxZ) a subclass gives (xY): P hashes a part of a buffer with the final step
	/// (tB) and keeps the hash (Q).
	/// </summary>
	internal abstract class JxR {
		private long hash;

		protected internal JxR() {
		}

		protected internal abstract JxZ xY();

		protected internal void P(byte[] buffer, int offset, int length) {
			hash = xY().tB(buffer, offset, length);
		}

		internal long Q() {
			return hash;
		}
	}

	/// <summary>
	/// The 64-bit hash functions the hashes (Jcl, Jcp) call: their algorithm is in no part, so each refuses with an
	/// error rather than give a number that is not that hash.
	/// </summary>
	internal static class Tlx {
		public static void j(long position, byte[] buffer, int offset, int length) {
			throw Missing();
		}

		public static long Yh(byte[] buffer, int offset, int length) {
			throw Missing();
		}

		public static void d(long position, byte[] buffer, int offset, int length) {
			throw Missing();
		}

		public static long YL(byte[] buffer, int offset, int length) {
			throw Missing();
		}

		private static Exception Missing() {
			return new NotSupportedException("The 64-bit hash functions of the provider (Tlx) are in no part of this source.");
		}
	}
}
