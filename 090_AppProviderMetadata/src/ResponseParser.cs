using System.Collections.Generic;
namespace App.ProviderMetadata
{
    ////====--------------------    Implementation of ResponseParser    --------------------===////
    /*
     * Handles line by line parsing of the replies coming back from the server.
     * 
     * This has two jobs. One, it puts each reply into the ReadBuffer at the head of the queue, from which the reader
     * takes its lines. Second, it takes partial lines that have been broken up by the underlying IO mechanism and stores
     * them till the rest of the line arrives.
     */
    internal sealed class ResponseParser : IStreamFilter
    {
        /*
         * Leftover partial line from a previous read, or null
         */
        byte[] m_state;
        ConnectionSettings2 m_cfg;
        /*
         * Queue of pending buffers from which the readers will get lines of input. See Enqueue() for the queuing operation.
         */
        Queue<ReadBuffer> m_queue;
        /*
         * For nested array replies, the number of items still expected at each level of nesting.
         */
        IntStack<int> m_depth;

        public ResponseParser( ConnectionSettings2 ds ) {
            m_cfg = ds;
            m_queue = new Queue<ReadBuffer>();
            m_depth = new IntStack<int>();
            }

        public void Enqueue( ReadBuffer buffer ) {
            lock ( syncRoot ) {
                m_queue.Enqueue( buffer );
                }
            }

        /*
         * Called by the underlying IO mechanism. "a" holds a block of data, "d" and "e" define what part of that block is in use.
         * We go through the block, parsing the Redis protocol, and put each reply in the buffer waiting for it. If we have a partial line,
         * we keep it in m_state to use on the next call.
         * 
         * The protocol has these kinds of lines: status lines that start with a '+', errors that start with '-', integer values
         * that start with ':', bulk strings that start with '$' and arrays that start with '*'. Arrays hold other objects of these kinds.
         * So, we switch on the first character of the line and do the right thing.
         */
        public bool Feed( byte[] a, int d, int e ) {
            byte ch;
            int i = 0;
            int kind = 0;
            byte[] data;
            // A partial line saved by the last call goes in front of the new bytes, so the scan
            // restarts at the start of that reply. For example, 3 saved bytes plus e = 10 new
            // bytes give a 13-byte block scanned from 0 to 13.
            if ( m_state != null ) {
                data = new byte[m_state.Length + e];
                Clock.o( m_state , 0 , data , 0 , m_state.Length );
                Clock.o( a , d , data , m_state.Length , e );
                m_state = null;
                // Once the two parts are joined, "e" holds the full length of the joined block and
                // no longer the count of new bytes.
                e = data.Length;
                d = 0;
                }
            else {
                data = a;
                i = d;
                e = d + e;
                }   // end of if ( m_state != null )
            for ( ; i < e ; ) {
                ch = data[i];
                // A byte that is not a known reply marker gets kind 0 and cannot be parsed, so it
                // is reported as invalid data.
                kind = Classify( ch );
                if ( kind == 1 || kind == 2 ) {
                    i = ReadSimpleLine( data , i , e );
                    if ( i < 0 ) {
                        break;
                        }
                    // Array headers are left out here because ReadArray counts its own items and
                    // calls CompleteItem itself.
                    CompleteItem();
                    }
                else if ( kind == 3 ) {
                    i = ReadBulk( data , i , e );
                    if ( i < 0 ) {
                        break;
                        }
                    CompleteItem();
                    }
                else if ( kind == 4 ) {
                    i = ReadArray( data , i , e );
                    if ( i < 0 ) {
                        break;
                        }
                    }
                else {
                    throw new System.IO.InvalidDataException( "Invalid reply in server data." );
                    }
                }
            // Feed always returns true; a reply that ends mid-line is held back in m_state rather
            // than reported to the caller.
            return true;
            }   // end of Feed()

        /// <summary>
        /// If the start is already at the end there is nothing to keep, and m_state stays null.
        /// </summary>
        void SavePartial( byte[] a , int d , int e ) {
            int len = ( e - d );
            if ( len > 0 ) {
                m_state = new byte[len];
                Clock.o( a , d , m_state , 0 , len );
                }
            }   // end of SavePartial()

