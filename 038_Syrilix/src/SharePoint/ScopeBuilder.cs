/*
 * Builds a server-side try/catch/finally scope on a ClientContext. Fluent setters store the
 * actions, and Create replays each action inside the matching scope block, so the CSOM operations
 * they queue run on the server under that scope. Each setter replaces any earlier action, and
 * unset blocks stay empty.
 */
using Microsoft.SharePoint.Client;
using System;

namespace Syrilix.SharePoint
{
    internal class ScopeBuilder
    {
        private readonly ClientContext _context;
        private Action _try = () => { };
        private Action _catch = () => { };
        private Action _finally = () => { };

        public ScopeBuilder(ClientContext context)
        {
            _context = context;
        }

        public ScopeBuilder Try(Action action)
        {
            _try = action;
            return this;
        }

        public ScopeBuilder Catch(Action action)
        {
            _catch = action;
            return this;
        }

        public ScopeBuilder Finally(Action action)
        {
            _finally = action;
            return this;
        }

        public Scope Create()
        {
            var internalScope = new ExceptionHandlingScope(_context);

            var scope = internalScope.StartScope(); //HAS to be the first CSOM operation for scoping to work

            // Each block is disposed before the next starts, which closes it. The order try,
            // catch, finally must stay, or the server-side structure is malformed.
            var tryBlock = internalScope.StartTry();
            _try();
            tryBlock.Dispose();

            var catchBlock = internalScope.StartCatch();
            _catch();
            catchBlock.Dispose();

            var finallyBlock = internalScope.StartFinally();
            _finally();
            finallyBlock.Dispose();

            scope.Dispose();

            // The returned Scope can only report an error after the context has executed the
            // queued request.
            return new Scope(internalScope);
        }
    }
}
