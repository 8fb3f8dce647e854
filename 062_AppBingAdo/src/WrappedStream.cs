/*
 * Wraps a System.IO.Stream behind read and write methods whose results differ from the stream's
 * own. ReadChunk and ReadBuffer return -1 instead of 0 at end of data. Implicit conversions go
 * both ways and turn null into null. Single-value Write overloads keep only the low byte. The
 * parameterless constructor uses a MemoryStream, which is the only case where ToByteArray returns
 * data.
 */
using System.IO;

namespace App.BingAdo
{
    /// <summary>
    /// Stream that wraps a raw byte stream.
    /// </summary>
    public class WrappedStream
	{
		protected internal System.IO.Stream BaseStream;

		internal WrappedStream(System.IO.Stream stream)
		{
			BaseStream = stream;
		}

		internal WrappedStream() : this(new System.IO.MemoryStream())
		{
		}

		public static implicit operator System.IO.Stream(WrappedStream wrapper)
		{
			System.IO.Stream result = wrapper != null ? wrapper.BaseStream : null;
			return result;
		}

		public static implicit operator WrappedStream(System.IO.Stream stream)
		{
			WrappedStream result = stream == null ? null : new WrappedStream(stream);
			return result;
		}

		public virtual bool IsSeekable()
		{
			bool result = BaseStream.CanSeek;
			return result;
		}

		public virtual int RemainingLength()
		{
			// A remainder larger than int.MaxValue bytes is reported as int.MaxValue.
			int result = (int) System.Math.Min(BaseStream.Length - BaseStream.Position, (long) int.MaxValue);
			return result;
		}

		public virtual long Skip(long count)
		{
			long position = BaseStream.Position;
			// The result is the distance actually moved, which can differ from count if Seek stops
			// early.
			long newPosition = BaseStream.Seek(count, System.IO.SeekOrigin.Current);
			long result = newPosition - position;
			return result;
		}

		public virtual int ReadSingleByte()
		{
			int result = BaseStream.ReadByte();
			return result;
		}

		public virtual int ReadBuffer(byte[] buffer)
		{
			int result = this.ReadChunk(buffer, 0, buffer.Length);
			return result;
		}

		public virtual int ReadChunk(byte[] buffer, int offset, int count)
		{
			int read = BaseStream.Read(buffer, offset, count);
			int result = read == 0 ? -1 : read;
			return result;
		}

		public virtual void Write(string text)
		{
			// StringUtil.b decides how the text becomes bytes before they are written.
			Write(StringUtil.b(text));
		}

		public virtual void Write(int value)
		{
			BaseStream.WriteByte((byte) value);
		}

		public virtual void Write(long value)
		{
			// The cast keeps only the lowest 8 bits, so 300 is written as 44.
			BaseStream.WriteByte((byte) value);
		}

		public virtual void Write(char c)
		{
			BaseStream.WriteByte((byte) c);
		}

		public virtual void WriteRange(byte[] buffer, int offset, int count)
		{
			BaseStream.Write(buffer, offset, count);
		}

		public virtual void Write(byte[] buffer)
		{
			WriteRange(buffer, 0, buffer.Length);
		}

		public virtual byte[] ToByteArray()
		{
			// Any base stream other than a MemoryStream yields null.
			byte[] result = BaseStream is System.IO.MemoryStream ? ((System.IO.MemoryStream) BaseStream).ToArray() : null;
			return result;
		}

		public virtual void Close()
		{
			if (BaseStream != null)
			{
				BaseStream.Close();
			}
		}

		public virtual void Flush()
		{
			BaseStream.Flush();
		}
	}
}
