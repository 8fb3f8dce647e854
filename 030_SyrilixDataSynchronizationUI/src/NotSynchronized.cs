/*
 * An ISynchronizeInvoke that always reports no marshalling is needed, so callers that check
 * InvokeRequired run their work on the current thread; its invoke methods throw
 * NotSupportedException.
 */
using System;
using System.ComponentModel;

namespace Syrilix.Data.Synchronization.UI
{
	internal class NotSynchronized : ISynchronizeInvoke
	{
		//--- Class Methods ---
		public IAsyncResult BeginInvoke(Delegate method, object[] args) {
			throw new NotSupportedException();
		}

		public object EndInvoke(IAsyncResult result) {
			throw new NotSupportedException();
		}

		public object Invoke(Delegate method, object[] args) {
			throw new NotSupportedException();
		}

		public bool InvokeRequired {
			get { return false; }
		}
	}
}
