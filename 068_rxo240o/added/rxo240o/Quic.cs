using System;
using System.Collections;
using System.Text;

namespace rxo240o {
	/// <summary>
	/// A byte buffer that frames and packets are written to and read from (the base of the QUIC packet buffer SWP):
	/// writes append at the end (z and H(int) one byte, St, Sn, Sq two, three and four bytes, E(bytes)), reads take bytes
	/// from the read position fuf on (t one byte, E() two, u three, m() four, Sd(n) n bytes as a number, Su(n) n bytes,
	/// k() all left); fud is the number of bytes held, H() gives it, n() the bytes left to read, a() and a(position) get
	/// and set the read position; F(position), k(position), b(start, length) read where the bytes stand and L(position,
	/// value) sets one; y() gives all bytes written; TZ() empties the buffer. Numbers are big-endian.
	/// </summary>
	internal partial class SYQ {
		private byte[] data;
		protected int fuf;
		protected int fud;

		public SYQ() {
			data = new byte[64];
		}

		public SYQ(byte[] bytes) {
			data = bytes;
			fud = bytes.Length;
		}

		public virtual void TZ() {
			fuf = 0;
			fud = 0;
		}

		public int H() {
			return fud;
		}

		public int n() {
			return fud - fuf;
		}

		public int a() {
			return fuf;
		}

		public void a(int position) {
			if(position < 0 || position > fud) {
				throw new ComponentException(-1, "The position " + position + " is outside the buffer.");
			}
			fuf = position;
		}

		public int F(int position) {
			if(position < 0 || position >= fud) {
				throw new ComponentException(-1, "The position " + position + " is outside the buffer.");
			}
			return data[position];
		}

		public void z(byte value) {
			Room(1);
			data[fud++] = value;
		}

		public void H(int value) {
			z((byte)value);
		}

		public void E(byte[] bytes) {
			Room(bytes.Length);
			Array.Copy(bytes, 0, data, fud, bytes.Length);
			fud += bytes.Length;
		}

		public int t() {
			Need(1);
			return data[fuf++];
		}

		public int u() {
			return (int)Sd(3);
		}

		public long Sd(int count) {
			Need(count);
			long value = 0;
			for(int i = 0; i < count; i++) {
				value = value << 8 | data[fuf++];
			}
			return value;
		}

		public byte[] Su(int count) {
			Need(count);
			byte[] bytes = new byte[count];
			Array.Copy(data, fuf, bytes, 0, count);
			fuf += count;
			return bytes;
		}

		public byte[] k() {
			return Su(n());
		}

		/// <summary>The four bytes at position as a number (the read position stays).</summary>
		public long k(int position) {
			long value = 0;
			for(int i = 0; i < 4; i++) {
				value = value << 8 | (uint)F(position + i);
			}
			return value;
		}

		/// <summary>Reads two bytes as a number.</summary>
		public int E() {
			return (int)Sd(2);
		}

		/// <summary>Reads four bytes as a number.</summary>
		public long m() {
			return Sd(4);
		}

		/// <summary>A copy of length bytes from start on (the read position stays).</summary>
		public byte[] b(int start, int length) {
			if(start < 0 || length < 0 || start + length > fud) {
				throw new ComponentException(-1, "The buffer holds " + fud + " bytes; bytes " + start + " to " + (start + length) + " were asked for.");
			}
			byte[] bytes = new byte[length];
			Array.Copy(data, start, bytes, 0, length);
			return bytes;
		}

		/// <summary>Sets the byte at position.</summary>
		public void L(int position, byte value) {
			F(position);
			data[position] = value;
		}

		/// <summary>Writes the low two bytes of value.</summary>
		public void St(int value) {
			Write(value, 2);
		}

		/// <summary>Writes the low three bytes of value.</summary>
		public void Sn(int value) {
			Write(value, 3);
		}

		/// <summary>Writes the low four bytes of value.</summary>
		public void Sq(long value) {
			Write(value, 4);
		}

		/// <summary>All the bytes written.</summary>
		public byte[] y() {
			return b(0, fud);
		}

		private void Write(long value, int count) {
			for(int i = count - 1; i >= 0; i--) {
				z((byte)(value >> (8 * i)));
			}
		}

		private void Need(int count) {
			if(count < 0 || fuf + count > fud) {
				throw new ComponentException(-1, "The buffer holds " + n() + " bytes to read; " + count + " are needed.");
			}
		}

		private void Room(int count) {
			if(fud + count > data.Length) {
				byte[] larger = new byte[Math.Max(data.Length * 2, fud + count)];
				Array.Copy(data, larger, fud);
				data = larger;
			}
		}
	}

	/// <summary>The untyped list of the network classes (the frames of a QUIC packet, the parts of an upload, ...).</summary>
	internal partial class SfU : ArrayList {
	}

