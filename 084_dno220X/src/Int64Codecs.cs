namespace dno220X {
	/// <summary>
	/// Delegates to ByteOrderHelpers.l and ByteOrderHelpers.fn; swapping with LittleEndianInt64Codec changes only which pair of ByteOrderHelpers helpers
	/// handles the bytes.
	/// </summary>
	internal sealed class BigEndianInt64Codec : Int64Codec {
		public override void cc(long value, byte[] buffer, int offset, int length) {
			ByteOrderHelpers.l(value, buffer, offset, length);
		}
		public override long ff(byte[] buffer, int offset, int length) {
			long value = ByteOrderHelpers.fn(buffer, offset, length);
			return value;
		}
	}
	/// <summary>
	/// Same contract as BigEndianInt64Codec, routed through ByteOrderHelpers.O and ByteOrderHelpers.fx instead.
	/// </summary>
	internal sealed class LittleEndianInt64Codec : Int64Codec {
		public override void cc(long value, byte[] buffer, int offset, int length) {
			ByteOrderHelpers.O(value, buffer, offset, length);
		}
		public override long ff(byte[] buffer, int offset, int length) {
			long value = ByteOrderHelpers.fx(buffer, offset, length);
			return value;
		}
	}
}
