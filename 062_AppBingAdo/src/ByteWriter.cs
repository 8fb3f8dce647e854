/*
 * Accumulates bytes in a growable array and hands back an exact-length copy. Each write method
 * returns the same writer so calls can be chained, and WriteInt appends the variable-length
 * encoding from TextCodec.EncodeInt.
 */
using System;


namespace App.BingAdo {
    internal sealed class ByteWriter {
        byte[] buffer;
        int length;
        int mark;
        String encodingName = TextCodec.DefaultEncoding().WebName;
        bool collectOnGrow = false;

        internal ByteWriter() {
            buffer = new byte[256];
            mark = -1;
        }

        internal ByteWriter WriteBytes(byte[] data) {
            ByteWriter writer = WriteRange(data, 0, data.Length);
            return writer;
        }
        /// <summary>
        /// end is exclusive, so count is end - start. Null data writes nothing and still returns
        /// this.
        /// </summary>
        internal ByteWriter WriteRange(byte[] data, int start, int end) {
            if(data!=null) {
                int count = end - start;
                EnsureCapacity(count);
                ArrayUtil.D(data, start, buffer, length, count);
                length += count;
            }
            return this;
        }
        internal ByteWriter WriteInt(int value) {
            ByteWriter writer = WriteBytes(TextCodec.EncodeInt(value));
            return writer;
        }
        void EnsureCapacity(int count) {
            int required = length + count;
            if(this.buffer.Length < required) {
                // Grows to the required size plus a quarter: with length 250 and count 20,
                // required is 270 and the new array holds 337 bytes.
                byte[] grown = new byte[required + (required/4)];
                ArrayUtil.D(buffer, 0, grown, 0, length);
                this.buffer = grown;
                if(collectOnGrow) {
                    GC.Collect();
                }
            }
        }
        internal byte[] ToArray() {
            byte[] copy = new byte[length];
            ArrayUtil.D(buffer, 0, copy, 0, length);
            byte[] result = copy;
            return result;
        }
    }    
}