        /*
         * Handle a simple value that starts with a '+', '-' or ':' and ends with CRLF. This value starts at "a[d]" and
         * the data ends before "e".
         */
        int ReadSimpleLine( byte[] a , int d , int e ) {
            /*
             * scan a[d] -> a[e-1] for a CRLF end-of-line 
             */
            byte ch;
            int start = d;
            bool found = false;
            for ( ; d < e ; ) {
                ch = a[d];
                if ( ch != '\r' ) {
                    d++;
                    }
                else {
                    // Steps past both the '\r' and the '\n' that should follow it; the line counts
                    // only when both bytes fall inside the valid data.
                    d += 2;
                    if ( d > e ) {
                        break;
                        }
                    found = true;
                    /*
                     * Complete line, give it to the waiting buffer
                     */
                    Deliver( a , start , ( d - start ) );
                    break;
                    }   // end of if ( a[d] != '\r' )
                }   // end of for
            // When the block ends before CRLF, the whole line from its first byte is saved, so the
            // next Feed parses it again from the start.
            if ( !found ) {
                /*
                 * We got something in this chunk of data, but not the end of line. We need to save what we have till the next
                 * chunk is read.
                 */
                SavePartial( a , start , e );
                return - 1;
                }
            else {
                return d;
                }
            }   // end of ReadSimpleLine()

        /*
         * Handle a bulk string that starts with a '$'. "d" is where it starts, "e" is where the data we have ends.
         */
        int ReadBulk( byte[] a , int d , int e ) {
            byte ch;
            int start = d;
            int length = 0;
            bool found = false;
            // Skips the '$' and reads the length digits that follow it.
            d++;
            bool negative = false;
            int end;
            int headerLength;
            for ( ; d < e ; ) {
                ch = a[d];
                if ( ch != '\r' ) {
                    if ( ch != '-' ) {
                        length = AppendDigit( length , ch );
                        }
                    else {
                        negative = true;
                        }
                    d++;
                    }   // end of if ( a[d] != '\r' )
                else {
                    headerLength = d - start;
                    // A negative length, as in "$-1\r\n", marks a null bulk string that has only a
                    // header and no data.
                    if ( negative ) {
                        if ( ( long ) start + headerLength + 2 > e ) {
                            break;
                            }
                        end = start + headerLength + 2;
                        }
                    else {
                        // The sum is done as a long so that a large length near int.MaxValue
                        // cannot wrap below "e". For example, with start 0 and "$5\r\n" the header
                        // is 2 bytes, so the full reply is 2 + 5 + 4 = 11 bytes.
                        if ( ( long ) start + headerLength + length + 4 > e ) {
                            break;
                            }
                        end = start + headerLength + length + 4;   // 2 to skip the "\r\n" after the length value and 2 for the CRLF after the data
                        }
                    d = end;
                    found = true;
                    /*
                     * We have the whole bulk string; give it to the waiting buffer.
                     */
                    Deliver( a , start , ( end - start ) );
                    break;
                    }
                }   // end of for ( ; d < e ; )
            /*
             * If we did not find the whole value, keep the data we have in the holding buffer.
             * We will come back to reprocess it when the next chunk rolls in. If we did find it,
             * return where we finished up.
             */
            if ( !found ) {
                SavePartial( a , start , e );
                return - 1;
                }
            else {
                return d;
                }
            }   // end of ReadBulk()

        /*
         * Here if there is an array. The '*' is at position 'd' and the data we have ends before 'e'.
         */
        int ReadArray( byte[] a , int d , int e ) {
            /*
             * This is where we back up to if the chunk ends before the array header is complete.
             */
            int start = d;
            int count = 0;
            bool found = false;
            bool negative = false;
            int itemCount;
            int kind;
            byte ch;
            // Skips the '*' before reading the item count.
            d++;
            for ( ; d < e ; ) {
                ch = a[d];
                if ( ch != '\r' ) {
                    if ( ch != '-' ) {
                        count = AppendDigit( count , ch );
                        }
                    else {
                        negative = true;
                        }
                    d++;
                    }
                else {
                    /*
                     * We now have the item count of the array
                     */
                    found = true;
                    // An empty or null array, such as "*0" or "*-1", is a whole reply with no body
                    // and does not push a nesting level.
                    if ( negative || count <= 0 ) {
                        d += 2;
                        if ( d > e ) {
                            SavePartial( a , start , e );
                            return - 1;
                            }
                        Deliver( a , start , ( d - start ) );
                        CompleteItem();
                        return d;
                        }   // end of if ( count <= 0 )
                    d += 2;
                    // Here the check uses ">=", so a header that ends exactly at the end of the
                    // block is also saved and parsed again on the next call.
                    if ( d >= e ) {
                        SavePartial( a , start , e );
                        return - 1;
                        }
                    // Pushes the number of items expected at this nesting level; CompleteItem
                    // counts it down as each item ends.
                    m_depth.u( count );
                    Deliver( a , start , ( d - start ) );
                    start = d;
                    break;
                    }
                }   // end of for
            /*
             * Once we have the count, we know how many items to expect in the body of the array. Take items from
             * a[d] until we get all of them, then return.
             */
            if ( !found ) {
                SavePartial( a , start , e );
                return - 1;
                }
            else {
                d = start;
                // A nested array counts as a single item at this level, and its own items are
                // counted one level deeper.
                itemCount = 0;    // how many items have we read? Nested arrays are kept together, as one item each.
                for ( ; d < e && itemCount < count ; ) {
                    ch = a[d];
                    kind = Classify( ch );
                    if ( kind == 1 || kind == 2 ) {
                        d = ReadSimpleLine( a , d , e );
                        start = d;
                        if ( d < 0 ) {
                            break;
                            }
                        CompleteItem();
                        itemCount++;
                        }
                    else if ( kind == 3 ) {
                        d = ReadBulk( a , d , e );
                        start = d;
                        if ( d < 0 ) {
                            break;
                            }
                        CompleteItem();
                        itemCount++;
                        }
                    else if ( kind == 4 ) {
                        d = ReadArray( a , d , e );
                        start = d;
                        if ( d < 0 ) {
                            break;
                            }
                        itemCount++;
                        }
                    else {
                        throw new System.IO.InvalidDataException( "Invalid reply in server data." );
                        }
                    }   // end of for ( ; d < e && itemCount < count ; )
                // This case arises only when "start" was not reset to a negative value by a failed
                // read.
                if ( start < d ) {
                    /*
                     * We ran out of data. Save what is left for the next pass.
                     */
                    SavePartial( a , start , e );
                    }
                return d;
                }
            }   // end of ReadArray()

