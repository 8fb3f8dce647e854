/*
 * Thin static wrappers over Monitor calls and the non-generic IDictionary and ICollection members.
 */
using System;
using System.Collections;
using System.Threading;
namespace App.BingAdo {
  sealed class CollectionUtil {

    public static void PulseWaiters(Object lock_a) {
      Monitor.PulseAll(lock_a);
    }

    public static void WaitOnMonitor(Object monitor, int timeout) {
      // The timeout is in milliseconds and the caller must hold the monitor; the bool from
      // Monitor.Wait is not returned, so a timeout and a pulse look the same to the caller.
      Monitor.Wait(monitor, timeout);
    }

    public static Object GetDictionaryValue(IDictionary hash, Object key) {
      return hash[key];
    }

    public static void SetDictionaryValue(IDictionary dict, Object key, Object obj) {
      dict[key] = obj;
    }

    public static IEnumerator GetKeyEnumerator(IDictionary dict) {
      // A SharedKeyValueMap is enumerated through the object its Clone returns, not through the
      // map itself.
      if (dict is SharedKeyValueMap) {
        dict = (IDictionary) ((SharedKeyValueMap) dict).Clone();
      }
      return GetCollectionEnumerator(dict.Keys);
    }

    public static IEnumerator GetCollectionEnumerator(ICollection objects) {
      return objects.GetEnumerator();
    }

    public static int GetDictionaryCount(IDictionary hash) {
      return hash.Count;
    }
  }
}
