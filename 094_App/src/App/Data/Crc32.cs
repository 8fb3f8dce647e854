/*
 * Computes a 32-bit cyclic redundancy checksum over byte ranges, using a 256-entry lookup table
 * that is built once. An instance keeps a running value: construction or Reset starts it,
 * UpdateChecksum or UpdateChecksumSigned feed bytes over any number of calls, and GetChecksum
 * reads the result without changing the state.
 */
namespace App.Data {
    using EvdeFen.Sql;

    internal sealed class Crc32 {
        public static readonly uint[] crcTable;

        static Crc32()
        {
            // Each entry holds the result of eight shift-and-xor steps on its byte value, so the
            // update loops handle a whole byte with a single lookup.
            crcTable = new uint[256];
            for (uint c = 0; c < 256; c++)
            {
                uint d = c;
                for (int j = 0; j < 8; j++)
                {
                    if ((d & 1) != 0)
                    {
                        d = (d >> 1) ^ 0xEDB88320u;
                    }
                    else
                    {
                        d >>= 1;
                    }
                }
                crcTable[c] = d;
            }
        }
        public void Reset()
        {
            crc = 0xFFFFFFFF;
        }
        public void UpdateChecksum(byte[] a, uint c, uint d)
        {
            for (uint i = 0; i < d; i++)
            {
                // Covers bytes a[c] through a[c+d-1], and the caller must keep that range inside
                // the array. The low byte of the running value, xored with the input byte, picks
                // the table entry.
                crc = Crc32.crcTable[(byte)crc ^ a[c + i]]
                        ^ crc >> 8;
            }
        }
        public void UpdateChecksumSigned(byte[] a, int c, int d)
        {
            for (uint i = 0; i < d; i++)
            {
                crc = Crc32.crcTable[(byte)crc
                        ^ a[c + i]] ^ crc >> 8;
            }
        }
        public uint GetChecksum()
        {
            // The final inversion mirrors the all-ones start value set by Reset and by the field
            // initializer.
            uint result = crc ^ 0xFFFFFFFF;
            return result;
        }
        private uint crc = 0xFFFFFFFF;
    }
}
