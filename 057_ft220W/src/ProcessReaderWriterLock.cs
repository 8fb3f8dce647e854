/*
 * Coordinates readers and writers across processes by pairing an in-process ReaderWriterLock with
 * a lock file opened under different FileShare modes. The first reader in a process opens the file
 * for shared reading, later readers only raise a count, and the last release closes it. A writer
 * opens the file with no sharing, so the open throws IOException while another handle is open.
 * Both acquire paths retry until a deadline, then release the thread lock and throw ENT.
 */
namespace ft220W
{
	using System.IO;
	using System.Threading;

    /// <summary>
    /// Internal implementation.
    /// </summary>
    internal sealed class ProcessReaderWriterLock
    {
		private string filePath;
		/// <summary>
		/// Number of reader acquisitions in this process that share the one lockStream; changed
		/// only under syncRoot.
		/// </summary>
		private int readerCount = 0;
		private FileStream lockStream;
		private ReaderWriterLock threadLock;
		private object syncRoot = new object();

		public ProcessReaderWriterLock(string path)
		{
			// Rooted paths are used as given; relative ones are passed to oCm.j with the temp
			// directory.
			if (Path.IsPathRooted(path))
			{
				filePath = path;
			}
			else
			{
				filePath = oCm.j(Path.GetTempPath(), path);
			}
			threadLock = new ReaderWriterLock();
			// The lock file is created empty when oCm.R returns false, because the acquire paths
			// open it with FileMode.Open.
			if (!oCm.R(filePath))
			{
				File.Create(filePath).Close();
			}
		}

		public void AcquireReaderLock(int timeout)
		{
			threadLock.AcquireReaderLock(timeout);
			lock (syncRoot)
			{
				// Later readers reuse the stream already open for shared reading and only raise
				// the count.
				if (readerCount > 0)
				{
					readerCount++;
					return;
				}
				// Timeout.Infinite (-1) maps to long.MaxValue, so the loop never ends; a timeout
				// of 500 gives Tza.E() plus 500.
				long deadline = timeout == Timeout.Infinite ? long.MaxValue : Tza.E() + timeout;
				while (deadline > Tza.E())
				{
					try
					{
						lockStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
						if (lockStream != null)
						{
                            break;
						}
					}
					catch (IOException)
					{
						Tmm.A(syncRoot, 20);
					}
				}
				// Reached when every open attempt failed before the deadline; the in-process reader
				// lock acquired above is released before throwing.
				if (lockStream == null)
				{
					threadLock.ReleaseReaderLock();
					throw new ENT("ProcessReaderWriterLock", "This operation returned because the timeout period expired.");
				}
				readerCount++;
			}
		}

		public void ReleaseReaderLock()
		{
			threadLock.ReleaseReaderLock();
			lock (syncRoot)
			{
				// Only the last reader closes the file; a count of 2 drops to 1 and the stream
				// stays open.
				if (readerCount > 1)
				{
					readerCount--;
					return;
				}
				if (lockStream != null)
				{
					lockStream.Close();
					lockStream = null;
				}
				readerCount = 0;
			}
		}

		public void AcquireWriterLock(int timeout)
		{
			threadLock.AcquireWriterLock(timeout);
			long deadline = timeout == Timeout.Infinite ? long.MaxValue : Tza.E() + timeout;
			while (deadline > Tza.E())
			{
				try
				{
					// FileShare.None cannot be granted while another handle has the file open, so
					// the IOException leads to another attempt.
					lockStream = new FileStream(filePath, FileMode.Open, FileAccess.Write, FileShare.None);
					if (lockStream != null)
                    {
                        break;
                    }
				}
				catch (IOException)
				{
                    lock(syncRoot)
                    {
					    Tmm.A(syncRoot, 20);
                    }
				}
			}
			if (lockStream == null)
			{
				threadLock.ReleaseWriterLock();
				throw new ENT("ProcessReaderWriterLock", "This operation returned because the timeout period expired.");
			}
		}

		public void ReleaseWriterLock()
		{
			threadLock.ReleaseWriterLock();
			// A null stream means no write lock was held, and ENT is thrown after the thread lock
			// release call.
			if (lockStream != null)
			{
				lockStream.Close();
				lockStream = null;
				return;
			}
			throw new ENT("ProcessReaderWriterLock", "This operation was invalid since there's no write lock.");
		}
	}
}
