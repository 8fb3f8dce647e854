namespace App.BingAdo {
	using System;
	using System.IO;

	/// <summary>
	/// A packet: its type (D sets it) and payload (V sets, J gives it); Serialize writes the type (one byte), the
	/// payload's length (four bytes, high byte first) and the payload, Deserialize reads them back.
	/// </summary>
	internal abstract class PacketBase {
		private int type;
		private byte[] payload = new byte[0];

		public void D(int packetType) {
			type = packetType;
		}

		public void V(byte[] data) {
			payload = data ?? new byte[0];
		}

		public byte[] J() {
			return payload;
		}

		public virtual byte[] Serialize() {
			PacketCodec codec = new PacketCodec();
			codec.u((byte)type);
			codec.qq(payload.Length);
			codec.Write(payload);
			return codec.h();
		}

		public virtual void Deserialize(byte[] data) {
			PacketCodec codec = new PacketCodec(data);
			type = codec.N();
			payload = codec.Read(codec.o());
		}
	}

	/// <summary>Writes (qq an int, u a byte; h gives the bytes) or reads (o an int, N a byte) the fields of a packet; ints are four bytes, high byte first.</summary>
	internal sealed class PacketCodec {
		private readonly MemoryStream stream;

		public PacketCodec() {
			stream = new MemoryStream();
		}

		public PacketCodec(byte[] data) {
			stream = new MemoryStream(data, false);
		}

		public void qq(int value) {
			u((byte)(value >> 24));
			u((byte)(value >> 16));
			u((byte)(value >> 8));
			u((byte)value);
		}

		public void u(byte value) {
			stream.WriteByte(value);
		}

		internal void Write(byte[] data) {
			stream.Write(data, 0, data.Length);
		}

		public byte[] h() {
			return stream.ToArray();
		}

		public int o() {
			return (N() << 24) | (N() << 16) | (N() << 8) | N();
		}

		public int N() {
			int value = stream.ReadByte();
			if (value < 0) {
				throw new EndOfStreamException("The packet ends early.");
			}
			return value;
		}

		internal byte[] Read(int count) {
			byte[] data = new byte[count];
			if (stream.Read(data, 0, count) != count) {
				throw new EndOfStreamException("The packet ends early.");
			}
			return data;
		}
	}

	/// <summary>The base of the byte helpers (TextCodec): l is the empty byte array, as TextConstants.EmptyBytes.</summary>
	internal class BinaryBase : TextConstants {
		internal static readonly byte[] l = EmptyBytes;
	}

	/// <summary>An entry of an entry log: its code, value and overflow handler.</summary>
	internal sealed class LogEntry {
		public int Code;
		public int Value;
		public OverflowHandler Handler;
	}

	/// <summary>The entries of a log (slots 1 to 99) and how many were added.</summary>
	internal sealed class EntryBuffer {
		public int Count;
		public readonly LogEntry[] Entries = new LogEntry[100];
	}

	/// <summary>Called when an entry no longer fits into its buffer.</summary>
	internal delegate void OverflowHandler(EntryBuffer buffer);

	internal partial class EntryLog {
		/// <summary>A full buffer goes to the entry's overflow handler (none: the entry is dropped).</summary>
		private static void HandleOverflow(EntryBuffer buffer, OverflowHandler handler) {
			if (handler != null) {
				handler(buffer);
			}
		}
	}

	/// <summary>
	/// The connection-property catalogue of one kind of product (ConnectorResolver): ConnectionPropertyCatalog
	/// (API server) and ConnectionPropertyCatalog2 (sync) give theirs, 19 strings per property.
	/// </summary>
	internal abstract class ConnectorBase {
	}

	/// <summary>The catalogues of the kinds whose property lists are in no part (ADO.NET, data hub, connector, Excel, SSIS, BizTalk).</summary>
	internal sealed class AdoConnector : ConnectorBase {
	}

	internal sealed class DataHubConnector : ConnectorBase {
	}

	internal sealed class GenericConnector : ConnectorBase {
	}

	internal sealed class XlsConnector : ConnectorBase {
	}

	internal sealed class RssConnector : ConnectorBase {
	}

	internal sealed class BtConnector : ConnectorBase {
	}

	/// <summary>A kind of connection (ProviderMetadata.FindConnection): its property catalogue.</summary>
	internal sealed class Connection {
		public readonly ConnectorBase Connector;

		public Connection(ConnectorBase connector) {
			Connector = connector;
		}
	}
}
