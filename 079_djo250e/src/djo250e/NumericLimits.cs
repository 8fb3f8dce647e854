/*
 * Holds three shared long values: zero, one, and the unsigned 32-bit maximum.
 */
namespace djo250e {
	internal sealed class NumericLimits {
		public static long Zero = 0;
		public static long UInt32Max = 4294967295;
		public static long One = 1;
	}
}
