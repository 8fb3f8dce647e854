using System;

namespace rxo240o
{
    internal sealed class Sgg : ICloneable
    {
        private SAS type = new SAS();
        private SAS blockBlobLength = new SAS();
        private SAS md5Checksum = new SAS();
        private SAS md5ChecksumError = new SAS();
        private SAS md5ChecksumVerified = new SAS();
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
            Sgg toObj = (Sgg)this.MemberwiseClone();
            toObj.type = new SAS(this.type.m());
            toObj.blockBlobLength = new SAS(this.blockBlobLength.m());
            toObj.md5Checksum = new SAS(this.md5Checksum.m());
            toObj.md5ChecksumError = new SAS(this.md5ChecksumError.m());
            toObj.md5ChecksumVerified = new SAS(this.md5ChecksumVerified.m());
            return toObj;
        }
    }
}
