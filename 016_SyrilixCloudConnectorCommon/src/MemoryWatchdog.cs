/*
 * Runs a background thread that checks, once per delay interval, whether the threshold in
 * megabytes could still be reserved. When it cannot, the thread calls the low-memory callback,
 * which repeats on every pass while memory stays short.
 */
namespace Syrilix.CloudConnector.Common
{
	using System;
	using System.Runtime;
	using System.Threading;

	public class MemoryWatchdog
	{
		private readonly Action _lowMemoryCallback;

		private readonly int _memoryThresholdInMegabytes;

		private readonly int _delayInMilliseconds;

		private Thread _watcherThread;

		public int ThresholdInMb
		{
			get { return this._memoryThresholdInMegabytes; }
		}

		public MemoryWatchdog(Action lowMemoryCallback, int memoryThresholdInMegabytes, int delayInMilliseconds)
		{
			this._lowMemoryCallback = lowMemoryCallback;
			this._memoryThresholdInMegabytes = memoryThresholdInMegabytes;
			this._delayInMilliseconds = delayInMilliseconds;
		}

		public void Start()
		{
			// Later calls to Start keep the first thread and start no other.
			if (this._watcherThread != null)
			{
				return;
			}

			// A background thread, so the endless loop does not keep the process alive.
			this._watcherThread = new Thread(WatchMemory);
			this._watcherThread.IsBackground = true;
			this._watcherThread.Start();
		}

		private void WatchMemory()
		{
			while (true)
			{
				if (!MemoryIsAvailable())
				{
					this._lowMemoryCallback();
				}

				Thread.Sleep(this._delayInMilliseconds);
			}
		}

		private bool MemoryIsAvailable()
		{
			try
			{
				// MemoryFailPoint throws InsufficientMemoryException when the amount is unlikely
				// to be available. Disposing it at once releases the reservation, so this only
				// probes.
				using (new MemoryFailPoint(this._memoryThresholdInMegabytes))
				{
				}

				return true;
			}
			catch (InsufficientMemoryException)
			{
				return false;
			}
			catch (NotImplementedException)
			{
				// Mono has no MemoryFailPoint; without it the memory cannot be checked.
				return true;
			}
		}
	}
}
