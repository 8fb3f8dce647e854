/*
 * Loads records of one entity over one connection on a background thread. Results are published
 * through Table, Error and ExecutionCompleted, and LoadCompleted is raised on the thread owning
 * the given ISynchronizeInvoke. BeginLoadRecords replaces the current thread under a lock on this
 * instance. AbortLoader and Dispose abort whichever thread is current.
 */
using Syrilix.Data.Synchronization.Common;
using Syrilix.Data.Synchronization.UI;
using System;
using System.ComponentModel;
using System.Data;
using System.Threading;

namespace Syrilix.Data.Synchronization.UI
{
	public class EntityDataLoader : IEntityDataLoader, IDisposable
	{
		private readonly ISynchronizeInvoke _synchronizeInvoke;
		private readonly bool _includeDynamicColumns;
		private readonly IConnectionDefinition _connection;
		private readonly IDataEntityDefinition _entity;

		//--- Fields ---
		private Thread _currentRecordLoadingThread;

		//--- Constructors ---
		public EntityDataLoader(ISynchronizeInvoke synchronizeInvoke, IConnectionDefinition connection, IDataEntityDefinition entity, bool includeDynamicColumns) {
			_synchronizeInvoke = synchronizeInvoke;
			_includeDynamicColumns = includeDynamicColumns;
			_connection = connection;
			_entity = entity;
			// An unstarted placeholder thread means IsActive and AbortLoader never meet a null
			// thread; IsAlive on it is false.
			_currentRecordLoadingThread = new Thread(() => { });
			// The empty handler lets LoadCompleted be raised without a null check.
			LoadCompleted += (sender, args) => { };
		}

		//--- Properties ---
		public bool ExecutionCompleted { get; private set; }

		public ErrorInfo Error { get; private set; }

		public DataTable Table { get; private set; }

		public void Dispose() {
			AbortLoader();
		}

		/// <summary>
		/// True if the loading thread is still working
		/// </summary>
		public bool IsActive {
			get { lock(this) { return _currentRecordLoadingThread.IsAlive; } }
		}

		//--- Events --
		public event EventHandler LoadCompleted;

		//--- Public, thread safe methods ---
		public void BeginLoadRecords(int recordCount, bool forceCurrentThreadAbort) {
			// Without forcing, an earlier thread keeps running, and both threads write the same
			// Table, Error and ExecutionCompleted.
			if(forceCurrentThreadAbort) {
				AbortLoader();
			}
			lock(this) {
				_currentRecordLoadingThread = new Thread(() => LoadRecords(recordCount));
				_currentRecordLoadingThread.Start();
			}
		}

		public void AbortLoader() {
			_currentRecordLoadingThread.Abort();
		}

		//--- Private worker methods ---
		private void LoadRecords(int recordCount) {
			ExecutionCompleted = false;
			Error = new ErrorInfo();
			try {
				Table = Model.Current.LoadData(_connection, _entity, recordCount, _includeDynamicColumns);
			} catch(Exception exception) {
				// Unwraps nested ApiCallException wrappers down to the first inner exception that
				// is not one, or to the last one that has no inner exception.
				for(; (exception is Api.Client.ApiCallException) && (exception.InnerException != null); exception = exception.InnerException) {
				}
				Error = new ErrorInfo(exception);
			}
			// Set before the event so handlers already see the load as finished.
			ExecutionCompleted = true;
			OnLoadCompleted();
		}

		private void OnLoadCompleted() {
			if(_synchronizeInvoke.InvokeRequired) {
				// Invoke is synchronous, so the worker thread waits until the handlers have run on
				// the owning thread.
				_synchronizeInvoke.Invoke(new Action(OnLoadCompleted), null);
			} else {
				try {
					LoadCompleted(this, new EventArgs());
				} catch (Exception exception) {
					// An exception from a handler replaces Error instead of escaping onto the
					// owning thread.
					Error = new ErrorInfo(exception);
				}
			}
		}
	}
}
