/*
 * Starts a query and gathers its result rows through one of three strategies that share the base
 * fields: each takes a runner, context, query and optional parameters, xP starts the work, and xl
 * then returns the rows. The eager variant registers a collector on the context before running the
 * operation and returns what that collector holds, while the lazy variant opens a row iterator and
 * drains it. The paged variant also limits concurrency: before starting, it takes a permit from a
 * semaphore kept per user connection and query key, plus a numbered slot from a per-connection
 * PageHolder. It passes that slot number to the operation as the iterator@key parameter and gives
 * both back once its rows are drained. Static helpers mark, free or reset those slots and drop
 * semaphores, and the file also holds an exception base, its channel-loss subclass and a
 * rank-based string comparer.
 */
using System;
using System.Threading;
using EvdeFen.Sql;

namespace bj220w
{
    /// <summary>
    /// Base class for initiating paged result set iterators.
    /// </summary>
    internal abstract class PagedIteratorStrategy : ZX
    {
        /// <summary>
        /// Starts the query; in every subclass here, xl reads the iterator or collector that this
        /// call sets, so it must run first.
        /// </summary>
        public abstract void xP();

        /// <summary>
        /// Returns the rows produced after xP; the subclasses shown return an empty list rather
        /// than null when nothing ran.
        /// </summary>
        public abstract VBA<ValueRow> xl();

        /// <summary>
        /// Connection taken from the runner in the constructor; the paged subclass reads its
        /// properties to build its semaphore and slot keys.
        /// </summary>
        protected internal DataConnectionBase S;

        protected internal OperationRunner F;

        protected internal OperationContext R;

        /// <summary>
        /// A query, query builder or table name.
        /// </summary>
        protected internal Object bkj;

        /// <summary>
        /// Optional parameters for the request.
        /// </summary>
        protected internal NameValueMap r;

        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        protected internal PagedIteratorStrategy(OperationRunner source, OperationContext context, Object query, NameValueMap parameters)
        {
            this.R = context;
            this.bkj = query;
            this.r = parameters;
            this.F = source;
            // S comes from F.y(), so F has to be assigned on the line before; with the order
            // swapped this would call y() on null.
            this.S = this.F.y();
        }

        public DataConnectionBase Q()
        {
            return S;
        }
    }

    /// <summary>
    /// Eager strategy for initiating paged result set iterators.
    /// </summary>
    internal sealed class EagerPagedIteratorStrategy : PagedIteratorStrategy
    {
        /// <summary>
        /// Set only when xP recognised the query; it stays null otherwise, which xl treats as
        /// having no rows.
        /// </summary>
        private AX collector;

        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        public EagerPagedIteratorStrategy(OperationRunner source, OperationContext context, Object query, NameValueMap parameters) : base(source, context, query, parameters)
        {
        }

        public override void xP()
        {
            OperationDefinition definition = null;
            // A string query is resolved to a definition through F.O; a null result means the name
            // is unknown, and then nothing runs.
            if (bkj is String)
            {
                definition = F.O((String)bkj);
            }
            // The collector is wrapped in NhL and handed to the context's J() before the operation
            // executes, so it is in place for the whole run; when the query is neither a known
            // name nor a TI, no collector is made.
            if (definition != null || (bkj is TI))
            {
                collector = new AX();
                ((NWc)R).J().pE(new NhL(collector));
            }
            // A TI query runs through F.h, a resolved definition runs through F.J, and an unknown
            // name runs nothing.
            if ((bkj is TI))
            {
                F.h(R, (TI)bkj, r);
            }
            else
            {
                if (definition != null)
                {
                    F.J(R, definition, r);
                }
            }
        }

        public override VBA<ValueRow> xl()
        {
            VBA<ValueRow> rows = null;
            // Both a missing collector and a null from collector.L() end in the empty list below.
            if (collector != null)
            {
                rows = collector.L();
            }
            if (rows == null)
            {
                rows = new VBA<ValueRow>();
            }
            return rows;
        }
    }

