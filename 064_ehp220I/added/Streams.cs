using System.Collections.Generic;
using System.Text;

namespace ehp220I
{
	/// <summary>Where a stream's position is counted from.</summary>
	internal enum Byh
	{
		Begin,
		Current,
		End
	}

	/// <summary>A stream of bytes (BufferOutputStream, StreamOutputAdapter); nothing calls one through this interface.</summary>
	internal interface ByU
	{
	}

	/// <summary>A growing buffer of bytes: G and V write, Y empties it, v gives its bytes as UTF-8 text.</summary>
	internal sealed class iw
	{
		private readonly List<byte> bytes = new List<byte>();

		public void G(byte[] data) {
			bytes.AddRange(data);
		}

		public void V(byte[] data, int offset, int count) {
			for (int i = offset; i < offset + count; i++) {
				bytes.Add(data[i]);
			}
		}

		public void Y() {
			bytes.Clear();
		}

		public string v() {
			return Encoding.UTF8.GetString(bytes.ToArray());
		}
	}
}
