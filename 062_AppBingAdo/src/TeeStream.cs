/*
 * Copies each byte[] and int write to an output stream and to a CacheFileWriter, so output is
 * served and captured in one pass. Close ends both sides; RemainingLength ends only the cache
 * side.
 */
using System;

namespace App.BingAdo
{
    /// <summary>
    /// Writes bytes both to an output stream and to a cache writer.  When SwallowErrors is set,
    /// failures writing to the cache are logged instead of thrown.
    /// </summary>
    internal sealed class TeeStream : WrappedStream
	{

		private OutputWriter writer = null;
		public bool SwallowErrors = true;
		private WrappedStream output = null;
		private CacheFileWriter cache = null;

		/// <summary>
		/// base() supplies a MemoryStream that the overrides never touch; WriteRange, Write(long)
		/// and Write(char) are not overridden and go to it.
		/// </summary>
		public TeeStream(WrappedStream outputStream, CacheFileWriter cacheWriter, OutputWriter outputWriter) : base()
		{
			output = outputStream;
			cache = cacheWriter;
			writer = outputWriter;
		}

		public override void Close()
		{
			if (output != null)
			{
				output.Close();
				output = null;
			}
			if (cache != null)
			{
				cache.Close();
				// Nulling each side makes a later Close, including one after RemainingLength, skip
				// what is already closed.
				cache = null;
			}
		}

		/// <summary>
		/// Hides the base method rather than overriding it, so it runs only through a
		/// TeeStream-typed reference such as CacheTag's cacheStream.
		/// </summary>
		public new void RemainingLength()
		{
			if (cache != null)
			{
				cache.Close();
				cache = null;
			}
		}

		public CacheFileWriter GetCacheWriter()
		{
			CacheFileWriter result = cache;
			return result;
		}

		public override void Flush()
		{
			if (output != null)
			{
				output.Flush();
			}
			if (cache != null)
			{
				cache.Flush();
			}
		}

		public override void Write(byte[] data)
		{
			if (output != null)
			{
				output.Write(data);
			}
			if (cache != null)
			{
				// The output write comes first and its failures always propagate; only the cache
				// write is guarded.
				if (!SwallowErrors)
				{
					cache.Write(data);
				}
				else
				{
					try
					{
						cache.Write(data);
					}
					catch (Exception ex)
					{
						writer.cdf.P("Could not write to cache stream.", ex);
					}
				}
			}
		}

		public override void Write(int value)
		{
			if (output != null)
			{
				output.Write(value);
			}
			if (cache != null)
			{
				if (!SwallowErrors)
				{
					cache.Write(value);
				}
				else
				{
					try
					{
						cache.Write(value);
					}
					catch (Exception ex)
					{
						writer.cdf.P("Could not write to cache stream.", ex);
					}
				}
			}
		}
	}
}
