/*
 * Packs an int value and a one-byte code through PacketCodec into the base packet payload;
 * Deserialize reads them back in that order.
 */
namespace App.BingAdo {
	
	internal sealed class PacketRecord : PacketBase {
		
		public override byte[] Serialize() {
			PacketCodec codec = new PacketCodec();
			
			codec.qq(value);
			codec.u((byte)code);
			this.D(2);
			
			V(codec.h());
			byte[] result = base.Serialize();
			return result;
		}
		
		public override void Deserialize(byte[] data) {
			base.Deserialize(data);
			
			PacketCodec codec = new PacketCodec(J());
			value = codec.o();
			// Keeps only the low byte, matching the single byte written in Serialize.
			code = codec.N() & 255;
		}
		
		private int value = 0;
		private int code = 0;
	}
}
