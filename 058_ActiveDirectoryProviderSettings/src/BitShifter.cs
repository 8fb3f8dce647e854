/*
 * Right-shifts ints and longs, filling high bits with zeros instead of the sign.
 */
namespace ActiveDirectoryProvider.Settings {
	sealed class BitShifter {
		public static int UnsignedShiftRight(int b, int f) {
			// Casting to uint makes the shift fill with zeros, so -8 shifted by 1 gives
			// 2147483644.
			return (int)((uint)b >> f);
		}
		public static long UnsignedShiftRight(long b, int f) {
			return (long)((ulong)b >> f);
		}
	}
}
