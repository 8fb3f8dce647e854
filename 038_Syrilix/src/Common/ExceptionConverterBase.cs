/*
 * Base class for converters of a single exception type T: CanConvert tests the runtime type, and
 * Convert checks for null and for the type before passing the typed exception to the abstract
 * Convert.
 */
using System;

namespace Syrilix.Common
{
	internal abstract class ExceptionConverterBase<T> : IExceptionConverter where T : Exception
	{
		public bool CanConvert(Exception ex)
		{
			return (object)(ex as T) != null;
		}

		public Exception Convert(Exception ex)
		{
			ErrorHandling.CheckForNull("ex", ex);
			T val = ex as T;
			if (val == null)
			{
				string message = $"The exception '{ex.Message}' of type '{ex.GetType()}' could not be converted since it is not a {typeof(T)} as expected!";
				// Calling Convert on an exception that is not a T, without checking CanConvert
				// first, ends here.
				throw new ArgumentOutOfRangeException("ex", message);
			}
			return Convert(val);
		}

		protected abstract Exception Convert(T exception);
	}
}
