/*
 * Builds exceptions of a requested type through reflection, passing a formatted message and
 * optionally an inner exception to the type's constructor; it also offers guards for null
 * arguments and for failing conditions.
 */
using System;

namespace Syrilix.Common
{
	internal static class ErrorHandling
	{
		/// <summary>
		/// Throws only when the condition is true. T must have a constructor taking one string;
		/// unlike CreateException, this method formats with string.Format rather than SafeFormat.
		/// </summary>
		public static void FailOnCondition<T>(bool condition, string message, params object[] arguments) where T : Exception
		{
			if (!condition)
			{
				return;
			}
			string message2 = string.Format(message, arguments);
			throw (Exception)Activator.CreateInstance(typeof(T), new object[] { message2 });
		}

		public static void CheckForNull<T>(string parameterName, T value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(parameterName);
			}
		}

		public static T CreateException<T>(string message, params object[] args) where T : Exception
		{
			string message2 = message.SafeFormat(args);
			// T needs a constructor taking (string); the inner-exception overload below needs one
			// taking (string, Exception).
			return (T)Activator.CreateInstance(typeof(T), new object[] { message2 });
		}

		public static T CreateException<T>(Exception innerException, string message, params object[] args) where T : Exception
		{
			string message2 = message.SafeFormat(args);
			return (T)Activator.CreateInstance(typeof(T), new object[2] { message2, innerException });
		}

		/// <summary>
		/// Wraps the exception in a new T that reuses its message, which goes through SafeFormat
		/// with no arguments.
		/// </summary>
		public static T CreateException<T>(this Exception innerException) where T : Exception
		{
			return CreateException<T>(innerException, innerException.Message);
		}

		public static InvalidOperationException CreateException(string message, params object[] args)
		{
			return CreateException<InvalidOperationException>(message, args);
		}

		public static InvalidOperationException CreateException(Exception innerException, string message, params object[] args)
		{
			return CreateException<InvalidOperationException>(innerException, message, args);
		}
	}
}
