/*
 * Keeps the thread context identifier in the logical call context, so the value flows with the
 * execution context to code it starts rather than staying on one thread. The string is stored
 * inside a MarshalByRefObject wrapper; if reading it fails because the app domain behind the
 * wrapper was unloaded, the slot is freed and an empty string returned, as it is when nothing was
 * set.
 */
using System;
using System.Runtime.Remoting.Messaging;

namespace Syrilix.Diagnostics
{
    internal static class ThreadContextStorage
    {
        private const string THREAD_CONTEXT_IDENTIFIER_NAME = "ThreadContextIdentifier";

        public static string Get()
        {
            var wrapper = CallContext.LogicalGetData(THREAD_CONTEXT_IDENTIFIER_NAME) as Wrapper;
            if (wrapper == null)
                return string.Empty;
            try
            {
                return wrapper.Value;
            }
            catch (AppDomainUnloadedException)
            {
                CallContext.FreeNamedDataSlot(THREAD_CONTEXT_IDENTIFIER_NAME);
            }
            return string.Empty;
        }

        public static void Set(string value)
        {
            CallContext.LogicalSetData(THREAD_CONTEXT_IDENTIFIER_NAME, new Wrapper(value));
        }

        internal sealed class Wrapper : MarshalByRefObject
        {
            public Wrapper(string value)
            {
                Value = value;
            }

            public string Value { get; }
        }
    }
}
