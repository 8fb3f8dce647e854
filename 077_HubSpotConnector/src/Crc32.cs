/*
 * Computes the standard reflected CRC-32 checksum (polynomial 0xEDB88320) step by step. The static
 * constructor fills a 256-entry table once. Reset starts a new run, Update or UpdateSegment fold
 * bytes into it, and GetCrcValue returns the finished checksum.
 */
namespace HubSpotConnector {
    internal sealed class Crc32 {
        public static readonly uint[] CrcTable;
        static Crc32() {
            CrcTable = new uint[256];
            for (uint n = 0u; n < 256u; n++) {
                uint value = n;
                for (int bit = 0; bit < 8; bit++) {
                    if ((value & 1u) != 0u) {
                        value = value >> 1 ^ 0xEDB88320u;
                    } else {
                        value >>= 1;
                    }
                }
                CrcTable[n] = value;
            }
        }
        public void Reset() {
            crc = uint.MaxValue;
        }
        public void Update(byte[] buffer, uint offset, uint count) {
            for (uint i = 0u; i < count; i++) {
                // The table index is the low byte of the running value XORed with the input byte,
                // and the rest of the value shifts down eight bits.
                crc = CrcTable[(byte)crc ^ buffer[offset + i]] ^ crc >> 8;
            }
        }
        /// <summary>
        /// Same loop as Update but with int offset and count. A count of zero or less leaves the
        /// value unchanged.
        /// </summary>
        public void UpdateSegment(byte[] buffer, int offset, int count) {
            for (long i = 0; i < count; i++) {
                crc = CrcTable[(byte)crc ^ buffer[offset + i]] ^ crc >> 8;
            }
        }
        public uint GetCrcValue() {
            // The final XOR with all ones is applied only on read, so the stored value can keep
            // taking more Update calls after this.
            return crc ^ uint.MaxValue;
        }
        /// <summary>
        /// Starts at all ones, so a new instance needs no Reset before its first Update.
        /// </summary>
        private uint crc = uint.MaxValue;
        public Crc32() {
        }
    }
}
