using System;

namespace Syrilix.Common
{
    /// <summary>
    /// Guards against re-entering an operation while it runs, e.g. an event handler that triggers
    /// its own event: the nested call does nothing (and returns the default value).
    /// </summary>
    public static class FlowControl
    {
        public static T NoRecursion<T>(ref bool isRunning, Func<T> function)
        {
            if (isRunning)
            {
                return default(T);
            }

            isRunning = true;
            try
            {
                return function();
            }
            finally
            {
                isRunning = false;
            }
        }

        public static void NoRecursion(ref bool isRunning, Action action)
        {
            NoRecursion(ref isRunning, () =>
            {
                action();
                return true;
            });
        }
    }
}
