// Stand-in for the client runtime of Microsoft.SharePoint.Client: contexts, client objects, the request queue and server errors.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;

namespace Microsoft.SharePoint.Client
{
    /// <summary>
    /// Queues the operations of one request; ExecuteQuery runs them in order against the site's store and stops
    /// at the first server error, which it throws as ServerException.
    /// </summary>
    public class ClientRuntimeContext : IDisposable
    {
        private readonly List<Action> _pending = new List<Action>();
        internal ExceptionHandlingScope ActiveScope;

        public ClientRuntimeContext(string webFullUrl)
        {
            Url = webFullUrl.TrimEnd('/');
            Store = LocalSite.For(Url);
        }

        public LocalSite Store { get; }
        public string Url { get; }
        public int RequestTimeout { get; set; } = 180000;
        public Version ServerLibraryVersion => Store.ServerLibraryVersion;
        /// <summary>
        /// ServerVersion is the same stored library version here; SharePoint reports the server's
        /// own version.
        /// </summary>
        public Version ServerVersion => Store.ServerLibraryVersion;
        public bool HasPendingRequest => _pending.Count > 0;
        public WebRequestExecutorFactory WebRequestExecutorFactory { get; set; }
        public Site Site => new Site(this);

        internal void AddQuery(Action operation)
        {
            if (ActiveScope != null) ActiveScope.Add(operation);
            else _pending.Add(operation);
        }

        public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
        {
            // The retrieval expressions are ignored and the whole object is read; SharePoint loads
            // only the named properties when any are given.
            AddQuery(clientObject.Refresh);
        }

        public IEnumerable<T> LoadQuery<T>(IQueryable<T> clientObjects) where T : ClientObject
        {
            var result = new List<T>();
            AddQuery(() => result.AddRange(clientObjects.ToList()));
            return result;
        }

        public virtual void ExecuteQuery()
        {
            var operations = _pending.ToArray();
            _pending.Clear();
            // Nothing is sent over the network: WebRequestExecutorFactory and RequestTimeout are
            // not used, and the queued operations run directly against the store while it is
            // locked.
            lock (Store)
            {
                foreach (var operation in operations)
                    operation();
            }
        }

        public void Dispose()
        {
            _pending.Clear();
        }
    }

    public class ClientContext : ClientRuntimeContext
    {
        private Web _web;

        public ClientContext(string webFullUrl) : base(webFullUrl) { }
        public ClientContext(Uri webFullUrl) : base(webFullUrl.AbsoluteUri) { }

        public Web Web => _web ?? (_web = new Web(this));
    }

    /// <summary>Base of the objects that stand for something on the site; Refresh reads it from the store.</summary>
    public abstract class ClientObject
    {
        protected ClientObject(ClientRuntimeContext context)
        {
            Context = context;
        }

        public ClientRuntimeContext Context { get; }
        internal LocalSite Store => Context.Store;

        /// <summary>Reads the object's state; throws ServerException when it is not on the site.</summary>
        internal virtual void Refresh() { }

        public void Retrieve(params string[] propertyNames)
        {
            Context.AddQuery(Refresh);
        }

        /// <summary>
        /// Always true here; in SharePoint it is false for a property that was not loaded, and
        /// reading such a property throws PropertyOrFieldNotInitializedException.
        /// </summary>
        public bool IsPropertyAvailable(string propertyName) => true;
    }

    /// <summary>A collection that is read from the store when loaded (or when first enumerated).</summary>
    public abstract class ClientObjectCollection<T> : ClientObject, IQueryable<T>
    {
        private List<T> _items;

        protected ClientObjectCollection(ClientRuntimeContext context) : base(context) { }

        protected abstract IEnumerable<T> Resolve();

        internal override void Refresh()
        {
            _items = Resolve().ToList();
        }

        private List<T> Items
        {
            get
            {
                // A collection that was never loaded is read from the store on first use here;
                // SharePoint throws CollectionNotInitializedException instead.
                if (_items == null) Refresh();
                return _items;
            }
        }

        public int Count => Items.Count;
        public T this[int index] => Items[index];
        public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        // LINQ over a collection runs on its items as they are when the query is read.
        private IQueryable<T> Query => new EnumerableQuery<T>(new Lazy(this));
        public Type ElementType => typeof(T);
        public Expression Expression => Query.Expression;
        public IQueryProvider Provider => Query.Provider;

