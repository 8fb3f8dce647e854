using System;
using System.Collections.Concurrent;
using System.Threading;

namespace App.ProviderMetadata
{
	/// <summary>A scan or query job that a work queue runs.</summary>
	internal interface IQueryJob { }

	internal static class QueryJobCalls
	{
		/// <summary>Runs the job on the request's connection.</summary>
		public static void Run(this IQueryJob job, IJobRequest request) {
			if (job is KeyScanItem) ((KeyScanItem)job).Execute(request);
			else if (job is TypeScanItem) ((TypeScanItem)job).Execute(request);
			else ((QueryJob)job).Run(request);
		}
	}

	/// <summary>The request a work queue's thread carries: the connection its jobs use.</summary>
	internal interface IJobRequest
	{
		object jT();
		void Np(object connection);
		object GetConnection();
	}

	/// <summary>A work queue's handler: told when a request opens and closes and when each job starts, ends or fails.</summary>
	internal interface IRequestHandler
	{
		void OnOpening(IJobRequest request);
		void OnClosing(IJobRequest request);
		void OnStart(IJobRequest request, IQueryJob job);
		void OnComplete(IJobRequest request, IQueryJob job);
		void OnError(IJobRequest request, IQueryJob job, Exception error);
	}

	/// <summary>Told when a read buffer's reply is complete.</summary>
	internal interface IQueryExecutor { }

	internal static class QueryExecutorCalls
	{
		public static void Xh(this IQueryExecutor executor) { }
	}

	/// <summary>Runs queued jobs on its worker threads, each thread with one request (and so one connection).</summary>
	internal sealed class WorkQueue
	{
		private sealed class Request : IJobRequest
		{
			private object connection;
			public object jT() { return connection; }
			public void Np(object connection) { this.connection = connection; }
			public object GetConnection() { return connection; }
		}

		private readonly IRequestHandler handler;
		private readonly BlockingCollection<IQueryJob> jobs = new BlockingCollection<IQueryJob>();
		private readonly Thread[] workers;

		public WorkQueue(IRequestHandler handler, int threads) {
			this.handler = handler;
			workers = new Thread[threads];
			for (int i = 0; i < threads; i++) {
				workers[i] = new Thread(Work);
				workers[i].IsBackground = true;
				workers[i].Start();
			}
		}

		public void u(IQueryJob job) { jobs.Add(job); }

		/// <summary>Takes no more jobs; the ones queued still run.</summary>
		public void o() { jobs.CompleteAdding(); }

		private void Work() {
			Request request = new Request();
			handler.OnOpening(request);
			foreach (IQueryJob job in jobs.GetConsumingEnumerable()) {
				try {
					handler.OnStart(request, job);
					job.Run(request);
					handler.OnComplete(request, job);
				} catch (Exception error) {
					handler.OnError(request, job, error);
				}
			}
			handler.OnClosing(request);
		}
	}
}
