/*
 * Gathers thin static wrappers over Array.Copy, the current thread, Monitor signalling, and
 * IDictionary reads, writes and counts in one class.
 */
using System;

using System.Collections;

using System.Threading;


namespace App.BingAdo {
    internal  sealed class RuntimeUtil {
        public static void CopyBytes(byte[] source, int sourceIndex, byte[] target, int targetIndex, int length) {
                System.Array.Copy(source, sourceIndex, target, targetIndex, length);
        }
        public static Thread CurrentThread() {
            return Thread.CurrentThread;
        }
        /// <summary>
        /// Monitor.PulseAll and Monitor.Wait throw SynchronizationLockException unless the caller
        /// holds the lock on target. WaitOn gives up after timeout milliseconds.
        /// </summary>
        public static void PulseAll(object target) {
            Monitor.PulseAll(target);
        }
        public static void WaitOn(Object target, int timeout) {
            Monitor.Wait(target, timeout);
        }
        public static object GetEntry(IDictionary table, object key) {
            object v = table[key];
            return v;
        }
        public static void SetEntry(IDictionary table, Object key, object value) {
            table[key] = value;
        }
        public static int CountEntries(System.Collections.IDictionary table) {
            int count = table.Count;
            return count;
        }
    }
}
