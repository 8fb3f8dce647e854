/*
 * Test assertions on exceptions: the untyped ExpectException delegates to the generic overload
 * with Exception, and AssertErrorMessage requires each given element to pass
 * ContainsCaseInsensitive against the message.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Syrilix.Common;
using System;

namespace Syrilix.UnitTests.Common
{
    public static partial class ExceptionHelper
    {
        public static void ExpectException(Action execution, params string[] expectedMessageElements)
        {
            ExpectException<Exception>(execution, expectedMessageElements);
        }

        public static void AssertErrorMessage(string message, params string[] expectedMessageElements)
        {
            foreach (string expectedMessageElement in expectedMessageElements)
            {
                // With no elements given, the loop runs zero times and the check passes.
                Assert.IsTrue(message.ContainsCaseInsensitive(expectedMessageElement), "The error-message '{0}' does not contain the expected message-element '{1}'!", message, expectedMessageElement);
            }
        }
    }
}