    /// <summary>
    /// A paged result set iterator.
    /// </summary>
    internal sealed class PagedResultIterator : PagedIteratorStrategy
    {
        private Vyg handler;
        private NLg iterator;
        /// <summary>
        /// Second half of the semaphore key; with no SQLQuery it is empty, so for connection "u1"
        /// every such iterator shares the key "u1:".
        /// </summary>
        private String queryId;
        /// <summary>
        /// Slot index taken in xP, freed in xl, and passed to the operation as iterator@key.
        /// </summary>
        private int pageNumber;
        /// <summary>
        /// The exact semaphore the permit came from, so the release in xl goes back to it even if
        /// the map entry was removed in between.
        /// </summary>
        private System.Threading.Semaphore pageSemaphore;

        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        public PagedResultIterator(OperationRunner source, OperationContext context, Object query, NameValueMap parameters, EvdeFen.Sql.SQLQuery sqlQuery, Vyg rowHandler) : base(source, context, query, parameters)
        {
            handler = rowHandler;
            if (sqlQuery != null)
            {
                queryId = sqlQuery.GetQueryId();
            }
            else
            {
                queryId = "";
            }
        }

        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        public override void xP()
        {
            // The permit and slot are taken before the query is resolved, so they are held even
            // when the name is unknown and no iterator is made; this call can block for up to two
            // minutes.
            pageNumber = AcquirePage(S, queryId, out pageSemaphore);
            OperationDefinition definition = null;
            NameValueMap parameters = null;
            if (bkj is String)
            {
                definition = F.O((String)bkj);
            }
            if (definition != null || (bkj is TI))
            {
                parameters = r;
                if (parameters == null)
                {
                    parameters = new NameValueMap();
                }
                // The slot number is stored as text under iterator@key, so slot 2 gives the value
                // "2"; when r was supplied, the key is written into that same map.
                parameters.y("iterator@key", pageNumber.ToString());
            }
            if ((bkj is TI))
            {
                // TI queries go through F.G and named definitions through F.i, both given the row
                // handler.
                iterator = F.G(R, (TI)bkj, parameters, handler);
            }
            else
            {
                if (definition != null)
                {
                    iterator = F.i(R, definition, parameters, handler);
                }
            }
            if (iterator != null)
            {
                // The queue size is read from the connection's ParallelPageProviderQueueSize
                // option, with 5000 passed as the fallback.
                iterator.X(Q().gg(EvdeFen.Sql.DbOptions.ParallelPageProviderQueueSize, 5000));
                iterator.U(1);
                iterator.d(-1);
                // A handler that is also a VyB is attached to the iterator as well.
                if ((handler is VyB))
                {
                    iterator.b((VyB)handler);
                }
            }
        }

        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        public override VBA<ValueRow> xl()
        {
            VBA<ValueRow> rows;
            try
            {
                rows = new VBA<ValueRow>();
                if (iterator != null)
                {
                    // Reads rows until iterator.d() reports true or w(-1) returns false, appending
                    // each N() result.
                    while (!(iterator.d()) && iterator.w(-1))
                    {
                        rows.Add(iterator.N());
                    }
                }
            }
            finally
            {
                // The release sits in finally, so an exception while draining still frees the slot
                // and permit; each xl call releases once, so it pairs with exactly one xP.
                ReleasePage(S, queryId, pageNumber, pageSemaphore);
            }
            return rows;
        }

        /// <summary>
        /// Get the free pages of the user connection and mark them.
        /// </summary>
        /// @param connection Connection context
        /// 
        /// @return A list of page numbers
        /// 
        public static VBA<String> b(EvdeFen.Sql.IDataConnection connection)
        {
            String userConnection = connection.GetConnectionProperty("_userconnection");
            // Fails with a CoreException when gp.Va rejects the _userconnection property.
            if (gp.Va(userConnection))
            {
                throw pj.b("CoreException", "Unknown connection: _userconnection is not defined");
            }
            {
                lock (pageHolders)
                {
                    if (pageHolders.ContainsKey(userConnection))
                    {
                        // Turns every Free slot of the connection's holder into Marked and returns
                        // their indexes; AcquirePage skips marked slots until Bl frees them. A
                        // connection with no holder gets an empty list.
                        return pageHolders.F(userConnection).J();
                    }
                    else
                    {
                        return new VBA<String>();
                    }
                }
            }
        }

        /// <summary>
        /// Get the maximum number of threads allowed for a connection.
        /// @param connection Connection context
        /// @return The maximum number of concurrent threads
        /// </summary>
        private static int GetMaxThreads(EvdeFen.Sql.IDataConnection connection)
        {
            int maxThreads = 5;
            String value = connection.GetConnectionProperty("MaxThreads");
            try
            {
                // gp.vi receives 5 as its fallback, and a uT thrown during the conversion also
                // yields 5, so a missing or unreadable MaxThreads allows five concurrent iterators
                // per key.
                maxThreads = gp.vi(value, 5);
            }
            catch (uT)
            {
                maxThreads = 5;
            }
            return maxThreads;
        }

