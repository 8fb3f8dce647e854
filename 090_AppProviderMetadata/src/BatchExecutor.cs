/*
 * Reads the replies of a list of QueryGroups, each paired with its own ReadBuffer, moving a shared
 * position from one group to the next. When a node answers with a redirection, the command is
 * copied into a per-node QueryGroup in redirectedGroups. Once a pass runs out of groups, Reset
 * swaps in fresh lists, each redirected group is executed on its node's connection, and the same
 * method calls itself to read the new pass. As a ReadBuffer itself, it hands ReadLine and
 * ReadString to the current group's buffer.
 */
namespace App.ProviderMetadata
{
    ////====--------------------    Implementation of BatchExecutor    --------------------===////
    /*
     * Runs a batch of query groups, each with its own ReadBuffer, one after the other.
     * 
     * When a node answers with a redirection, the affected commands are gathered per node into redirection groups.
     * When the current pass is done, those groups are sent to the nodes they belong to and read in a new pass.
     */
    internal sealed partial class BatchExecutor : ReadBuffer
    {
        /*
         * The groups of this batch and their buffers
         */
        ItemList<QueryGroup> groups;
        /// <summary>
        /// Kept in step with groups: AddCommand appends to both, so a group and its buffer share an
        /// index, and every read uses current for both lists.
        /// </summary>
        ItemList<ReadBuffer> buffers;
        RedisClusterSession session;
        /// <summary>
        /// Null while no redirection is pending; otherwise maps a node's client name to the
        /// QueryGroup collecting commands to resend there, so two redirections to one node share
        /// one group.
        /// </summary>
        GroupMap<string, QueryGroup> redirectedGroups;
        /*
         * Which group are we looking at?
         */
        int current = 0;

        /// <summary>
        /// base(null) leaves ReadBuffer.deadline at -1, so with QueryTimeout 0 or less no deadline
        /// is set, and the check in CurrentSegment, which needs deadline &gt;= 1, never fires;
        /// redirected groups built later get this same deadline.
        /// </summary>
        public BatchExecutor( RedisClusterSession a ) : base( null ) {
            session = a;
            groups = new ItemList<QueryGroup>();
            buffers = new ItemList<ReadBuffer>();
            ConnectionSettings2 n = a.GetSettings();
            if ( n.QueryTimeout > 0 ) {
                deadline = ( Clock.l() + n.QueryTimeout );
                }
            }

        public void AddCommand( QueryGroup s , ReadBuffer b ) {
            buffers.Add( b );
            groups.Add( s );
            }

        public void Advance() {
            current++;
            }

        public bool HasReachedEnd() {
            bool done = ( current >= groups.kC() );
            return done;
            }

        public KeyIndex FetchCurrent( string[] a ) {
            RedisCommand b = groups.jj( current ).GetCurrent();
            KeyIndex val = b.BuildResponse( a );
            return val;
            }

        /// <summary>
        /// Reads each remaining group once, summing ReadCount, then resends redirected commands and
        /// adds that pass's count. Example: groups giving 5, a redirection and 3 make 8; if the
        /// node that got the redirected command answers 2, the result is 10.
        /// </summary>
        internal int ExecuteAll() {
            int total = 0;
            /*
             * Read the answers of every group. Redirected commands are gathered and run in a further pass.
             */
            RedisCommand.CommandKind kind;
            KeyEnumerator nodes;
            string node;
            QueryGroup group;
            RedisConnection connection;
            // A finished or empty batch returns 0 here, before any group is touched.
            if ( current >= groups.kC() ) {
                return total;
                }
            do {
                try {
                    total += groups.jj( current ).ReadCount( buffers.jj( current ) );
                    }
                catch ( RedirectionException redirect ) {
                    // The command this group was on is queued for the node named in the
                    // redirection.
                    HandleRedirection( current , redirect );
                    }
                catch ( ReplyBatch batch ) {
                    // Each argument/value pair of the ReplyBatch is filed under the node found
                    // from its values, all with the kind of the group that threw.
                    kind = groups.jj( current ).GetKind();
                    while ( batch.MoveNext() ) {
                        this.AddRedirected( kind , batch.CurrentKey() , batch.CurrentValue() );
                        }
                    }
                finally {
                    // Advancing in finally moves past the group whether it was read, redirected or
                    // failed, so an uncaught exception leaves the method with current already
                    // moved on.
                    Advance();
                    }   // end of finally
                if ( this.HasReachedEnd() ) {
                    break;
                    }
                }
            while ( true );
            /*
             * Handle any redirected groups
             */
            if ( redirectedGroups != null ) {
                // Reset must come before AddCommand: it sets current to 0 and replaces both lists,
                // so the next pass holds only the redirected groups.
                Reset();
                nodes = redirectedGroups.ri();
                while ( nodes.Or() ) {
                    node = ( string ) nodes.Ow();   
                    group = redirectedGroups.J( node );
                    connection = session.GetNode( node );
                    this.AddCommand( group , connection.Execute( group ) );
                    }
                // Emptied and nulled before the recursive call, so that call gathers only
                // redirections raised by the resent commands; recursion goes on while each pass
                // raises new ones.
                redirectedGroups.Clear();
                redirectedGroups = null;
                total += ExecuteAll();
                return total;
                }   // end of if ( redirectedGroups != null )
            return total;
            }

