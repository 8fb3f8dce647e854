using System;
using System.Collections.Generic;
using System.Threading;

namespace rlo220g {
	/// <summary>The worker a task runs on, handed to the task and to the listener's calls.</summary>
	internal interface IWorker {
	}

	/// <summary>A task of a worker (InsertBatchTask): he runs it, hJ names it.</summary>
	internal interface IWorkerTask {
		string hJ();

		void he(IWorker worker);
	}

	/// <summary>What a worker's listener (InsertOperation) is told: ha it starts, hD it stops, pa a task starts, pi it is done, wq it failed.</summary>
	internal interface IWorkerListener {
		void ha(IWorker worker);

		void hD(IWorker worker);

		void pa(IWorker worker, IWorkerTask task);

		void pi(IWorker worker, IWorkerTask task);

		void wq(IWorker worker, IWorkerTask task, Exception error);
	}

	/// <summary>Runs tasks (C) on threads, at most a number at a time (the listener is told one thing at a time); j waits for them and stops.</summary>
	internal sealed class WorkerPool : IWorker {
		private readonly IWorkerListener listener;
		private readonly Semaphore slots;
		private readonly List<Thread> threads = new List<Thread>();
		private readonly object calls = new object();

		public WorkerPool(IWorkerListener listener, int maxThreads) {
			this.listener = listener;
			slots = new Semaphore(Math.Max(maxThreads, 1), Math.Max(maxThreads, 1));
			listener.ha(this);
		}

		public void C(IWorkerTask task) {
			Thread thread = new Thread(() => {
				slots.WaitOne();
				try {
					lock(calls) {
						listener.pa(this, task);
					}
					task.he(this);
					lock(calls) {
						listener.pi(this, task);
					}
				} catch(Exception error) {
					lock(calls) {
						listener.wq(this, task, error);
					}
				} finally {
					slots.Release();
				}
			});
			thread.IsBackground = true;
			lock(threads) {
				threads.Add(thread);
			}
			thread.Start();
		}

		public void j() {
			lock(threads) {
				foreach(Thread thread in threads) {
					thread.Join();
				}
			}
			listener.hD(this);
		}
	}
}
