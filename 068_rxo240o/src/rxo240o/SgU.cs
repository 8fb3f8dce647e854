/*
 * Holds a text key in url2 and a text type, with getters, setters and a Clone that gives the copy
 * its own buffers.
 */
using System;

namespace rxo240o
{
    internal sealed class SgU : ICloneable
    {
        private TextBuffer url2 = new TextBuffer();
        private TextBuffer type = new TextBuffer();
        public SgU() {}
        public string URL2()
        {
            return url2.m();
        }
        public void URL2(string v)
        {
            url2.p(v);
            if (url2.RH("x-amz-meta-"))
            {
                // The counts match the prefix lengths: "x-amz-meta-" has 11 characters and
                // "x-goog-meta-" has 12. For a value that starts with neither prefix, only p is
                // called.
                url2.Ry(11);
            }
            else if (url2.RH("x-goog-meta-"))
            {
                url2.Ry(12);
            }
        }
        public string Type()
        {
            return type.m();
        }
        public void Type(string v)
        {
            type.p(v);
        }
        public object Clone()
        {
            SgU toObj = (SgU)this.MemberwiseClone();
            toObj.url2 = new TextBuffer(url2.m());
            toObj.type = new TextBuffer(type.m());
            return toObj;
        }
    }
}
