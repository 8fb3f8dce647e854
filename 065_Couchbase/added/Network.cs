namespace Couchbase.Provider {
	using System;
	using System.IO;
	using System.Text;

	/// <summary>
	/// The bytes of a key-value packet: appended (ET a part of an array, uj an array, MC a byte, uK two bytes, uR four, uP
	/// eight, big-endian), counted (uQ), taken (uM) and cleared (uu).
	/// </summary>
	internal sealed class ByteBuffer {
		private readonly MemoryStream bytes = new MemoryStream();

		public void ET(byte[] data, int offset, int count) {
			bytes.Write(data, offset, count);
		}

		public void uj(byte[] data) {
			bytes.Write(data, 0, data.Length);
		}

		public void MC(int value) {
			bytes.WriteByte((byte)value);
		}

		public void uK(int value) {
			MC(value >> 8);
			MC(value);
		}

		public void uR(int value) {
			uK(value >> 16);
			uK(value);
		}

		public void uP(long value) {
			uR((int)(value >> 32));
			uR((int)value);
		}

		public int uQ() {
			return (int)bytes.Length;
		}

		public byte[] uM() {
			return bytes.ToArray();
		}

		public void uu() {
			bytes.SetLength(0);
		}
	}

	/// <summary>Reads the fields of a packet's header in order: uu skips bytes, MS reads one, uE two, uK four (big-endian).</summary>
	internal sealed class PacketHeader {
		private readonly byte[] data;
		private int position;

		public PacketHeader(byte[] data) {
			this.data = data;
		}

		public void uu(int count) {
			position += count;
		}

		public int MS() {
			return data[position++];
		}

		public int uE() {
			return (MS() << 8) | MS();
		}

		public int uK() {
			return (uE() << 16) | uE();
		}
	}

	/// <summary>A SASL sign-in: it takes the server's challenge (Gu) and gives the answer (GT).</summary>
	internal abstract class SaslAuthenticator {
		public abstract void Gu(byte[] challenge);

		public abstract byte[] GT();
	}

	/// <summary>The PLAIN mechanism: the answer is the user and password, each after a zero byte.</summary>
	internal sealed class PlainSaslAuthenticator : SaslAuthenticator {
		private readonly string user;
		private readonly string password;
		private bool utf8 = true;

		public PlainSaslAuthenticator(string user, string password) {
			this.user = user;
			this.password = password;
		}

		/// <summary>Whether the names are sent as UTF-8 (else ASCII).</summary>
		public void GG(bool utf8) {
			this.utf8 = utf8;
		}

		public override void Gu(byte[] challenge) {
		}

		public override byte[] GT() {
			Encoding encoding = utf8 ? Encoding.UTF8 : Encoding.ASCII;
			return encoding.GetBytes("\0" + user + "\0" + password);
		}
	}
}
