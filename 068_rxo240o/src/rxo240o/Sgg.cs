/*
 * Holds text values for a type, a block blob length and an MD5 checksum with its error and
 * verified fields, each read and written through an overloaded pair of methods. Clone gives the
 * copy its own TextBuffer instances, so setters on the copy call p on its own buffers rather than
 * the original's.
 */
using System;

namespace rxo240o
{
    internal sealed class Sgg : ICloneable
    {
        private TextBuffer type = new TextBuffer();
        /// <summary>
        /// The length is held in a TextBuffer and passed in and out as a string, not as a number.
        /// </summary>
        private TextBuffer blockBlobLength = new TextBuffer();
        private TextBuffer md5Checksum = new TextBuffer();
        private TextBuffer md5ChecksumError = new TextBuffer();
        private TextBuffer md5ChecksumVerified = new TextBuffer();
        public Sgg() {}
        public string Type()
        {
            return type.m();
        }
        public void Type(string v)
        {
            type.p(v);
        }
        public string BlockBlobLength()
        {
            return blockBlobLength.m();
        }
        public void BlockBlobLength(string v)
        {
            blockBlobLength.p(v);
        }
        public string MD5Checksum()
        {
            return this.md5Checksum.m();
        }
        public void MD5Checksum(string v)
        {
            this.md5Checksum.p(v);
        }
        public string MD5ChecksumError()
        {
            return this.md5ChecksumError.m();
        }
        public void MD5ChecksumError(string v)
        {
            this.md5ChecksumError.p(v);
        }
        public string MD5ChecksumVerified()
        {
            return this.md5ChecksumVerified.m();
        }
        public void MD5ChecksumVerified(string v)
        {
            this.md5ChecksumVerified.p(v);
        }
        public object Clone()
        {
            // MemberwiseClone alone would leave both objects on the same five buffers, so each
            // buffer is replaced here by a new TextBuffer built from the original's m() result.
            Sgg toObj = (Sgg)this.MemberwiseClone();
            toObj.type = new TextBuffer(this.type.m());
            toObj.blockBlobLength = new TextBuffer(this.blockBlobLength.m());
            toObj.md5Checksum = new TextBuffer(this.md5Checksum.m());
            toObj.md5ChecksumError = new TextBuffer(this.md5ChecksumError.m());
            toObj.md5ChecksumVerified = new TextBuffer(this.md5ChecksumVerified.m());
            return toObj;
        }
    }
}
