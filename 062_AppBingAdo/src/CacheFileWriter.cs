using System.IO;

namespace App.BingAdo
{
    /// <summary>
    /// A cache stream that collects the written bytes in memory and writes them to a file when closed.
    /// </summary>
    internal sealed class CacheFileWriter : WrappedStream
	{

		private ByteWriter buffer = null;
		private string cacheKey = null;
		private bool inMemory = true;
		private OutputWriter output = null;
		private string filePath = null;

		/// <summary>
		/// Create a cache output stream which stores a reference to the file name.
		/// </summary>
		public CacheFileWriter(string filename, OutputWriter writer)
		{
			// This constructor always clears inMemory, so Close writes the buffered bytes to the
			// file whenever a path is set.
			inMemory = false;
			buffer = new ByteWriter();
			output = writer;
			filePath = filename;
		}

		public string GetFilePath()
		{
			string result = filePath;
			return result;
		}

		public string GetCacheKey()
		{
			string result = cacheKey;
			return result;
		}

		public void SetFilePath(string path)
		{
			filePath = path;
		}

		public void SetCacheKey(string key)
		{
			cacheKey = key;
		}

		public override void Close()
		{
			// All output is held in memory until Close and written to the cache file in one call,
			// so a file is only written once the output is complete.
			byte[] data = buffer.ToArray();
			if (!inMemory)
			{
				if (filePath != null)
				{
					var fileService = (FileService) output.KX("file.service");
					try
					{
						var stream = (WrappedStream) fileService.RT(filePath, "wf", true);
						stream.WriteRange(data, 0, data.Length);
						stream.Close();
					}
					catch (MirorelException ex)
					{
						// Failures from the file service surface to callers as IOException.
						throw new IOException(ex.M());
					}
				}
			}
		}

		/// <summary>
		/// Only these two Write overloads are buffered; other overloads go to the base stream given
		/// by the base constructor, not to the cache file.
		/// </summary>
		public override void Write(byte[] data)
		{
			buffer.WriteBytes(data);
		}

		public override void Write(int value)
		{
			buffer.WriteInt(value);
		}
	}
}