        /// <summary>
        /// Acquire a page from the page holder.
        /// @param connection Connection context
        /// @param queryKey The key for this query
        /// @return The page number
        /// </summary>
        private static int AcquirePage(EvdeFen.Sql.IDataConnection connection, String queryKey, out System.Threading.Semaphore acquired)
        {
            int page = 0;
            System.Threading.Semaphore semaphore = null;
            String userConnection = connection.GetConnectionProperty("_userconnection");
            if (gp.Va(userConnection))
            {
                throw pj.b("mirorel:pageresult:acquire page", "Unknown connection: _userconnection is not defined");
            }
            // The connection "u1" and the query "q7" give the key "u1:q7"; semaphores are kept per
            // query key, while the holder below is kept per connection, so slot numbers are shared
            // by all queries of one connection.
            String key = string.Concat(userConnection, ":", queryKey);
            {
                lock (semaphores)
                {
                    // A semaphore is created once per key, with initial count and maximum both set
                    // to the MaxThreads value read at that moment; a changed property takes effect
                    // only after Bl or O drop the entry.
                    if (!semaphores.ContainsKey(key))
                    {
                        int maxThreads = GetMaxThreads(connection);
                        semaphore = new System.Threading.Semaphore(maxThreads, maxThreads);
                        semaphores.eZ(key, semaphore);
                    }
                    else
                    {
                        semaphore = semaphores.F(key);
                    }
                }
            }
            PageHolder holder = null;
            {
                lock (pageHolders)
                {
                    // One holder per connection, created on first use under the map's lock.
                    if (!pageHolders.ContainsKey(userConnection))
                    {
                        holder = new PageHolder();
                        pageHolders.eZ(userConnection, holder);
                    }
                    else
                    {
                        holder = pageHolders.F(userConnection);
                    }
                }
            }
            try
            {
                // The wait of 120000 ms happens outside both locks, so a blocked caller does not
                // hold up other keys; the timeout exception thrown here is caught by the catch
                // below and becomes the cause of the "Failed to acquire" exception.
                if (!(semaphore.WaitOne(120000)))
                {
                    throw pj.b("mirorel:iterator", "Timeout when acquiring iterator semaphore.");
                }
            }
            catch (Exception ex)
            {
                throw pj.T("mirorel:iterator", "Failed to acquire iterator semaphore.", ex);
            }

            acquired = semaphore;
            // A slot is taken only once the permit is held; an empty holder hands out 0, then 1,
            // and after 0 is freed the next caller gets 0 again.
            page = holder.F();
            return page;
        }

        /// <summary>
        /// Release a page from the page holder.
        /// @param connection Connection context
        /// @param queryKey The key for this query
        /// @param page The page number to free
        /// </summary>
        private static void ReleasePage(EvdeFen.Sql.IDataConnection connection, String queryKey, int page, System.Threading.Semaphore acquired)
        {
            System.Threading.Semaphore semaphore = acquired;
            String userConnection = connection.GetConnectionProperty("_userconnection");
            String key = string.Concat(userConnection, ":", queryKey);
            {
                lock (semaphores)
                {
                    // The map is consulted only when no semaphore was passed in.
                    if (semaphore == null && semaphores.ContainsKey(key))
                    {
                        semaphore = semaphores.F(key);
                    }
                }
            }
            {
                lock (pageHolders)
                {
                    if (pageHolders.ContainsKey(userConnection))
                    {
                        PageHolder holder = pageHolders.F(userConnection);
                        // holder.b throws when the page is outside the holder's list, for instance
                        // after p() emptied it, and then the permit below is not released.
                        holder.b(page);
                    }
                }
            }
            // The permit goes back to the semaphore it was taken from; without one, the entry is
            // looked up, and if Bl or O has removed it, only the page slot is freed.
            if (semaphore != null)
            {
                semaphore.Release(1);
            }
        }

