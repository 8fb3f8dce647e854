/*
 * Small chaining helpers: Then pipes a value into a function or an action, and Log writes one
 * message per item as a sequence is enumerated.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.Common
{
    public static class Fluent
    {
        public static TOut Then<TOut, TIn>(this TIn input, Func<TIn, TOut> processing)
        {
            return processing(input);
        }
        public static void Then<TIn>(this TIn input, Action<TIn> processing)
        {
            processing(input);
        }
        /// <summary>
        /// Nothing is logged until the result is enumerated. Each item is logged just before it is
        /// yielded, so enumerating again logs again.
        /// </summary>
        public static IEnumerable<T> Log<T>(this IEnumerable<T> input, Diagnostics.LoggingLevel loggingLevel, Func<T, string> logMessage)
        {
            foreach (T item in input)
            {
                Diagnostics.Logger.Write(loggingLevel, logMessage(item));
                yield return item;
            }
        }
    }
}