        /// <summary>
        /// Stops at the first group whose TryAdvance gives true, leaving current on it. A false
        /// result moves to the next group; a redirection keeps current on the same group and tries
        /// it again. When nothing advanced but redirections were gathered, the batch is rebuilt
        /// from them and the search starts over.
        /// </summary>
        public bool TryExecute() {
            bool advanced = false;
            /*
             * Move on to the next group that has a reply. A redirection does not end the batch,
             * but the commands are gathered in a redirection group.
             */
            QueryGroup group = null;
            KeyEnumerator nodes;
            string node;
            RedisConnection connection;
            do {
                group = null;
                try {
                    group = groups.jj( current );
                    advanced = group.TryAdvance( buffers.jj( current ) );
                    if ( !advanced ) {
                        Advance();
                        }
                    else {
                        break;
                        }
                    }
                catch ( RedirectionException redirect ) {
                    // No Advance here: after the redirected reply is read off, the loop calls
                    // TryAdvance on this same group again.
                    HandleRedirection( current , redirect );
                    group.ReadResponse( buffers.jj( current ) );   // drain the data of the redirected reply
                    }   // end of catch
                if ( this.HasReachedEnd() ) {
                    break;
                    }
                }
            while ( true );
            // When a reply was found, gathered redirections stay pending and are sent only by a
            // later call that reaches the end without one.
            if ( advanced || redirectedGroups == null ) {
                /*
                 * No redirected groups
                 */
                }
            else {
                Reset();
                nodes = redirectedGroups.ri();
                while ( nodes.Or() ) {
                    node = ( string ) nodes.Ow();
                    group = redirectedGroups.J( node );
                    connection = session.GetNode( node );
                    this.AddCommand( group , connection.Execute( group ) );
                    }
                redirectedGroups.Clear();
                redirectedGroups = null;
                bool retried;
                retried = TryExecute();
                return retried;
                }   // end of if ( redirectedGroups != null )
            return advanced;
            }

        /// <summary>
        /// Same search as TryExecute but with TryRead; ReadValues relies on it.
        /// </summary>
        public bool TryQuery() {
            bool flg = false;
            /*
             * Move on to the next group that has a reply. A redirection is added to the
             * redirection groups; the batch does not end there.
             */
            QueryGroup group = null;
            KeyEnumerator nodes;
            string node;
            RedisConnection connection;
            do {
                group = null;
                try {
                    group = groups.jj( current );
                    flg = group.TryRead( buffers.jj( current ) );
                    if ( !flg ) {
                        Advance();
                        }
                    else {
                        break;
                        }
                    }
                catch ( RedirectionException redirect ) {
                    HandleRedirection( current , redirect );
                    group.ReadResponse( buffers.jj( current ) );
                    }
                if ( this.HasReachedEnd() ) {
                    break;
                    }
                }
            while ( true );
            if ( flg || redirectedGroups == null ) {
                /*
                 * No redirected groups
                 */
                }
            else {
                Reset();
                nodes = redirectedGroups.ri();
                while ( nodes.Or() ) {
                    node = ( string ) nodes.Ow();
                    group = redirectedGroups.J( node );
                    connection = session.GetNode( node );
                    this.AddCommand( group , connection.Execute( group ) );
                    }
                redirectedGroups.Clear();
                redirectedGroups = null;
                bool retried;
                retried = TryQuery();
                return retried;
                }   // end of if ( redirectedGroups != null )
            return flg;
            }

