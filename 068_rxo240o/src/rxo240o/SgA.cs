/*
 * Holds one record of text values (id, last-updated, service generation, location, name) plus an
 * item count and a total size. Each value is read and written through a pair of same-named
 * methods: the form with no argument reads, the one-argument form writes. The text values live in
 * TextBuffer instances created with the object, while count and totalSize are plain value fields
 * that start at zero.
 */
using System;

namespace rxo240o
{
    internal sealed class SgA : ICloneable
    {
        private TextBuffer id = new TextBuffer();
        private int count;
        private long totalSize;
        private TextBuffer lastUpdated = new TextBuffer();
        private TextBuffer serviceGeneration = new TextBuffer();
        private TextBuffer location = new TextBuffer();
        private TextBuffer name = new TextBuffer();
        public SgA() {}
        public string ID()
        {
            return id.m();
        }
        public string LastUpdated()
        {
            return lastUpdated.m();
        }
        public string ServiceGeneration()
        {
            return serviceGeneration.m();
        }
        public string Location()
        {
            return location.m();
        }
        public string Name()
        {
            return name.m();
        }
        public int Count()
        {
            return this.count;
        }
        public long TotalSize()
        {
            return this.totalSize;
        }
        public void ID(string v)
        {
            this.id.p(v);
        }
        public void LastUpdated(string v)
        {
            this.lastUpdated.p(v);
        }
        public void ServiceGeneration(string v)
        {
            this.serviceGeneration.p(v);
        }
        public void Location(string v)
        {
            this.location.p(v);
        }
        public void Name(string v)
        {
            this.name.p(v);
        }
        public void Count(int v)
        {
            this.count = v;
        }
        public void TotalSize(long v)
        {
            this.totalSize = v;
        }
        /// <summary>
        /// MemberwiseClone copies count and totalSize, but the clone refers to the same TextBuffer
        /// objects as the original, so text setters on either object call p on the buffers they
        /// share.
        /// </summary>
        public object Clone()
        {
            object toObj = this.MemberwiseClone();
            return toObj;
        }
    }
}
