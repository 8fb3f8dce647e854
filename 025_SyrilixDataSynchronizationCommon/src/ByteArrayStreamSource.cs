/*
 * Wraps a fixed byte array as a stream source. Open returns a new MemoryStream over the same array
 * on each call, and the string form reports only the byte count.
 */
using System.IO;
using Syrilix.CloudConnector.Common;

namespace Syrilix.Data.Synchronization.Common
{
	public class ByteArrayStreamSource : IStreamSource, ISaveAsString
	{
		private readonly byte[] _value = new byte[0];
		public ByteArrayStreamSource() { }

		public ByteArrayStreamSource(byte[] value)
		{
			_value = value;
		}

		public long Length
		{
			get { return _value.Length; }
		}

		public byte[] ToArray()
		{
			return _value;
		}

		public void FromStringRepresentation(string data)
		{ }

		public Stream Open()
		{
			return new MemoryStream(_value);
		}

		public string ToStringRepresentation()
		{
			return string.Format("Binary ({0} bytes)", _value.Length);
		}
	}
}
