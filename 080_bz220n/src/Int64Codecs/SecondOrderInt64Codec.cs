namespace Int64Codecs
{
    /// <summary>
    /// Sealed codec that passes every read and write to the helper's second-order routines. It
    /// mirrors the first-order codec, and only the byte-order routine it calls differs.
    /// </summary>
    internal sealed class SecondOrderInt64Codec : Int64Codec
    {
        /// <summary>
        /// Writes a 64-bit integer using the specified byte order.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <param name="array">The array to write the value into.</param>
        /// <param name="offset">The offset within the array to write.</param>
        /// <param name="length">The number of bytes to write.</param>
        public override void WriteInt64(long value, byte[] array, int offset, int length)
        {
            // Offset and length are handed over unchecked, so the helper alone decides what an
            // out-of-range span does.
            Int64ByteHelper.WriteSecondOrder(value, array, offset, length);
        }

        /// <summary>
        /// Reads a 64-bit integer using the specified byte order.
        /// </summary>
        /// <param name="array">The array to read the value from.</param>
        /// <param name="offset">The offset within the array to read.</param>
        /// <param name="length">The number of bytes to read.</param>
        public override long ReadInt64(byte[] array, int offset, int length)
        {
            // Only bytes written by the second-order routine, with the same offset and length,
            // read back as the original value. Mixing the two codecs reorders the bytes.
            long value = Int64ByteHelper.ReadSecondOrder(array, offset, length);
            return value;
        }
    }
}