        /// <summary>
        /// Release all the pages for all queries.
        /// @param connection Connection context
        /// </summary>
        public static void O(EvdeFen.Sql.IDataConnection connection)
        {
            String userConnection = connection.GetConnectionProperty("_userconnection");
            {
                lock (semaphores)
                {
                    KeyEnumerator keys = semaphores.E();
                    while (keys.WD())
                    {
                        String key = (String)keys.Wq();
                        // Drops each semaphore whose key starts with the connection and ":", so
                        // later AcquirePage calls build fresh ones; permits taken earlier still
                        // return to their own semaphore through ReleasePage.
                        if (key.StartsWith(userConnection + ":"))
                        {
                            semaphores.d(key);
                        }
                    }
                }
            }
            {
                lock (pageHolders)
                {
                    KeyEnumerator keys = pageHolders.E();
                    while (keys.WD())
                    {
                        String key = (String)keys.Wq();
                        // Holders whose key carries the same prefix are emptied through p(), so
                        // their next slot request starts again at 0.
                        if (key.StartsWith(userConnection + ":"))
                        {
                            PageHolder holder = pageHolders.F(key);
                            holder.p();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Release all the pages for a query.
        /// @param connection Connection context
        /// @param queryKey The key for this query
        /// </summary>
        public static void Bl(EvdeFen.Sql.IDataConnection connection, String queryKey)
        {
            String userConnection = connection.GetConnectionProperty("_userconnection");
            String key = string.Concat(userConnection, ":", queryKey);
            {
                lock (semaphores)
                {
                    if (semaphores.ContainsKey(key))
                    {
                        // Only this query's semaphore is dropped.
                        semaphores.d(key);
                    }
                }
            }
            {
                lock (pageHolders)
                {
                    if (pageHolders.ContainsKey(userConnection))
                    {
                        PageHolder holder = pageHolders.F(userConnection);
                        // All Marked slots of the connection's holder are freed, whichever query's
                        // b call marked them; InUse slots stay as they are.
                        holder.d();
                    }
                }
            }
        }

        /// <summary>
        /// Both maps are static and shared by every iterator in the process, and each is guarded by
        /// locking the map itself; pageHolders is keyed by connection, semaphores by connection and
        /// query.
        /// </summary>
        private static NjI<String, PageHolder> pageHolders = new NjI<String, PageHolder>();
        private static NjI<String, System.Threading.Semaphore> semaphores = new NjI<String, System.Threading.Semaphore>();
    }

    /// <summary>
    /// Page holder used to store pages.
    /// </summary>
    internal sealed class PageHolder
    {
        /// <summary>
        /// The index is the page number and the value is one of InUse, Marked or Free; the list
        /// only grows, except that p() replaces it.
        /// </summary>
        private VBA<int> pages;
        private Object syncRoot = new Object();

        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        public PageHolder()
        {
            pages = new VBA<int>();
        }

        /// <summary>
        /// Mark all the free pages and get their numbers.
        /// </summary>
        /// 
        /// @return A list of the marked page numbers
        /// 
        public VBA<String> J()
        {
            VBA<String> marked = new VBA<String>();
            {
                lock (syncRoot)
                {
                    // For the states [InUse, Free, Free], this returns "1" and "2" and leaves
                    // [InUse, Marked, Marked].
                    for (int i = 0; i < pages.cR(); i++)
                    {
                        if (pages.uH(i) == Free)
                        {
                            marked.Add(gp.VD(i));
                            pages.F(i, Marked);
                        }
                    }
                }
            }
            return marked;
        }

        /// <summary>
        /// Acquire a free page slot.
        /// </summary>
        /// 
        /// @return The page number
        /// 
        public int F()
        {
            int page = -1;
            {
                lock (syncRoot)
                {
                    // The lowest Free index is reused; with none free, an InUse entry is appended,
                    // so [InUse, Marked] hands out 2.
                    for (int i = 0; i < pages.cR(); i++)
                    {
                        if (pages.uH(i) == Free)
                        {
                            page = i;
                            break;
                        }
                    }
                    if (page < 0)
                    {
                        pages.Add(InUse);
                        page = pages.cR() - 1;
                    }
                    else
                    {
                        pages.F(page, InUse);
                    }
                }
            }
            return page;
        }

        /// <summary>
        /// Release a page.
        /// @param page The page number to free
        /// </summary>
        public void b(int page)
        {
            {
                lock (syncRoot)
                {
                    // Only the range is checked, so freeing a Marked or already Free slot just
                    // sets it to Free.
                    if (page < 0 || page >= pages.cR())
                    {
                        throw pj.b("MIRORELIterator", "Should not happen.");
                    }
                    pages.F(page, Free);
                }
            }
        }

        /// <summary>
        /// Release all marked pages.
        /// </summary>
        public void d()
        {
            {
                lock (syncRoot)
                {
                    // Only Marked slots become Free; InUse slots keep their state.
                    for (int i = 0; i < pages.cR(); i++)
                    {
                        if (pages.uH(i) == Marked)
                        {
                            pages.F(i, Free);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Destroy all pages.
        /// </summary>
        public void p()
        {
            {
                lock (syncRoot)
                {
                    // Replaces the list, so page numbers handed out earlier no longer exist, and
                    // freeing them through b throws.
                    pages = new VBA<int>();
                }
            }
        }
        /// <summary>
        /// State codes stored per slot in the pages list.
        /// </summary>
        private static int InUse = 1;
        private static int Marked = 2;
        private static int Free = 3;
    }

    /// <summary>
    /// A lazy strategy for initiating paged result set iterators.
    /// </summary>
    internal sealed class LazyPagedIteratorStrategy : PagedIteratorStrategy
    {
        private Vyg handler;
        private NLg iterator;

        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        public LazyPagedIteratorStrategy(OperationRunner source, OperationContext context, Object query, NameValueMap parameters, Vyg rowHandler) : base(source, context, query, parameters)
        {
            handler = rowHandler;
        }

        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        public override void xP()
        {
            // bkj is cast straight to String, so only named queries work here; a TI or other
            // non-string query throws InvalidCastException, and a null query passes null to F.O.
            OperationDefinition definition = F.O((String)bkj);
            NameValueMap parameters = null;
            if (definition != null)
            {
                parameters = r;
                if (parameters == null)
                {
                    parameters = new NameValueMap();
                }
                // Unlike the paged variant, there is no slot, permit, iterator@key or queue size
                // here; F.i gets r, or a fresh map when r is null.
                iterator = F.i(R, definition, parameters, handler);
            }
            if (iterator != null)
            {
                iterator.U(1);
                iterator.d(-1);
                if ((handler is VyB))
                {
                    iterator.b((VyB)handler);
                }
            }
        }

        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        public override VBA<ValueRow> xl()
        {
            VBA<ValueRow> rows = new VBA<ValueRow>();
            if (iterator == null)
            {
                return rows;
            }
            // Drains the iterator the same way as the paged variant, but holds nothing that needs
            // releasing.
            while (!(iterator.d()) && iterator.w(-1))
            {
                rows.Add(iterator.N());
            }
            return rows;
        }
    }

    /// <summary>
    /// Base exception class.
    /// </summary>
    internal class VBj : Exception
    {
        private String category;
        private String fullMessage;

        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        public VBj(String area, String message) : base(message)
        {
            category = area;
            // Builds "area -- message", with a null area written as empty, so ("Cluster", "No more
            // channels.") gives "Cluster -- No more channels."; the base Message keeps only the
            // message.
            fullMessage = (area == null ? "" : area) + " -- " + message;
        }

        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        public VBj(String area, String message, Exception cause) : base(message, cause)
        {
            category = area;
            fullMessage = (area == null ? "" : area) + " -- " + message;
        }
    }

    /// <summary>
    /// Indicates that there is no more physical channel to continue data fetching.
    /// </summary>
    internal sealed class VBV : VBj
    {
        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        public VBV(Exception cause) : base("Cluster", "No more channels.", cause)
        {
        }
    }

    /// <summary>
    /// Client key comparator.
    /// </summary>
    internal sealed class ClientKeyComparer : KeyComparer<String>
    {
        private System.Collections.Hashtable ranks = null;

        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        public ClientKeyComparer(System.Collections.Hashtable values) : base(new String[0])
        {
            // Each table key is added to the base list f in the Hashtable's enumeration order,
            // which is not defined.
            foreach (Object key in values.Keys)
            {
                f.Add((String)key);
            }
            ranks = values;
        }

        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        public override int gW(String left, String right)
        {
            // Both keys must be in the table with boxed int values; a missing key returns null,
            // and unboxing it throws NullReferenceException. With a=1 and b=3, gW("a","b") returns
            // -1.
            int leftRank = (int)ranks[left];
            int rightRank = (int)ranks[right];
            return leftRank > rightRank ? 1 : (leftRank < rightRank ? -1 : 0);
        }

        protected internal override String eo(String key)
        {
            // Returns null for every key.
            return null;
        }
    }
}
