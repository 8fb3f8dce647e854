using System;

namespace Syrilix.Common
{
    /// <summary>
    /// Defines methods that return a converted exception based on another exception.
    /// </summary>
    public interface IExceptionConverter
    {
        /// <summary>
        /// Determines whether this instance can convert the specified exception.
        /// </summary>
        /// <param name="ex">The exception to check.</param>
        /// <returns>
        ///   <c>true</c> if this instance can convert the specified exception; otherwise, <c>false</c>.
        /// </returns>
        bool CanConvert(Exception ex);

        /// <summary>
        /// Converts the specified exception.
        /// </summary>
        /// <param name="ex">The exception to convert.</param>
        /// <returns>
        /// The exception created from the specified exception.
        /// </returns>
        Exception Convert(Exception ex);
    }
}
