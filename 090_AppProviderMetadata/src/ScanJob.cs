using System;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
namespace App.ProviderMetadata
{
internal sealed class ScanJob
    {
    string nodeAddress = null;           // node to scan; empty for the main node
    long ticks;
    RedisCommandException error = null;  // an error raised on a background thread; it is thrown to the client on its next TakeResult()
    /*
     * Handlers for the key, type and row scans. Each runs its items on a background queue.
     */
    public RowScanHandler rowHandler = null;
    public KeyScanHandler keyHandler = null;
    public TypeScanHandler typeHandler = null;
    System.Collections.Generic.HashSet<string> seenKeys;   // if the same key is found twice, we check it only once.
    RedisClusterSession session;

    public int queuedKeyScans = 0;       // number of key scans queued
    public int completedKeyScans = 0;    // number of key scans done
    public int queuedTypeScans = 0;      // number of type scans queued
    public int completedTypeScans = 0;   // number of type scans done
    public int queuedRowScans = 0;       // number of row scans queued
    public int completedRowScans = 0;    // number of row scans done
    QueryTranslator translator;
    EvdeFen.Sql.QueryParameterCollection parameters;
    Queue results = new System.Collections.Queue ();   // results waiting for the client
    object resultsLock = new object ();                 // and the lock that serializes access to them

        public ScanJob( long ticks , int a , ItemList<string> keys , string z , QueryTranslator d , EvdeFen.Sql.QueryParameterCollection o , RedisClusterSession m ) {
            this.nodeAddress =   // may be null or empty to use the main node
                    z;
            session =
                    m;
            parameters =
                    o;
            this.ticks =
                    ticks;
            translator =
                    d;
            seenKeys = new HashSet<string> ();
            keyHandler = new KeyScanHandler( this );
            for ( int x = 0 ; x < keys.kC() ; x++ ) {
                AddKeyScan( a , keys.jj( x ) );
                }   // end of for
            }

        public ScanJob( long ticks , ItemList<string> pattern , string e , QueryTranslator b , EvdeFen.Sql.QueryParameterCollection variables , RedisClusterSession n ) {
            nodeAddress =        // may be null or empty to use the main node
                    e;
            session =
                    n;
            parameters =
                    variables;
            this.ticks =
                    ticks;
            translator =
                    b;
            seenKeys = new HashSet<string> ();
            this.typeHandler = new TypeScanHandler( this );
            AddTypeScan( pattern );   // AddTypeScan counts this scan itself
            }

        public void Stop( ) {
            if ( keyHandler != null ) {
                /*
                 * Free up the waiting requests regardless of what has gone on.
                 */
                keyHandler.Close();
                }
            if ( typeHandler != null ) {
                typeHandler.Close();
                }
            if ( rowHandler != null ) {
                rowHandler.Close();
                }
            }

        /// <summary>
        /// All three counters are incremented with Interlocked, but they are read here without it,
        /// so a scan that is still being queued may not be seen yet.
        /// </summary>
        public bool IsComplete() {
            bool b3 = true;
            if ( completedKeyScans < queuedKeyScans ) {
                b3 = false;
                }
            else if ( completedTypeScans < queuedTypeScans ) {
                b3 = false;
                }
            else if ( completedRowScans < queuedRowScans ) {
                b3 = false;
                }
            return b3;
            }
        public ResultPair TakeResult( ) {
            ResultPair flg = null;
            if ( error != null ) {
                /*
                 * We had an error earlier. Throw it so the client code realizes
                 * there is a problem and finishes up.
                 */
                Stop();   // stop queuing requests once we throw the exception
                // The same stored error is thrown on every later call, because it is never
                // cleared.
                throw error;
                }                // end of if ( error != null )
            lock ( resultsLock ) {
                if ( results.Count > 0 ) {
                    flg = ( ResultPair ) results.Dequeue();
                    }
                }
            // A null result does not mean the job is finished; IsComplete tells whether more
            // results can still arrive.
            return flg;   // null if no result is ready yet
            }

        public void EnqueueResult( QueryGroup b , ReadBuffer d ) {
            lock ( resultsLock ) {
                results.Enqueue( new ResultPair( b , d ) );
                }   // end of lock
            }

        public RedisConnection ResolveConnection() {
            RedisConnection flg;
            // A null or empty address means the main node is used.
            if ( ConnectionStringParser.yt( nodeAddress ) ) {   // no node given: use the main node
                flg = session.CreateMainNodeClient();
                }
            else {
                flg = session.GetNodeByAddress( nodeAddress );
                }
            return flg;
            }

        public void AddKeyScan( int limit , string b ) {
            if ( keyHandler == null ) {
                keyHandler = new KeyScanHandler( this );
                }
            keyHandler.Enqueue( new KeyScanItem( limit , ticks , b ) );
            System.Threading.Interlocked.Increment(ref queuedKeyScans);
            }

        public void AddKeyResult( KeyScanItem msg ) {
            if ( keyHandler == null ) {
                keyHandler = new KeyScanHandler( this );
                }
            // Once a scan reaches its key limit it is not queued again, so the scan ends even if
            // the cursor is not back at "0".
            if (msg.IsLimitReached ()) {
                return;
            }
            keyHandler.Enqueue( msg );
            System.Threading.Interlocked.Increment(ref queuedKeyScans);
            }
        public void MarkKeyScanDone( ) {
            System.Threading.Interlocked.Increment(ref completedKeyScans);
            }
        public void AddTypeScan( ItemList<string> names ) {
            if ( this.typeHandler == null ) {
                this.typeHandler = new TypeScanHandler( this );
                }
            /*
             * collect the distinct keys and scan them for their types.
             */
            ItemList<string> d = new ItemList<string>();   // only check each distinct key once
            // seenKeys lasts for the whole job, so a key returned by several scan passes is typed
            // only once.
            for ( int x = 0 ; x < names.kC() ; x++ ) {
                if ( seenKeys.Contains( names.jj( x ) ) ) {
                    continue;
                    }
                d.Add( names.jj( x ) );
                seenKeys.Add( names.jj( x ) );
                }                  // end of for
            // A type scan is queued even when every key was already seen, and that scan carries an
            // empty list.
            this.typeHandler.Enqueue( new TypeScanItem( ticks , d , session ) );
            System.Threading.Interlocked.Increment(ref queuedTypeScans);
            }

        public void MarkTypeScanDone( ) {
            System.Threading.Interlocked.Increment(ref completedTypeScans);
            }

        public void AddRowScan( long q , ItemList<string> names , ItemList<string> types ) {
            if ( this.rowHandler == null ) {
                this.rowHandler = new RowScanHandler( this );
                }
            this.rowHandler.Enqueue( new QueryJob( q , names , types , this.parameters , session.GetSettings() , translator ) );
            System.Threading.Interlocked.Increment(ref queuedRowScans);
            }
        public void MarkRowScanDone( ) {
            System.Threading.Interlocked.Increment(ref completedRowScans);
            }
        public long GetStartTicks( ) {
            long flg = ( this.ticks );
            return flg;
            }
        public void SetError( RedisCommandException e ) {
            error =              // remember the error so the client is told to stop when it comes back in via TakeResult()
                    e;
            }
        }
}
