using System;
using System.IO;

namespace Syrilix.Common
{
    public static class StreamExtender
    {
        /// <summary>
        /// Reads the stream from its current position to the end.
        /// </summary>
        public static byte[] ReadToEnd(this Stream stream)
        {
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }

        /// <summary>
        /// Copies the rest of the source in chunks of the given size (81920 bytes when the size is
        /// not positive).
        /// </summary>
        public static void CopyTo(this Stream source, Stream destination, long bufferSize)
        {
            var size = bufferSize <= 0 ? 81920 : (int)Math.Min(bufferSize, int.MaxValue);
            source.CopyTo(destination, size);
        }
    }
}
