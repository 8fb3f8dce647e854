/*
 * Enforces a query timeout on a separate thread. Start launches TimeoutWorker.Run, which sleeps in
 * 200 ms steps until the statement's timeout is used up or Stop marks it completed; if it was not
 * completed, it cancels the query through IDataAccess.CancelQuery. Stop returns whether that
 * cancel happened.
 */
namespace PostgresDriver
{
	using System;
	using System.Threading;

	internal sealed class QueryTimeoutWatcher
	{
		private TimeoutWorker worker;

		internal QueryTimeoutWatcher()
		{
		}

		internal void Start(EvdeFen.Sql.IDataStatement a, EvdeFen.Sql.IDataAccess b)
		{
			worker = new TimeoutWorker(a.GetTimeout(), a, b);
			Thread t = new Thread(new ThreadStart(worker.Run));
			t.Start();
		}

		internal bool Stop()
		{
			bool t = false;
			if (worker != null)
			{
				// True only when the worker already set cancelled, telling the caller the query
				// was cancelled for timeout.
				t = worker.MarkCompleted();
			}
			// sanity and resources clean
			worker = null;

			return t;
		}

		private sealed class TimeoutWorker
		{
			private bool completed;
			private bool cancelled;
			private EvdeFen.Sql.IDataStatement statement;
			private int timeoutSeconds;
			private EvdeFen.Sql.IDataAccess access;

			internal TimeoutWorker(int timeout, EvdeFen.Sql.IDataStatement stmt, EvdeFen.Sql.IDataAccess access)
			{
				timeoutSeconds = timeout;
				this.access = access;
				completed = false;
				cancelled = false;
				statement = stmt;
			}

			public bool MarkCompleted()
			{
				completed = true;
				bool d = cancelled;
				return d;
			}

			public void Run()
			{
				try
				{
					// Sleep() requires milliseconds
					int left = timeoutSeconds * 1000;

					// With a 3 second timeout, left starts at 3000 and the loop sleeps up to 15
					// times; a completion is noticed within 200 ms.
					while (left > 0 && !completed)
					{
						// Sleep can be interrupted by both invoking thread and other user requests
						try
						{
							Thread.Sleep(200);
							left -= 200;
						}
						catch (Exception)
						{
							// the watching thread has been interrupted and should exit
							return;
						}
					}

					// if processed via normal process
					if (!completed)
					{
						// Set before CancelQuery so a Stop arriving during the cancel still
						// reports it.
						cancelled = true;
						access.CancelQuery(statement);
						if (TraceLog.Enabled)
						{
							Console.Out.WriteLine("Timeout expired for query: " + statement.GetQuery().GetQuery().GetStatement());
						}
					}
					else
					{
						if (TraceLog.Enabled)
						{
							Console.Out.WriteLine("Timer cancelled for query: " + statement.GetQuery().GetQuery().GetStatement());
						}
					}
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
