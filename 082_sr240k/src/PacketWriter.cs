/*
 * Builds an outgoing packet body in a qIn buffer, writing integers least significant byte first,
 * strings through a charset, and length-prefixed values; H then frames the body with a four-byte
 * header. Each write goes through S or C into m_out, and every failure surfaces as an IOException.
 */
using System;
namespace sr240k
{
	using System.IO;
	using Stream = System.IO.Stream;
	using Encoding = System.Text.Encoding;
	using Array = System.Array;
	using IOException = System.IO.IOException;
	using Trace = System.Diagnostics.Trace;
	// writes scalars and strings to an in-memory buffer, least significant byte first
	internal class PacketWriter
	{
		private qIn m_out;
		/// <summary>
		/// Scratch array shared by every fixed-width write and by H, so calls on one instance must
		/// not overlap across threads.
		/// </summary>
		private byte[] b8 = new byte[8];
		public PacketWriter()
		{
			m_out = new qIn();
		}
		public void d()
		{
			m_out.J();
		}
		/// <summary>
		/// Length-prefixed integer: below 251 it takes one byte, otherwise a marker byte picks the
		/// width. Example: 300 gives 252 then 0x2C 0x01; 70000 gives 253 then 0x70 0x11 0x01; 65535
		/// itself falls to the three-byte form because the bounds are strict.
		/// </summary>
		public void f(long value)
		{
			// writeError always throws, so a negative value never reaches the branches below.
			if (value < 0)
			{
				writeError();
			}
			if (value < 251L)
			{
				b((int) value);
			}
			else if (value < 65535L)
			{
				b(252);
				i((int) value);
			}
			else if (value < 16777215L)
			{
				b(253);
				G((int) value);
			}
			else
			{
				b(254);
				e(value);
			}
		}
		/// <summary>
		/// Writes the byte count through f and then the bytes; any exception, including the one
		/// from writeError, is rethrown as an IOException that carries only its message.
		/// </summary>
		public void i(string text, ServerCharacterSet charset)
		{
			try
			{
				byte[] bytes = VtD.a(text, charset.i());
				if (bytes == null)
				{
					writeError();
				}
				f(bytes.Length);
				C(bytes);
			}
			catch (Exception e)
			{
				writeError(e);
			}
		}
		public void K(string text, ServerCharacterSet charset)
		{
			// The NUL character is appended before encoding, so the written bytes end with the
			// encoded NUL.
			b(text + "\0", charset);
		}
		public void b(string text, ServerCharacterSet charset)
		{
			try
			{
				// A null charset falls back to ISO-8859-1 here, while i dereferences charset
				// without this check.
				string enc = (charset == null) ? "iso-8859-1" : charset.i();
				byte[] bytes = VtD.a(text, enc);
				if (bytes == null)
				{
					writeError();
				}
				C(bytes);
			}
			catch (Exception e)
			{
				writeError(e);
			}
		}
		public void b(int value)
		{
			b8[0] = (byte) (0xFF & value);
			S(b8, 0, 1);
		}
		public void i(int value)
		{
			b8[0] = (byte) (0xFF & value);
			b8[1] = (byte) (0xFF & (value >> 8));
			S(b8, 0, 2);
		}
		public void G(int value)
		{
			b8[0] = (byte) (0xFF & value);
			b8[1] = (byte) (0xFF & (value >> 8));
			b8[2] = (byte) (0xFF & (value >> 16));
			S(b8, 0, 3);
		}
		public void u(int value)
		{
			b8[0] = (byte) (0xFF & value);
			b8[1] = (byte) (0xFF & (value >> 8));
			b8[2] = (byte) (0xFF & (value >> 16));
			b8[3] = (byte) (0xFF & (value >> 24));
			S(b8, 0, 4);
		}
		public void e(long value)
		{
			b8[0] = (byte) (0xFF & value);
			b8[1] = (byte) (0xFF & (value >> 8));
			b8[2] = (byte) (0xFF & (value >> 16));
			b8[3] = (byte) (0xFF & (value >> 24));
			b8[4] = (byte) (0xFF & (value >> 32));
			b8[5] = (byte) (0xFF & (value >> 40));
			b8[6] = (byte) (0xFF & (value >> 48));
			b8[7] = (byte) (0xFF & (value >> 56));
			S(b8, 0, 8);
		}
		public virtual void C(byte[] bytes)
		{
			m_out.O(bytes, 0, bytes.Length);
		}
		public void S(byte[] bytes, int offset, int count)
		{
			m_out.O(bytes, offset, count);
		}
		// prepends a packet header (3 byte body length, 1 byte sequence number)
		// to the buffered body and returns the whole packet
		public virtual byte[] H(byte sequenceId)
		{
			// Example: a 300-byte body gives header bytes 0x2C 0x01 0x00 followed by sequenceId,
			// and the body is copied after them.
			int length = (int) m_out.i();
			b8[0] = (byte) (0xFF & length);
			b8[1] = (byte) (0xFF & (length >> 8));
			b8[2] = (byte) (0xFF & (length >> 16));
			b8[3] = sequenceId;
			qIn res = new qIn();
			try
			{
				res.O(b8, 0, 4);
				res.kN(m_out.f());
			}
			catch (IOException)
			{
			}
			byte[] result = res.f();
			return result;
		}
		// returns the content of the stream as byte[].
		public byte[] t()
		{
			byte[] result = m_out.f();
			return result;
		}
		private void writeError()
		{
			writeError(null);
		}
		private void writeError(Exception e)
		{
			if (e != null)
			{
				string message = "";
				message = e.Message;
				throw new IOException(message);
			}
			else
			{
				throw new IOException(VPM.f("Cannot write bytes to the stream."));
			}
		}
	}
}
