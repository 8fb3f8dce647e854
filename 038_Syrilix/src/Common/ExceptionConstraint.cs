/*
 * Exception predicate: an exception matches when it is a T and the constraint accepts it, or, when
 * inner exceptions are included, when any exception along its InnerException chain matches.
 */
using System;

namespace Syrilix.Common
{
	internal class ExceptionConstraint<T> : IExceptionConstraint where T : Exception
	{
		private readonly Func<T, bool> _constraint;

		private readonly bool _includeInnerExceptions;

		public ExceptionConstraint(Func<T, bool> constraint, bool includeInnerExceptions)
		{
			_includeInnerExceptions = includeInnerExceptions;
			_constraint = constraint;
		}

		public bool IsMatch(Exception ex)
		{
			if ((object)(ex as T) != null && _constraint(ex as T))
			{
				return true;
			}
			// The recursion stops at the first match or when InnerException is null.
			return _includeInnerExceptions && ex.InnerException != null && IsMatch(ex.InnerException);
		}
	}
}
