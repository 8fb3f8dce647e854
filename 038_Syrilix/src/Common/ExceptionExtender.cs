using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Syrilix.Common
{
    /// <summary>
    /// Provides extensions for the <see cref="Exception" /> class that are related to the framework itself.
    /// </summary>
    internal static class ExceptionExtender
    {
        private const string ESCALATION_MARK = "Escalate";
        /// <summary>
        /// The value is shown as unsigned, so it is compared below through an unchecked cast to
        /// int, which is the type HRESULTs have in the framework.
        /// </summary>
        private const uint ERROR_SHARING_VIOLATION = 0x80070020;

        /// <summary>
        /// Determines whether an <see cref="Exception"/> is a sharing violation.
        /// </summary>
        /// <param name="ex">The exception.</param>
        /// <returns></returns>
        public static bool IsSharingViolation(this Exception ex)
        {
            // The comparison uses the HRESULT mapped from the exception, not its type, so any
            // exception carrying this code counts.
            int value = Marshal.GetHRForException(ex);

            return value == unchecked((int) ERROR_SHARING_VIOLATION);
        }

        /// <summary>
        /// Marks the exception as an exception that shall unconditionally be escalated by the environment.
        /// </summary>
        /// <param name="ex">The exception.</param>
        public static void SetEscalationMark(this Exception ex)
        {
            // The mark lives in the Data dictionary, so it travels with the exception instance and
            // is found through wrapping by IsMarkedToEscalate.
            ex.Data[ESCALATION_MARK] = true;
        }

        /// <summary>
        /// Determines whether the exception is based directly on an exception in the namespace System.
        /// </summary>
        /// <param name="ex">The exception.</param>
        /// <returns></returns>
        public static bool IsSystemException(this Exception ex)
        {
            string fullName = ex.GetType().FullName;
            // The prefix check is plain and culture-sensitive without word boundaries, so a
            // namespace such as "Systems" also matches.
            return fullName != null && fullName.StartsWith("System");
        }

        /// <summary>
        /// Determines whether the exception has been marked to escalate.
        /// </summary>
        /// <param name="ex">The exception.</param>
        public static bool IsMarkedToEscalate(this Exception ex)
        {
            // The cast fails if another value of non-bool type was stored under the same key.
            if (ex.Data.Contains(ESCALATION_MARK) && (bool)ex.Data[ESCALATION_MARK])
            {
                return true;
            }

            // Walks the inner exception chain recursively; AggregateException inner lists other
            // than InnerException are not searched.
            return ex.InnerException != null && IsMarkedToEscalate(ex.InnerException);
        }

        /// <summary>
        /// Rethrows the given exception while keeping its original stack trace. Meant to be used, when wrapping exceptions is not desired.
        /// </summary>
        /// <param name="ex">The exception.</param>
        public static void Rethrow(this Exception ex)
        {
            // Throw never returns, but the compiler does not know that, so code after a call to
            // Rethrow is still reachable.
            ExceptionDispatchInfo.Capture(ex).Throw();
        }

        /// <summary>
        /// Returns <c>true</c> if the exception (or any of its inner exceptions) represent a specific type of exception.
        /// </summary>
        /// <typeparam name="T">The type to check for.</typeparam>
        /// <param name="ex">The exception to examine.</param>
        /// <returns></returns>
        public static bool IsCausedBy<T>(this Exception ex) where T: Exception
        {
            if (ex is T)
            {
                return true;
            }

            // Only the single InnerException chain is followed, so the same limit to
            // AggregateException applies as for escalation.
            return ex.InnerException != null && ex.InnerException.IsCausedBy<T>();
        }

        /// <summary>
        /// Returns the first exception of the specified type <typeparamref name="T"/> found in the exception itself or its inner exception chain.
        /// </summary>
        /// <typeparam name="T">The type to return.</typeparam>
        /// <param name="ex">The exception.</param>
        /// <returns>The corresponding instance of type <typeparamref name="T"/>, or <c>null</c> if none was found.</returns>
        public static T GetInnerOfType<T>(this Exception ex) where T: Exception
        {
            if (ex is T exceptionOfInterest)
            {
                return exceptionOfInterest;
            }

            var innerException = ex.InnerException;

            if (innerException == null)
            {
                return null;
            }

            return innerException.GetInnerOfType<T>();
        }
    }
}
