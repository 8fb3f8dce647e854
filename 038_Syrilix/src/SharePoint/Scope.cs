/*
 * Exposes the outcome of a CSOM exception-handling scope. Once the request has run, Error gives a
 * SharePointException when the server recorded an error and null when it did not.
 */
using Microsoft.SharePoint.Client;
using System;

namespace Syrilix.SharePoint
{
    internal class Scope
    {
        private readonly ExceptionHandlingScope _internalScope;

        public Scope(ExceptionHandlingScope internalScope)
        {
            _internalScope = internalScope;
        }

        public Exception Error
        {
            get
            {
                if (!_internalScope.HasException)
                    return null;
                // A new exception object is created on every read. It reads its fields from the
                // scope lazily.
                return new SharePointException(_internalScope);
            }
        }
    }
}
