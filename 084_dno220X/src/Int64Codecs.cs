namespace dno220X {
	/// <summary>
	/// Delegates to ExM.l and ExM.fn; swapping with LittleEndianInt64Codec changes only which pair of ExM helpers
	/// handles the bytes.
	/// </summary>
	internal sealed class BigEndianInt64Codec : Int64Codec {
		public override void cc(long value, byte[] buffer, int offset, int length) {
			ExM.l(value, buffer, offset, length);
		}
		public override long ff(byte[] buffer, int offset, int length) {
			long value = ExM.fn(buffer, offset, length);
			return value;
		}
	}
	/// <summary>
	/// Same contract as BigEndianInt64Codec, routed through ExM.O and ExM.fx instead.
	/// </summary>
	internal sealed class LittleEndianInt64Codec : Int64Codec {
		public override void cc(long value, byte[] buffer, int offset, int length) {
			ExM.O(value, buffer, offset, length);
		}
		public override long ff(byte[] buffer, int offset, int length) {
			long value = ExM.fx(buffer, offset, length);
			return value;
		}
	}
}
