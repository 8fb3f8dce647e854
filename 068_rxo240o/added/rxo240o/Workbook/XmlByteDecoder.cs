using System.Text;

namespace rxo240o {
	/// <summary>
	/// Turns the bytes of an XML part into characters for its receiver, block by block: m(buffer, offset,
	/// count) decodes them (UTF-8, or UTF-16 when the part starts with its byte order mark; a character
	/// split between two blocks is completed by the next one) and hands them on in pieces of at most the
	/// size given.
	/// </summary>
	internal class XmlByteDecoder {
		private readonly ICharReceiver receiver;

		private readonly char[] chars;

		private Decoder decoder;

		private bool started;

		public XmlByteDecoder(int size, ICharReceiver target) {
			receiver = target;
			chars = new char[size];
		}

		public void m(byte[] buffer, int offset, int count) {
			if (!started) {
				started = true;
				Encoding encoding = Encoding.UTF8;
				int skip = 0;
				if (count >= 3 && buffer[offset] == 0xEF && buffer[offset + 1] == 0xBB && buffer[offset + 2] == 0xBF) {
					skip = 3;
				}
				else if (count >= 2 && buffer[offset] == 0xFF && buffer[offset + 1] == 0xFE) {
					encoding = Encoding.Unicode;
					skip = 2;
				}
				else if (count >= 2 && buffer[offset] == 0xFE && buffer[offset + 1] == 0xFF) {
					encoding = Encoding.BigEndianUnicode;
					skip = 2;
				}
				decoder = encoding.GetDecoder();
				offset += skip;
				count -= skip;
			}
			while (count > 0) {
				int bytesUsed;
				int charsUsed;
				bool completed;
				decoder.Convert(buffer, offset, count, chars, 0, chars.Length, false, out bytesUsed, out charsUsed, out completed);
				offset += bytesUsed;
				count -= bytesUsed;
				if (charsUsed > 0) {
					receiver.MQ(chars, 0, charsUsed);
				}
				if (bytesUsed == 0 && charsUsed == 0) {
					break;
				}
			}
		}
	}
}
