using System.IO;

namespace App.Cryptography {
  /// <summary>
  /// Wraps a stream positioned at a start offset, yielding at most a set length of bytes, or
  /// everything when the length is -1.
  /// </summary>
  internal sealed class LengthLimitedStream : SourceStream {
    private SourceStream source;
    private long remaining;
    private IOException pendingError = null;
    private bool closeSource = true;

    internal LengthLimitedStream(SourceStream source, long offset, long length, bool closeSource) {
      this.source = source;

      try {
        // A skip that moves fewer bytes than asked is kept as an error and thrown on the first
        // read, not from the constructor.
        bool skipped = source.eT(offset) == offset;
        if (!skipped) {
          pendingError = new IOException();
        }
      }
      catch (IOException error) {
        pendingError = error;
      }

      remaining = length;
      this.closeSource = closeSource;
    }

    public override int Read(byte[] buffer, int offset, int count) {
      // Clamps count so the copy never runs past the buffer end.
      if (offset + count > buffer.Length) {
        count = buffer.Length - offset;
      }

      int read = 0;
      while (read < count) {
        int value = this.ReadByte();
        if (value == -1) {
          break;
        }

        buffer[offset++] = (byte) value;
        read++;
      }

      return read;
    }

    public override int ReadByte() {
      if (pendingError != null) {
        throw pendingError;
      }

      // -1 means no limit.
      if (remaining == -1L) {
        return source.ReadByte();
      }

      if (remaining > 0L) {
        // Counts the byte even if the source returns -1 at its end.
        remaining--;
        return source.ReadByte();
      }

      return -1;
    }

    public override void Close() {
      if (this.closeSource) {
        source.Close();
      }
    }
  }
}
