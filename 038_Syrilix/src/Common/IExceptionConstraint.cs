using System;

namespace Syrilix.Common
{
    /// <summary>
    /// Specifies that some object need to check whether it matches a given constraint
    /// based on the given exception.
    /// </summary>
    internal interface IExceptionConstraint
    {
        /// <summary>
        /// Determines whether this instance is match the specified constraint.
        /// </summary>
        /// <param name="ex">The exception object.</param>
        /// <returns>
        /// <c>true</c> if this instance is match the specified constraint; otherwise, <c>false</c>.
        /// </returns>
        bool IsMatch(Exception ex);
    }
}
