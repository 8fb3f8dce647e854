/*
 * Chains exception converters in the order they were added and lets the first one whose CanConvert
 * accepts an exception turn it into another exception. If that converter throws, a warning with
 * its message is logged and the original exception is returned. If no converter accepts it, the
 * original also comes back unchanged.
 */
using System;
using System.Collections.Generic;

using Syrilix.Diagnostics;

namespace Syrilix.Common
{
    /// <summary>
    /// Contains and uses multiple converters.
    /// </summary>
    public class ExceptionConverters : IExceptionConverter
    {
        private readonly IList<IExceptionConverter> _converters = new List<IExceptionConverter>();

        /// <summary>
        /// <see cref="IExceptionConverter.CanConvert"/>
        /// </summary>
        public bool CanConvert(Exception ex)
        {
            // Accepts any exception, since Convert falls back to returning its input.
            return true;
        }

        /// <summary>
        /// <see cref="IExceptionConverter.Convert"/>
        /// </summary>
        public Exception Convert(Exception ex)
        {
            foreach (var exceptionConverter in _converters)
            {
                if (!exceptionConverter.CanConvert(ex))
                {
                    continue;
                }

                try
                {
                    return exceptionConverter.Convert(ex);
                }
                catch (Exception exception)
                {
                    Logger.Write(LoggingLevel.Warn, "Exception could not be converted: {0}", exception.Message);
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
