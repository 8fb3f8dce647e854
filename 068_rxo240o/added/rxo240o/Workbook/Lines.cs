using System;
using System.Text;

namespace rxo240o {
	/// <summary>
	/// Reads the lines of a chunk of a streamed download (NhU.JB): E() tells whether bytes are left, I() gives the next
	/// whole line (UTF-8, without its line end; null when only part of a line is left), k() the bytes not read as a
	/// line (null when none).
	/// </summary>
	internal sealed class ChunkLineReader {
		private readonly byte[] data;
		private int position;

		public ChunkLineReader(byte[] data) {
			this.data = data;
		}

		public bool E() {
			return position < data.Length;
		}

		public string I() {
			int end = Array.IndexOf(data, (byte)'\n', position);
			if(end < 0) {
				return null;
			}
			int length = end - position;
			if(length > 0 && data[end - 1] == '\r') {
				length--;
			}
			string line = Encoding.UTF8.GetString(data, position, length);
			position = end + 1;
			return line;
		}

		public byte[] k() {
			if(position >= data.Length) {
				return null;
			}
			byte[] rest = new byte[data.Length - position];
			ArrayHelpers.r(data, position, rest, 0, rest.Length);
			return rest;
		}
	}

	/// <summary>The failure of collecting a download's bytes (NhR.JB), with the error that caused it.</summary>
	internal sealed class DownloadError : hU {
		public DownloadError(Exception cause) : base("DownloadException", cause.Message, cause) {
		}
	}
}
