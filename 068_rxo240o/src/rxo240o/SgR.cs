/*
 * Describes one listed entry through paired getter and setter methods: id, etag, last-modified,
 * name, source, service generation, container and delimiter as text, plus directory and file flags
 * and a length. The constructor runs clear, so a new object and a reset one start in the same
 * state. Clone produces a copy whose text buffers are separate objects from the original's.
 */
using System;

namespace rxo240o
{
    internal sealed class SgR : ICloneable
    {
        private TextBuffer id = new TextBuffer();
        private TextBuffer etag = new TextBuffer();
        private TextBuffer lastModified = new TextBuffer();
        private TextBuffer name = new TextBuffer();
        private TextBuffer source = new TextBuffer();
        private TextBuffer serviceGeneration = new TextBuffer();
        private TextBuffer container = new TextBuffer();
        private TextBuffer delimiter = new TextBuffer();
        private bool isDirectory;
        private bool isFile;
        private long fromLength;
        public SgR() { clear(); }
        /// <summary>
        /// Resets the entry to a file that is not a directory, with length 0, and calls G on every
        /// text buffer, so one instance can be reset and refilled instead of allocating a new one.
        /// </summary>
        public void clear()
        {
            // isDirectory and isFile are set independently here and by their setters, and nothing
            // keeps them opposite. A caller that marks an entry as a directory has to set isFile
            // to false itself.
            this.isDirectory = false;
            this.isFile = true;
            this.fromLength = 0;
            this.id.G();
            this.etag.G();
            this.lastModified.G();
            this.name.G();
            this.source.G();
            this.serviceGeneration.G();
            this.container.G();
            this.delimiter.G();
        }
        public bool IsDirectory()
        {
            return isDirectory;
        }
        public void IsDirectory(bool v)
        {
            this.isDirectory = v;
        }
        public string Id()
        {
            return id.m();
        }
        public void Id(string v)
        {
            id.p(v);
        }
        public bool IsFile()
        {
            return isFile;
        }
        public void IsFile(bool v)
        {
            this.isFile = v;
        }
        public string Etag()
        {
            return etag.m();
        }
        public void Etag(string v)
        {
            etag.p(v);
        }
        public string LastModified()
        {
            return lastModified.m();
        }
        public void LastModified(string v)
        {
            lastModified.p(v);
        }
        public long Length()
        {
            return fromLength;
        }
        public void Length(long v)
        {
            fromLength = v;
        }
        public string Name()
        {
            return name.m();
        }
        public void Name(string v)
        {
            name.p(v);
        }
        public string Source()
        {
            return source.m();
        }
        public void Source(string v)
        {
            source.p(v);
        }
        public string ServiceGeneration()
        {
            return serviceGeneration.m();
        }
        public void ServiceGeneration(string v)
        {
            serviceGeneration.p(v);
        }
        public string Container()
        {
            return container.m();
        }
        public void Container(string v)
        {
            container.p(v);
        }
        public string Delimiter()
        {
            return delimiter.m();
        }
        public void Delimiter(string v)
        {
            delimiter.p(v);
        }
        public object Clone()
        {
            // MemberwiseClone already copies the two flags and fromLength. Each TextBuffer field
            // is then replaced with a new buffer built from the original's m() result, so later
            // setters on the copy call p on its own buffers, not the original's.
            SgR toObj = (SgR)this.MemberwiseClone();
            toObj.id = new TextBuffer(this.id.m());
            toObj.etag = new TextBuffer(this.etag.m());
            toObj.lastModified = new TextBuffer(this.lastModified.m());
            toObj.name = new TextBuffer(this.name.m());
            toObj.source = new TextBuffer(this.source.m());
            toObj.serviceGeneration = new TextBuffer(this.serviceGeneration.m());
            toObj.container = new TextBuffer(this.container.m());
            toObj.delimiter = new TextBuffer(this.delimiter.m());
            return toObj;
        }
    }
}
