/*
 * Implements BufferAccessor by passing each write and read, with arguments unchanged, straight to
 * static ByteStore methods.
 */
using System;

namespace PostgresDriver
{
	internal sealed class PrimaryBufferAdapter : BufferAccessor
	{
		public override void Write(long position, Byte[] buffer, int offset, int count)
		{
			ByteStore.P(position, buffer, offset, count);
		}

		public override long Read(Byte[] buffer, int offset, int count)
		{
			// Read takes no position, unlike Write, and returns ByteStore's long result unchanged.
			long num = ByteStore.ad(buffer, offset, count);
			return num;
		}
	}
}
