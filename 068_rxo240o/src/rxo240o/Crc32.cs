namespace rxo240o {
	internal sealed class Crc32 {
		/// <summary>
		/// Standard reflected CRC-32 lookup table built from polynomial 0xEDB88320.
		/// </summary>
		public static readonly uint[] D = new uint[256];

		private uint crc = uint.MaxValue;

		static Crc32() {
			uint index = 0u;
			while (index < 256) {
				uint entry = index;
				int bit = 0;
				while (bit < 8) {
					if ((entry & 1) != 0) {
						entry = (entry >> 1) ^ 0xEDB88320u;
					} else {
						entry >>= 1;
					}
					bit++;
				}
				D[index] = entry;
				index++;
			}
		}

		/// <summary>
		/// Resets the running value, and it must be called before reusing an instance for a new
		/// checksum.
		/// </summary>
		public void o() {
			crc = uint.MaxValue;
		}

		public void F(byte[] buffer, uint offset, uint count) {
			for (uint i = 0u; i < count; i++) {
				crc = D[(byte)crc ^ buffer[offset + i]] ^ (crc >> 8);
			}
		}

		public void L(byte[] buffer, int offset, int count) {
			for (uint i = 0u; i < count; i++) {
				crc = D[(byte)crc ^ buffer[offset + i]] ^ (crc >> 8);
			}
		}

		/// <summary>
		/// Returns the final inverted value. It does not reset, so further updates keep extending
		/// the same checksum.
		/// </summary>
		public uint q() {
			return crc ^ uint.MaxValue;
		}
	}
}
