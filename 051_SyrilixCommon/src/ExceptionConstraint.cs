using System;

namespace Syrilix.Common
{
    /// <summary>
    /// Checks for exceptions of the defined type (or inner exception of this type) and if there is a match, the constraint is evaluated
    /// and if this evaluates to <c>true</c>, the exception is considered a match.
    /// </summary>
    internal class ExceptionConstraint<T> : IExceptionConstraint where T : Exception
    {
        #region Fields

        private readonly Func<T, bool> _constraint;
        private readonly bool _includeInnerExceptions;

        #endregion

        /// <summary>
        /// Creates an instance.
        /// </summary>
        /// <param name="constraint">Constraint to check.</param>
        /// <param name="includeInnerExceptions"><c>true</c> if inner exceptions should be checked, <c>false</c> otherwise.</param>
        public ExceptionConstraint(Func<T, bool> constraint, bool includeInnerExceptions)
        {
            _includeInnerExceptions = includeInnerExceptions;
            _constraint = constraint;
        }

        #region IExceptionConstraint Members

        /// <summary>
        /// <see cref="IExceptionConstraint.IsMatch" />
        /// </summary>
        public bool IsMatch(Exception ex)
        {
            // A type match alone is not enough; the constraint must also return true.
            if (ex is T exception && _constraint(exception))
            {
                return true;
            }

            // Check inner exceptions
            return _includeInnerExceptions && ex.InnerException != null && IsMatch(ex.InnerException);
        }

        #endregion
    }
}
