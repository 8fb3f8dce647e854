/*
 * Mirrors the primary adapter, but routes Write and Read to a different pair of ByteStore methods,
 * with arguments unchanged.
 */
using System;

namespace PostgresDriver
{
	internal sealed class SecondaryBufferAdapter : BufferAccessor
	{
		public override void Write(long position, Byte[] buffer, int offset, int count)
		{
			ByteStore.B(position, buffer, offset, count);
		}

		public override long Read(Byte[] buffer, int offset, int count)
		{
			// No position is passed here either, and the long result goes back to the caller
			// unchanged.
			long num = ByteStore.ac(buffer, offset, count);
			return num;
		}
	}
}
