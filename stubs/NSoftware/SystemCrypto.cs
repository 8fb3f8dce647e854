// Stand-in for nsoftware.Sys.SystemCrypto (the block helpers of the nsoftware system library's cipher code).
namespace nsoftware.Sys {
	/// <summary>
	/// Mul2 multiplies a 16-byte XTS tweak by x in GF(2^128) (little-endian bytes, reduction polynomial
	/// x^128 + x^7 + x^2 + x + 1).
	/// </summary>
	public static class SystemCrypto {
		public static void Mul2(byte[] block) {
			int carry = 0;
			for(int i = 0; i < 16; i++) {
				int next = (block[i] >> 7) & 1;
				block[i] = (byte)((block[i] << 1) | carry);
				carry = next;
			}
			if(carry != 0) {
				block[0] ^= 0x87;
			}
		}
	}
}
