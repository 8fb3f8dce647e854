/*
 * Runs an action on the thread that owns the ISynchronizeInvoke, through synchronous Invoke when
 * marshalling is required and directly otherwise; with NotSynchronized it always runs inline.
 */
using System;
using System.ComponentModel;

namespace Syrilix.Data.Synchronization.UI
{
	public static class SynchronizeInvokeExtender
	{
		public static void ExecuteSynchronized(this ISynchronizeInvoke synchronizeInvoke, Action action) {
			if (synchronizeInvoke.InvokeRequired) {
				synchronizeInvoke.Invoke(action, new object[0]);
			} else {
				action();
			}
		}
	}
}