        /*
         * Add one decimal digit of a length or count value to "value".
         */
        static int AppendDigit( int value , byte ch ) {
            // Rejects any byte that is not a digit, and any value that would go above int.MaxValue
            // once the new digit is appended.
            if ( ch < '0' || ch > '9' || value > ( int.MaxValue - ( ch - '0' ) ) / 10 ) {
                throw new System.IO.InvalidDataException( "Invalid length in server reply." );
                }
            return value * 10 + ( ch - '0' );
            }   // end of AppendDigit()

        /// <summary>
        /// Drops the levels that have finished and counts one item off the enclosing level. The
        /// recursion walks upward through every nested array that closed at the same time.
        /// </summary>
        void PopDepth() {
            int top;
            if ( m_depth.A() ) {
                return;
                }
            top = m_depth.Q();
            if ( top > 1 ) {
                m_depth.u();
                m_depth.u( top - 1 );
                }
            else {
                m_depth.u();
                PopDepth();
                }
            }   // end of PopDepth()

        void CompleteItem() {
            int top;
            ReadBuffer buffer;
            if ( m_depth.A() ) {
                return;
                }
            // Pops the count for the current level; a count of 1 means this was its last item.
            top = m_depth.u();
            if ( top > 1 ) {
                m_depth.u( top - 1 );
                }
            else {
                PopDepth();
                }
            // The buffer is told a reply is done only when no array is still open.
            if ( m_depth.P() == 0 ) {
                if ( m_queue.Count > 0 ) {
                    buffer = m_queue.Peek();
                    buffer.Flush();
                    if ( buffer.IsComplete() ) {
                        buffer.CompleteWrite();
                        Dequeue();
                        }
                    }
                }   // end of if ( m_depth.P() == 0 )
            }   // end of CompleteItem()

        /**
        * Figure out what the first character of a reply tells us.
        */
        static int Classify( byte a ) {
            if ( a == '+' || a == '-' ) {
                return 1;
                }
            else if ( a == ':' ) {
                return 2;
                }
            else if ( a == '$' ) {
                return 3;
                }
            else if ( a == '*' ) {
                return 4;
                }
            return 0;
            }   // end of Classify()

        /*
         * Put a line we got into the first buffer in m_queue and run it as far as we
         * can. If the request is complete, say so, take it
         * out of the queue and keep running.
         */
        void Deliver( byte[] a , int d , int e ) {
            // Peek assumes a reader has already queued a buffer for this reply, so data arriving
            // with an empty queue would throw.
            ReadBuffer buffer = m_queue.Peek();
            buffer.Write( a , d , e );
            if ( m_depth.P() == 0 ) {
                buffer.Flush();
                }
            if ( buffer.IsComplete() ) {
                buffer.CompleteWrite();
                Dequeue();
                // When the group is done, the nesting state is cleared so the next buffer starts
                // at the top level.
                m_depth.o();
                }
            }   // end of Deliver()

        void Dequeue() {
            lock ( syncRoot ) {
                m_queue.Dequeue();
                }   // end of lock
            }   // end of Dequeue()

        /// <summary>
        /// The lock is static, so every parser instance shares it.
        /// </summary>
        private static object syncRoot = new object();   // to serialize access to the queue
        }   // end of ResponseParser
    }
