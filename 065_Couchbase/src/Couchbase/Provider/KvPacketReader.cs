/*
 * Builds and reads framed binary packets on a shared ByteBuffer. Feed adds incoming bytes and
 * advances a three-state parser: state 1 waits for a 24-byte header, state 2 waits for the body,
 * and state 3 means done. Once done, the key, value and status are available. The Send methods
 * each pair WriteRequest, using a fixed opcode, with ReadResponse, which hands the buffer's bytes
 * to the given handler.
 */
namespace Couchbase.Provider {
	internal sealed class KvPacketReader {
		private ByteBuffer buffer;

		/// <summary>
		/// 1 means waiting for the header, 2 means waiting for the body, and 3 means complete; it
		/// never goes back, so each reader parses one packet.
		/// </summary>
		private int state = 1;

		private int bodyLength;

		private int keyLength;

		private int valueLength;

		private int extrasLength;

		private int status;

		/// <summary>
		/// Shared by every reader and used as key or value when a length is zero, so callers must
		/// not write into a returned array.
		/// </summary>
		public static byte[] EmptyBytes = new byte[0];

		private static byte[] AgentName = new byte[29]
		{
			67, 68, 97, 116, 97, 32, 67, 111, 117, 99,
			104, 98, 97, 115, 101, 32, 68, 97, 116, 97,
			32, 80, 114, 111, 118, 105, 100, 101, 114
		};

		private static byte[] HelloFeatures = new byte[2] { 0, 12 };

		public static byte[] PlainMechanism = new byte[5] { 80, 76, 65, 73, 78 };

		public static byte[] ScramSha1Mechanism = new byte[10] { 83, 67, 82, 65, 77, 45, 83, 72, 65, 49 };

		private byte[] key;

		private byte[] value;

		internal KvPacketReader(ByteBuffer buffer)
		{
			this.buffer = buffer;
		}

		internal bool IsComplete()
		{
			bool result = state == 3;

			return result;
		}

		internal int GetStatus()
		{
			int result = status;

			return result;
		}

		internal byte[] GetValue()
		{
			byte[] result = value;

			return result;
		}

		/// <summary>
		/// Feeding after completion throws, because state 3 has no way back to header parsing.
		/// </summary>
		internal void Feed(byte[] data, int offset, int count)
		{
			if (IsComplete())
			{
				throw new CouchbaseException("Couchbase", "Attempting to feed data into already full KV packet");
			}

			buffer.ET(data, offset, count);
			ParsePacket();
		}

		internal void ParsePacket()
		{
			switch (state)
			{
				case 1:
					bool flag = buffer.uQ() >= 24;

					if (!flag)
					{
						break;
					}

					byte[] array = buffer.uM();
					buffer.uu();
					PacketHeader header = new PacketHeader(array);
					header.uu(2);
					keyLength = header.uE();
					extrasLength = header.MS();
					header.uu(1);
					status = header.uE();
					// The total length minus key and extras lengths gives the value length. For
					// example, total 20, key 4 and extras 4 give value 12 and body 20.
					valueLength = header.uK() - (keyLength + extrasLength);
					bodyLength = keyLength + extrasLength + valueLength;
					bool flag2 = array.Length > 24;

					if (flag2)
					{
						// Bytes taken beyond the first 24 go back through the same call Feed uses
						// for incoming data, so they count toward the body.
						buffer.ET(array, 24, array.Length - 24);
					}

					state = 2;
					// Parses the body at once when it is already buffered or is zero length; a
					// zero-length body completes with empty key and value.
					bool flag3 = bodyLength != 0 && !(buffer.uQ() >= bodyLength);

					if (!flag3)
					{
						ParsePacket();
					}

					break;
				case 2:
					bool flag4 = buffer.uQ() < bodyLength;

					if (flag4)
					{
						break;
					}

					byte[] array2 = buffer.uM();
					int num = 0;
					bool flag5 = keyLength == 0;

					if (flag5)
					{
						key = EmptyBytes;
					}
					else
					{
						key = new byte[keyLength];
						ArrayUtils.k(array2, num, key, 0, keyLength);
						num += keyLength;
					}

					// Extras sit between key and value and are skipped rather than kept. With key
					// 4 and extras 4, the value starts at offset 8.
					num += extrasLength;
					bool flag6 = valueLength == 0;

					if (flag6)
					{
						value = EmptyBytes;
					}
					else
					{
						value = new byte[valueLength];
						ArrayUtils.k(array2, num, value, 0, valueLength);
					}

					state = 3;
					break;
			}
		}

		internal void ReadResponse(ConnectionSettings handler)
		{
			byte[] data = buffer.uM();
			handler.m(data);
			buffer.uu();
		}

		internal void WriteRequest(int opcode, byte[] keyBytes, byte[] valueBytes)
		{
			// No extras are written, so the body length is key plus value; a 3-byte key and 5-byte
			// value give 8. Both arrays must be non-null.
			int num = keyBytes.Length + valueBytes.Length;

			buffer.MC(128);
			buffer.MC(opcode);
			buffer.uK(keyBytes.Length);
			buffer.MC(0);
			buffer.MC(0);
			buffer.uK(0);
			buffer.uR(num);
			buffer.uR(1);
			buffer.uP(0L);
			buffer.uj(keyBytes);
			buffer.uj(valueBytes);
		}

		internal void SendDataProvider(ConnectionSettings handler)
		{
			// Sends AgentName as the key and HelloFeatures as the value under opcode 31.
			WriteRequest(31, AgentName, HelloFeatures);
			ReadResponse(handler);
		}

		internal void SendNoPayload(ConnectionSettings handler)
		{
			WriteRequest(32, EmptyBytes, EmptyBytes);
			ReadResponse(handler);
		}

		internal void SendKeyValue(ConnectionSettings handler, byte[] keyBytes, byte[] valueBytes)
		{
			WriteRequest(33, keyBytes, valueBytes);
			ReadResponse(handler);
		}

		internal void SendKeyValueWithExtras(ConnectionSettings handler, byte[] keyBytes, byte[] valueBytes)
		{
			WriteRequest(33, keyBytes, valueBytes);
			ReadResponse(handler);
		}

		internal void SendSelect(ConnectionSettings handler)
		{
			WriteRequest(181, EmptyBytes, EmptyBytes);
			ReadResponse(handler);
		}

		internal void SendDelete(ConnectionSettings handler)
		{
			WriteRequest(7, EmptyBytes, EmptyBytes);
			ReadResponse(handler);
		}
	}
}
