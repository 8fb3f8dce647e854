/*
 * Checks a running CRC against the stream data. VerifyFooter reads an 8-byte footer and compares
 * only its first four bytes, read little-endian and masked to an unsigned 32-bit value, with the
 * checksum. Finish compares ExpectedCrc instead, then finishes Inner only when this stream owns
 * it.
 */
#pragma warning disable 1591

namespace ActiveDirectoryProvider.Settings
{
	internal sealed class ChecksumStream : ChecksumStreamBase
	{
		protected internal override void VerifyFooter()
		{
			byte[] footer = ReadBytes(FooterLength);
			long expected = ReadLittleEndian(footer, 0, 4) & 0xFFFFFFFFL;
			if (expected != Checksum.GetValue())
			{
				throw new ProtocolException(127, "The CRC-32 checksum is incorrect.");
			}
		}

		public override void Finish()
		{
			if (IsFinished)
			{
				return;
			}
			// A zero ExpectedCrc or a null Checksum skips the comparison. A second call returns
			// early through IsFinished.
			if (ExpectedCrc != 0 && Checksum != null && (uint)ExpectedCrc != Checksum.GetValue())
			{
				throw new ProtocolException(127, "The CRC checksum is incorrect.");
			}
			if (OwnsInner)
			{
				Inner.Finish();
			}
			IsFinished = true;
		}

		static ChecksumStream()
		{
			FooterLength = 8;
		}
	}
}
