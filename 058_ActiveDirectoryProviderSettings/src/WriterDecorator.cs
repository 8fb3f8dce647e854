/*
 * Decorates an inner writer and forwards most calls to Inner unchanged. WriteHeader is the
 * exception: any pending block length is first added to the counter and the progress, written as a
 * length, committed as a block, and reset. Finish finishes the base before Inner.
 */
using System;

#pragma warning disable 1591

namespace ActiveDirectoryProvider.Settings
{
	internal sealed class WriterDecorator : WriterBase, IWriter
	{
		public void SetAutoFlush(bool enabled)
		{
			Inner.SetAutoFlush(enabled);
		}

		public void SetBuffering(bool enabled)
		{
			Inner.SetBuffering(enabled);
		}

		public override void Finish()
		{
			base.Finish();
			Inner.Finish();
		}

		public void WriteHeader(WriteOptions options)
		{
			if (PendingLength != 0L)
			{
				Counter.Add(PendingLength);
				Progress.Advance(PendingLength);
				Inner.WriteLength(PendingLength);
				Inner.CommitBlock();
				// Resetting to zero means a second header does not count or write the same length
				// again.
				PendingLength = 0L;
			}
			Inner.WriteHeader(options);
		}

		public void WriteBytes(byte[] buffer, int offset, int count)
		{
			Inner.WriteBytes(buffer, offset, count);
		}

		public void WriteInt(int value)
		{
			Inner.WriteInt(value);
		}

		public void WriteCount(int count)
		{
			Inner.WriteCount(count);
		}

		public void WriteStart()
		{
			Inner.WriteStart();
		}

		public void WriteEnd()
		{
			Inner.WriteEnd();
		}

		public void WriteName(string name)
		{
			Inner.WriteName(name);
		}

		public void WriteLength(long length)
		{
			Inner.WriteLength(length);
		}
	}
}