	/// <summary>Hexadecimal text of bytes (SgQ.p: "0a1b...").</summary>
	internal static class SgQ {
		public static string p(byte[] bytes) {
			if(bytes == null) {
				return "";
			}
			StringBuilder text = new StringBuilder(bytes.Length * 2);
			foreach(byte b in bytes) {
				text.Append(b.ToString("x2"));
			}
			return text.ToString();
		}
	}

	/// <summary>
	/// The bytes and text helpers of the network classes: da gives a text's UTF-8 bytes, dU the text of UTF-8 bytes,
	/// lD writes a number big-endian into bytes, ds gives a number's bytes in hexadecimal.
	/// </summary>
	internal static partial class hBA {
		public static void lD(long value, byte[] target, int offset, int count) {
			for(int i = 0; i < count; i++) {
				target[offset + i] = (byte)(value >> (8 * (count - 1 - i)));
			}
		}

		public static string ds(long value, int count) {
			byte[] bytes = new byte[count];
			lD(value, bytes, 0, count);
			return SgQ.p(bytes);
		}

		public static byte[] da(string text) {
			return text == null ? new byte[0] : Encoding.UTF8.GetBytes(text);
		}

		public static string dU(byte[] bytes) {
			return bytes == null ? null : Encoding.UTF8.GetString(bytes);
		}
	}

	/// <summary>
	/// The descriptions of TLS alerts (RFC 8446, section 6), which a QUIC CONNECTION_CLOSE frame reports as crypto errors
	/// 0x100 + alert (ConnectionCloseFrame); y(alert, named) gives the alert's description, with its name and number when named is set.
	/// </summary>
	internal static class SUN {
		public static string y(int alert, bool named) {
			string name;
			string description;
			switch(alert) {
				case 0: name = "close_notify"; description = "The connection is closing"; break;
				case 10: name = "unexpected_message"; description = "An inappropriate message was received"; break;
				case 20: name = "bad_record_mac"; description = "A record could not be deprotected"; break;
				case 22: name = "record_overflow"; description = "A record was too long"; break;
				case 40: name = "handshake_failure"; description = "No acceptable set of security parameters could be negotiated"; break;
				case 42: name = "bad_certificate"; description = "A certificate was corrupt"; break;
				case 43: name = "unsupported_certificate"; description = "A certificate was of an unsupported type"; break;
				case 44: name = "certificate_revoked"; description = "A certificate was revoked"; break;
				case 45: name = "certificate_expired"; description = "A certificate has expired"; break;
				case 46: name = "certificate_unknown"; description = "A certificate could not be accepted"; break;
				case 47: name = "illegal_parameter"; description = "A field in the handshake was incorrect"; break;
				case 48: name = "unknown_ca"; description = "The certificate authority is not known"; break;
				case 49: name = "access_denied"; description = "Access was denied"; break;
				case 50: name = "decode_error"; description = "A message could not be decoded"; break;
				case 51: name = "decrypt_error"; description = "A handshake cryptographic operation failed"; break;
				case 70: name = "protocol_version"; description = "The protocol version is not supported"; break;
				case 71: name = "insufficient_security"; description = "The parameters are not secure enough"; break;
				case 80: name = "internal_error"; description = "An internal error occurred"; break;
				case 86: name = "inappropriate_fallback"; description = "An inappropriate fallback was attempted"; break;
				case 90: name = "user_canceled"; description = "The handshake was canceled"; break;
				case 109: name = "missing_extension"; description = "A mandatory extension was missing"; break;
				case 110: name = "unsupported_extension"; description = "An extension was not supported"; break;
				case 112: name = "unrecognized_name"; description = "The server name was not recognized"; break;
				case 113: name = "bad_certificate_status_response"; description = "The certificate status response was invalid"; break;
				case 115: name = "unknown_psk_identity"; description = "The pre-shared key identity is not known"; break;
				case 116: name = "certificate_required"; description = "A certificate is required"; break;
				case 120: name = "no_application_protocol"; description = "No application protocol is supported"; break;
				default: name = "unknown"; description = "Unknown alert"; break;
			}
			return named ? description + " (" + name + ", " + alert + ")" : description;
		}
	}
}

namespace rxo240o {
	/// <summary>
	/// The clock of the network classes: V() gives the milliseconds on a steady clock (for round-trip times and timers),
	/// from 1 on, since its callers read 0 as "no time taken yet".
	/// </summary>
	internal static partial class hZC {
		private static readonly System.Diagnostics.Stopwatch Clock = System.Diagnostics.Stopwatch.StartNew();

		public static long V() {
			return Clock.ElapsedMilliseconds + 1;
		}
	}
}
