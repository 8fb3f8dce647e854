namespace App.ProviderMetadata
{
    ////====--------------------    Implementation of ReadBuffer    --------------------===////
    /*
     * Holds the raw reply data for one QueryGroup. The parser writes the replies into segments, the reader
     * takes lines out of them and waits for more data until the query timeout is reached.
     */
    internal class ReadBuffer
    {
        /// <summary>
        /// A deadline below 1 means no timeout; otherwise it is compared with Clock.l() while
        /// waiting.
        /// </summary>
        protected internal long deadline = - 1;
        QueryGroup group;
        IQueryExecutor listener;
        int segmentIndex;
        Segment readSegment;
        Segment writeSegment;
        ItemList<Segment> segments;

        object syncRoot = new object();   // to serialize segments.Add() and segments.Clear() operations

        protected internal ReadBuffer( QueryGroup owner ) {
            segmentIndex = 0;
            group = owner;
            readSegment = null;
            this.writeSegment = new Segment();
            segments = new ItemList<Segment>();
            if ( owner != null ) {
                deadline = owner.GetTimeout();
                }
            }

        public virtual void SetListener( IQueryExecutor executor ) {
            listener = executor;
            }

        public void ClearSegments() {
            lock ( syncRoot ) {
                segments.Clear();
                }   // end of lock
            }

        public void Flush() {
            group.Advance();
            }

        public void CompleteWrite() {
            lock ( syncRoot ) {
                // Publishes the last, partly filled segment so the reader can see the tail of the
                // reply.
                segments.Add( this.writeSegment );
                System.Threading.Monitor.Pulse ( syncRoot );
                }   // end of lock
            if ( listener != null ) {
                listener.Xh();
                }   // end of if ( listener != null )
            }

        internal void Write( byte[] a , int d , int e ) {
            // Room left in the current 4096000-byte segment. A write that does not fit closes the
            // segment and starts a new one, so a single write never spans two segments.
            int len = ( 4096000 - this.writeSegment.writeOffset );
            if ( e > len ) {
                lock ( syncRoot ) {
                    /*
                     * Complete the current segment before we add a new one 
                     */
                    this.writeSegment.isFull = true;
                    segments.Add( this.writeSegment );
                    // A write larger than a standard segment gets a segment of exactly its own
                    // size.
                    if ( e > 4096000 ) {
                        this.writeSegment = new Segment( e );
                        }
                    else {
                        this.writeSegment = new Segment();
                        }   // end of if ( e > 4096000 )
                    // Wakes a reader that is blocked in CurrentSegment waiting for segments to be
                    // added.
                    System.Threading.Monitor.Pulse ( syncRoot );
                    }   // end of lock
                }   // end of if ( e > len )
            Clock.o( a , d , this.writeSegment.data , this.writeSegment.writeOffset , e );
            this.writeSegment.writeOffset += e;
            }

        internal bool IsComplete() {
            bool val = group.IsComplete();
            return val;
            }

        /**
         * A line of the reply, without its line terminator
         */
        public virtual string ReadLine() {
            Segment segment = CurrentSegment();
            byte ch;
            int len = segment.readOffset;
            for ( ; len < segment.writeOffset ; ) {
                ch = segment.data[len];
                if ( ch == 13 ) {
                    break;
                    }
                len++;
                }   // end of for
            int l2 = len - segment.readOffset;
            string send = ConnectionStringParser.Bl( segment.data , segment.readOffset , l2 );   
            // The extra 2 steps over the CRLF. ReadLine assumes the terminator lies in the same
            // segment as the line.
            segment.readOffset = segment.readOffset + l2 + 2;   // skip over the line terminator when we move our pointer          
            string val = send;
            return val;
            }

        /**
         * "a" tells how many bytes we want to return as a string.
         */
        public virtual string ReadString( int a ) {
            Segment segment = CurrentSegment();
            string send = ConnectionStringParser.Bl( segment.data , segment.readOffset , a );
            segment.readOffset = segment.readOffset + a + 2;   // skip over the line terminator too when we move our pointer 
            string val = send;
            return val;
            }

        void WaitForData() {
            lock ( syncRoot ) {
                // The wait is capped at 20 ms, so the deadline check in CurrentSegment runs at
                // least that often even if no Pulse arrives.
                System.Threading.Monitor.Wait( syncRoot , 20 );
                }
            }

        Segment CurrentSegment() {
            if ( readSegment == null ) {
                lock ( syncRoot ) {
                    while ( segmentIndex >= segments.kC() ) {
                        /*
                         * Wait for enough data to get moving
                         */
                        if ( ( deadline >= 1 ) && ( Clock.l() > deadline ) ) {
                            throw new RedisTimeoutException( "The Query timeout has been reached. Please specify a larger value for QueryTimeout and try again." );
                            }
                        WaitForData();
                        }   // end of while
                    }                 // end of lock
                readSegment = segments.jj( segmentIndex );
                }   // end of if ( readSegment == null )
            else if ( readSegment.readOffset >= readSegment.writeOffset ) {
                lock ( syncRoot ) {
                    while ( ( segmentIndex + 1 ) >= segments.kC() ) {
                        /*
                         * Wait for enough data to get moving
                         */
                        if ( ( deadline >= 1 ) && ( Clock.l() > deadline ) ) {
                            throw new RedisTimeoutException( "The Query timeout has been reached. Please specify a larger value for QueryTimeout and try again." );
                            }
                        WaitForData();
                        }   // end of while
                    }                 // end of lock
                segmentIndex += 1;   // move on up
                readSegment = segments.jj( segmentIndex );
                }
            return readSegment;   // we might block until the parser gives us more data
            }

        internal sealed class Segment
        {
            public Segment() {
                this.data = new byte[ 4096000];
                }

            public Segment( int a ) {
                this.data = new byte[a];
                }

            public bool isFull;
            public int readOffset;
            public int writeOffset;
            public byte[] data;
            }
        }   // end of ReadBuffer
    }