        /// <summary>
        /// On a redirection the command is queued for its node and TryExecute moves to the next
        /// group with a reply, possibly in a rebuilt pass, where the read is repeated. If
        /// TryExecute finds nothing, null is returned.
        /// </summary>
        public string[] ReadKeys() {
            QueryGroup group = null;
            string[] result = null;
            do {
                try {
                    group = groups.jj( current );
                    result = group.ReadBulk( buffers.jj( current ) );
                    }
                catch ( RedirectionException redirect ) {
                    HandleRedirection( current , redirect );
                    bool retry;
                    retry = TryExecute();
                    if ( retry ) {
                        continue;
                        }
                    }
                break;
                }
            while ( true );
            return result;
            }

        public string[] ReadValues() {
            QueryGroup group = null;
            string[] result = null;
            do {
                try {
                    group = groups.jj( current );
                    result = group.ReadResponse( buffers.jj( current ) );
                    }
                catch ( RedirectionException redirect ) {
                    HandleRedirection( current , redirect );
                    bool retry;
                    retry = TryQuery();
                    if ( retry ) {
                        continue;
                        }
                    }
                break;
                }
            while ( true );
            return result;
            }

        public string ReadKey() {
            string flg = groups.jj( current ).GetCurrentKey();
            return flg;
            }

        public string ReadKeyFor( string[] a ) {
            string flg = groups.jj( current ).GetKeyFromArgs( a );
            return flg;
            }

        public string ReadFirstFor( string[] a ) {
            string flg = groups.jj( current ).GetFirstArgument( a );
            return flg;
            }

        public string ReadValue() {
            string flg = groups.jj( current ).GetValueTypeName();
            return flg;
            }

        public string ReadValueFor( string[] a ) {
            string flg = groups.jj( current ).GetValueTypeFor( a );
            return flg;
            }

        public int CountRows() {
            int flg = groups.jj( current ).GetCategory();
            return flg;
            }

        public QueryGroup CurrentCommand() {
            QueryGroup flg = groups.jj( current );
            return flg;
            }

        /// <summary>
        /// Only the buffers held now receive the listener; buffers added after a later Reset do
        /// not.
        /// </summary>
        public override void SetListener( IQueryExecutor a ) {
            for ( int i = 0 ; i < buffers.kC() ; i++ ) {
                buffers.jj( i ).SetListener( a );
                }                    // end of for
            }

        /// <summary>
        /// Reads come from the current group's buffer, so the caller sees one stream that switches
        /// as current moves.
        /// </summary>
        public override string ReadLine() {
            string val = buffers.jj( current ).ReadLine();
            return val;
            }
        public override string ReadString( int a ) {
            string val = buffers.jj( current ).ReadString( a );
            return val;
            }
        void Reset() {
            current = 0;
            groups = new ItemList<QueryGroup>();
            buffers = new ItemList<ReadBuffer>();
            }

        /// <summary>
        /// Files one command, of kind a with arguments b, under the node session.FindNode picks
        /// from the values c, creating the map and that node's QueryGroup on first use.
        /// </summary>
        void AddRedirected( RedisCommand.CommandKind a , string[] b , string[] c ) {
            if ( redirectedGroups == null ) {
                redirectedGroups = new GroupMap<string, QueryGroup>();
                }
            string s = session.FindNode( c ).GetClientName();
            QueryGroup w = null;
            if ( redirectedGroups.ContainsKey( s ) ) {
                w = redirectedGroups.J( s );
                }
            else {
                w = new QueryGroup( deadline , session.GetSettings() );
                redirectedGroups.x( s , w );
                }
            w.AddCommand( a , b );
            }

        /// <summary>
        /// Copies the kind and current arguments of the group at index a into the target node's
        /// group; nothing in the failed group's buffer is read or skipped here.
        /// </summary>
        void HandleRedirection( int a , RedirectionException w ) {
            string[] field = w.ParseRedirection();
            string s = session.FindNode( field ).GetClientName();
            QueryGroup failed = groups.jj( a );
            if ( redirectedGroups == null ) {
                redirectedGroups = new GroupMap<string, QueryGroup>();
                }
            QueryGroup target;
            target = null;
            if ( redirectedGroups.ContainsKey( s ) ) {
                target = redirectedGroups.J( s );
                }
            else {
                target = new QueryGroup( deadline , session.GetSettings() );
                redirectedGroups.x( s , target );
                }
            target.AddCommand( failed.GetKind() , failed.GetCurrentArguments() );
            }
        }   // end of BatchExecutor
    }  
