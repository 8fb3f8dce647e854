/*
 * Appends every non-null chunk to a single buffer instead of splitting it into lines, and a()
 * returns what was gathered; Ux passes the stored file name to f.UD and reports false.
 */
using System;
namespace rxo240o
{
	sealed class NhR : NhU
	{
		DownloadBuffer collector = new DownloadBuffer();
		public NhR(ArchiveExtractor ctx)
			: base(ctx)
		{
		}
		public override void JB(byte[] data, string str, long position, int byteCount)
		{
			if (data != null)
			{
				try
				{
					collector.p(data);
				}
				catch (Exception ex)
				{
					// A failure while appending surfaces as a DownloadError that wraps the
					// original exception.
					throw new DownloadError(ex);
				}
			}
		}
		public byte[] a()
		{
			byte[] array = collector.s();
			return array;
		}
		public override bool Ux()
		{
			f.UD(L);
			bool result = false;
			return result;
		}
		public override void AN(string fileName)
		{
			base.AN(fileName);
		}
		public override void UA()
		{
			// Passes null to f.m, clearing the registration that AN made with f.m(this).
			f.m(null);
		}
	}
}
