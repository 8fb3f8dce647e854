using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;

namespace Syrilix.UnitTests.Common
{
    public static partial class ExceptionHelper
    {
        /// <summary>
        /// Runs the execution and expects it to throw a T (or a type derived from it) whose message
        /// contains every element; fails when nothing is thrown.
        /// </summary>
        public static T ExpectException<T>(Action execution, params string[] expectedMessageElements) where T : Exception
        {
            try
            {
                execution();
            }
            catch (T exception)
            {
                AssertErrorMessage(exception.Message, expectedMessageElements);
                return exception;
            }
            throw new AssertFailedException(string.Format("Expected exception of type '{0}' was not thrown.", typeof(T).FullName));
        }
    }
}
