using System;
using System.IO;

namespace rxo240o
{
    /// <summary>
    /// This class is for extracting streams that reads the streams from the Excel file.
    /// </summary>
    internal sealed class NiC : StreamLeafHandler
    {
        /// <summary>
        /// The memoryStream of the request excel stream.
        /// </summary>
        private MemoryStream memoryStream;
        private byte[] memoryStreamBuffer = new byte[4096];

        /// <summary>
        /// A Constructor.
        /// <param name="nydSharedException">Contains the graph of parameter;
        /// mustn't be null.</param>
        /// </summary>
        public NiC(ArchiveExtractor nydSharedException) : base(nydSharedException)
        {
        }

        /// <summary>
        /// Overwrite the RW method.
        /// </summary>
        /// <param name="fileName">File name.</param>
        public override void RW(string fileName)
        {
            // Calls the base first to register this handler and create the parser before the entry
            // is loaded.
            base.RW(fileName);
            int items = B.gK();
            bool hasFoundEntry = false;
            // Find the entry that fit the specified file name.
            for (int orderIndex = 0; orderIndex < items; orderIndex++)
            {
                string entryName = B.r(orderIndex);
                if (PY.Er(fileName, entryName))
                {
                    B.s(orderIndex, B.k(orderIndex));
                    // The entry must fit in one MemoryStream, whose capacity is an int.
                    if (B.a(orderIndex) > int.MaxValue)
                    {
                        throw new Exception("The CXLSXStreamExtractor does not support the size is over than Int.MAX");
                    }

                    memoryStream = new MemoryStream((int)B.a(orderIndex));
                    // Extracting the entry fills the memory stream through JB.
                    B.UD(fileName);
                    hasFoundEntry = true;
                    break;
                }
            }
            // Does not find the entry, throw the exception.
            if (!hasFoundEntry)
            {
                throw new Exception("The entry does not found. Entry:" + fileName);
            }
        }

        /// <summary>
        /// The method of reading data from file and then extracting.
        /// </summary>
        /// <returns>true, there is more data to extract; false,
        /// no more data available.</returns>
        public override bool UD()
        {
            return ReadNext();
        }

        private bool ReadNext()
        {
            int numReads = -1;
            bool result;
            if (memoryStream != null && (memoryStream.Length - memoryStream.Position > 0))
            {
                // Reads at most the 4096-byte buffer, or whatever is left if less.
                numReads = (int)((memoryStream.Length - memoryStream.Position) < this.memoryStreamBuffer.Length ? (memoryStream.Length - memoryStream.Position) : this.memoryStreamBuffer.Length);
                memoryStream.Read(this.memoryStreamBuffer, 0, numReads);
            }
            if (numReads != -1)
            {
                _parserHolder.m(this.memoryStreamBuffer, 0, numReads);
                result = true;
            }
            else
            {
                // Once the stream runs out it is closed and dropped, so later calls keep returning
                // false.
                ClearResource();
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Release all of the resource that this object has used.
        /// </summary>
        public override void Ue()
        {
            if (B != null)
            {
                ClearResource();
            }
        }

        /// <summary>
        /// This method is to get the excel data stream.
        /// </summary>
        /// <param name="dataBuffer">The buffer to read.</param>
        /// <param name="stOffset">The start of the position.</param>
        /// <param name="needReadLength">The length need to be read.</param>
        /// <returns>If there's still something left in memory return the total length that have been read from the memorystream, else return -1.</returns>
        public int F(byte[] dataBuffer, int stOffset, int needReadLength)
        {
            int result;
            if (memoryStream != null && (memoryStream.Length - memoryStream.Position > 0))
            {
                needReadLength = (int)((memoryStream.Length - memoryStream.Position) < needReadLength ? (memoryStream.Length - memoryStream.Position) : needReadLength);
                memoryStream.Read(dataBuffer, stOffset, needReadLength);
            }
            else
            {
                // -1 tells the caller there is nothing left, whereas 0 would be a read of zero
                // bytes.
                needReadLength = -1;
            }
            result = needReadLength;
            return result;
        }

        public override void JB(byte[] pbuffer, string name, long entityCode, int entityAddress)
        {
            if (!(memoryStream != null && pbuffer != null))
            {
                return;
            }
            memoryStream.Write(pbuffer, 0, pbuffer.Length);
        }

        public override void Rv(int newIndex)
        {
            if (!(memoryStream == null))
            {
                // Rewinds so the buffered entry can be parsed again from the start.
                memoryStream.Seek(0, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Release the inner resource that this object has used.
        /// </summary>
        private void ClearResource()
        {
            try
            {
                if (memoryStream != null)
                {
                    memoryStream.Close();
                    memoryStream = null;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Closing CXLSXStreamExtractor is failed.", ex);
            }
        }
    }
}
