/*
 * Composite converter that tries its registered converters in the order they were added; the first
 * one whose CanConvert accepts the exception produces the result.
 */
using System;
using System.Collections.Generic;
using Syrilix.Diagnostics;

namespace Syrilix.Common
{
	internal class ExceptionConverters : IExceptionConverter
	{
		private readonly IList<IExceptionConverter> _converters = new List<IExceptionConverter>();

		public bool CanConvert(Exception ex)
		{
			// Returns true in every case because an exception that no converter handles is
			// returned unchanged.
			return true;
		}

		public Exception Convert(Exception ex)
		{
			foreach (IExceptionConverter converter in _converters)
			{
				if (!converter.CanConvert(ex))
				{
					continue;
				}
				try
				{
					return converter.Convert(ex);
				}
				catch (Exception ex2)
				{
					// If the chosen converter throws, the failure is logged and the original
					// exception is returned; later converters are not tried.
					Logger.Write(LoggingLevel.Critical, "Exception could not be converted: {0}", new object[1] { ex2.Message });
					return ex;
				}
			}
			return ex;
		}

		public void AddConverter(IExceptionConverter converter)
		{
			_converters.Add(converter);
		}
	}
}
