using System;
using System.Threading;

namespace djo250e
{
	internal sealed class AdlsGen2UploadTracker : yx
	{
		private int completedCount = 0;

		private Exception lastError;

		public void Tm(jrM pool)
		{
		}

		public void TW(jrM pool)
		{
		}

		public void TV(jrM pool)
		{
		}

		public void lQ(jrM pool, yT job)
		{
		}

		public void lU(jrM pool, yT job)
		{
			Interlocked.Increment(ref this.completedCount);
		}

		public void X(jrM pool, yT job, Exception error)
		{
			Interlocked.Increment(ref this.completedCount);
			this.lastError = error;
		}

		public void Tj(string message)
		{
		}

		public Exception g()
		{
			return this.lastError;
		}

		public int N()
		{
			return this.completedCount;
		}
	}
}
