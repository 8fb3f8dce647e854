namespace Int64Codecs
{
    /// <summary>
    /// Sealed codec that passes every read and write to the helper's first-order routines. It is
    /// interchangeable with the second-order codec, so swapping the two changes the byte order but
    /// not the calling contract.
    /// </summary>
    internal sealed class FirstOrderInt64Codec : Int64Codec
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
            // Offset and length go to the helper unchanged. Any range or length checks happen only
            // there.
            Int64ByteHelper.WriteFirstOrder(value, array, offset, length);
        }

        /// <summary>
        /// Reads a 64-bit integer using the specified byte order.
        /// </summary>
        /// <param name="array">The array to read the value from.</param>
        /// <param name="offset">The offset within the array to read.</param>
        /// <param name="length">The number of bytes to read.</param>
        public override long ReadInt64(byte[] array, int offset, int length)
        {
            // Round-tripping a value needs the same length and the same first-order pair. A value
            // written by the other codec reads back with its bytes in another order.
            long value = Int64ByteHelper.ReadFirstOrder(array, offset, length);
            return value;
        }
    }
}
