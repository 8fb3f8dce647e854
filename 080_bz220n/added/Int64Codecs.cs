namespace Int64Codecs
{
    /// <summary>Writes and reads a 64-bit integer in length bytes of an array, in the byte order of the codec.</summary>
    internal abstract class Int64Codec
    {
        public abstract void WriteInt64(long value, byte[] array, int offset, int length);

        public abstract long ReadInt64(byte[] array, int offset, int length);
    }

    /// <summary>The byte orders of the codecs: first order the most significant byte first, second order the least significant first.</summary>
    internal static class Int64ByteHelper
    {
        public static void WriteFirstOrder(long value, byte[] array, int offset, int length)
        {
            for (int i = length - 1; i >= 0; i--)
            {
                array[offset + i] = (byte)value;
                value >>= 8;
            }
        }

        public static long ReadFirstOrder(byte[] array, int offset, int length)
        {
            long value = 0;
            for (int i = 0; i < length; i++)
            {
                value = (value << 8) | array[offset + i];
            }
            return value;
        }

        public static void WriteSecondOrder(long value, byte[] array, int offset, int length)
        {
            for (int i = 0; i < length; i++)
            {
                array[offset + i] = (byte)value;
                value >>= 8;
            }
        }

        public static long ReadSecondOrder(byte[] array, int offset, int length)
        {
            long value = 0;
            for (int i = length - 1; i >= 0; i--)
            {
                value = (value << 8) | array[offset + i];
            }
            return value;
        }
    }
}