        private class Lazy : IEnumerable<T>
        {
            private readonly ClientObjectCollection<T> _owner;
            public Lazy(ClientObjectCollection<T> owner) { _owner = owner; }
            public IEnumerator<T> GetEnumerator() => _owner.GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }

    public class ClientResult<T>
    {
        public T Value { get; internal set; }
    }

    public class ServerException : Exception
    {
        public ServerException(string message, int serverErrorCode, string serverErrorTypeName) : base(message)
        {
            ServerErrorCode = serverErrorCode;
            ServerErrorTypeName = serverErrorTypeName;
        }

        public int ServerErrorCode { get; }
        public string ServerErrorTypeName { get; }
        public string ServerErrorValue { get; set; }
        public string ServerStackTrace { get; set; }
    }

    public class PropertyOrFieldNotInitializedException : InvalidOperationException
    {
        public PropertyOrFieldNotInitializedException() : base("The property or field has not been initialized.") { }
    }

    /// <summary>
    /// Server-side try/catch/finally: operations queued while a block is open run in that block when the request
    /// executes; an error in the try block is recorded instead of failing the request.
    /// </summary>
    public class ExceptionHandlingScope
    {
        private readonly ClientRuntimeContext _context;
        private readonly List<Action> _try = new List<Action>();
        private readonly List<Action> _catch = new List<Action>();
        private readonly List<Action> _finally = new List<Action>();
        private List<Action> _current;

        public ExceptionHandlingScope(ClientRuntimeContext context)
        {
            _context = context;
        }

        public bool HasException { get; private set; }
        public string ErrorMessage { get; private set; }
        public int ServerErrorCode { get; private set; }
        public string ServerErrorTypeName { get; private set; }
        public string ServerErrorValue { get; private set; }
        public string ServerStackTrace { get; private set; }
        public object ServerErrorDetails { get; private set; }
        public bool Processed { get; private set; }

        internal void Add(Action operation) => (_current ?? _try).Add(operation);

        public IDisposable StartScope()
        {
            _context.ActiveScope = this;
            return new Block(() =>
            {
                _context.ActiveScope = null;
                _context.AddQuery(Run);
            });
        }

        public IDisposable StartTry() => Open(_try);
        public IDisposable StartCatch() => Open(_catch);
        public IDisposable StartFinally() => Open(_finally);

        private IDisposable Open(List<Action> block)
        {
            _current = block;
            return new Block(() => _current = null);
        }

        private void Run()
        {
            try
            {
                foreach (var operation in _try) operation();
            }
            catch (ServerException ex)
            {
                HasException = true;
                ErrorMessage = ex.Message;
                ServerErrorCode = ex.ServerErrorCode;
                ServerErrorTypeName = ex.ServerErrorTypeName;
                ServerErrorValue = ex.ServerErrorValue;
                ServerStackTrace = ex.StackTrace;
                ServerErrorDetails = ex.ServerErrorValue;
                foreach (var operation in _catch) operation();
            }
            finally
            {
                foreach (var operation in _finally) operation();
                Processed = true;
            }
        }

        private class Block : IDisposable
        {
            private Action _onDispose;
            public Block(Action onDispose) { _onDispose = onDispose; }
            public void Dispose()
            {
                _onDispose?.Invoke();
                _onDispose = null;
            }
        }
    }

    /// <summary>Sends one request of the client runtime; the project supplies its own, authenticated one.</summary>
    public abstract class WebRequestExecutor : IDisposable
    {
        public abstract string RequestContentType { get; set; }
        public abstract WebHeaderCollection RequestHeaders { get; }
        public abstract string RequestMethod { get; set; }
        public abstract bool RequestKeepAlive { get; set; }
        public abstract HttpStatusCode StatusCode { get; }
        public abstract string ResponseContentType { get; }
        public abstract WebHeaderCollection ResponseHeaders { get; }
        public abstract Stream GetRequestStream();
        public abstract void Execute();
        public abstract Stream GetResponseStream();
        public abstract void Dispose();
    }

    public abstract class WebRequestExecutorFactory
    {
        public abstract WebRequestExecutor CreateWebRequestExecutor(ClientRuntimeContext context, string requestUrl);
    }
}
