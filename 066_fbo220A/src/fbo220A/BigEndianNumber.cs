namespace fbo220A
{
    using fbo220A;


    internal sealed class BigEndianNumber : EncodedNumber
    {
        internal BigEndianNumber()
        {
        }

        internal BigEndianNumber(byte[] buffer, int offset, int count)
            : this()
        {
            this.Read(buffer, offset, count);
        }

        /// <summary>
        /// A null buffer fails here, because the length is read before any base code runs.
        /// </summary>
        internal BigEndianNumber(byte[] buffer)
            : this(buffer, 0, buffer.Length)
        {
        }

        protected internal override ByteOrderCodec GetCodec()
        {
            // The codec is built fresh on every call, so BigEndianNumber always pairs with the BigEndianCodec variant and
            // never with LittleEndianCodec.
            ByteOrderCodec codec = new BigEndianCodec();
            return codec;
        }
    }
}
