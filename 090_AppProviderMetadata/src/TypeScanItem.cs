namespace App.ProviderMetadata
{
    /*
     * Looks up the value type of each key of a list.
     */
    internal sealed class TypeScanItem : IQueryJob
    {
        ItemList<string> keys;   // the keys to look up
        ItemList<string> results;   // the type of each key, in the same order
        RedisClusterSession session;   // for finding the node a redirected key lives on
        long deadline;

        public TypeScanItem( long q , ItemList<string> names , RedisClusterSession cluster ) {
            keys = names;
            session = cluster;
            deadline = q;
            results = new ItemList<string>();
            }

        public ItemList<string> GetTypeKeys() {
            ItemList<string> val = keys;
            return val;
            }

        public ItemList<string> GetResults() {
            ItemList<string> s = results;
            return s;
            }

        public string Describe() {
            string flg = "TypeScanner for [" + keys.kC() + " keys.]";
            return flg;
            }

        public void Execute( IJobRequest grp ) {
            if ( grp.jT() == null ) {
                return;
                }
            string[] types = new string[keys.kC()];
            GroupMap<string , int> positions = new GroupMap<string , int>();
            /*
             * Remember the position of each key, so each type can be stored in the right place.
             */
            QueryRunner runner = new QueryRunner( deadline , (RedisConnection)grp.jT() );
            int lastIndex = 0;
            ArgsBuilder act = null;
            // Every key goes into one ArgsBuilder, so a single command carries all the keys.
            for ( lastIndex = 0 ; lastIndex < keys.kC() ; lastIndex++ ) {
                if ( act == null ) {
                    act = new ArgsBuilder( new string[1] { keys.jj( lastIndex ) } );
                    }
                else {
                    act.AddArguments( new string[1] { keys.jj( lastIndex ) } );   // just one key each time
                    }
                // If the same key appears twice, the position recorded later is the one used.
                positions.x( keys.jj( lastIndex ) , lastIndex );
                }   // end of for

            runner.AddChild( act );
            ReadBuffer buffer = runner.CreateQueryContext();
            GroupMap<RedisConnection , ItemList<string>> failed = new GroupMap<RedisConnection , ItemList<string>>();   // redirected keys per node
            lastIndex = 0;
            while ( runner.Matches( buffer ) ) {
                try {
                    string[] actions = runner.GetNames( buffer );
                    string s = act.GetCurrentKey();
                    if ( actions != null && actions.Length > 0 ) {
                        types[positions.J( s )] = actions[0];
                        }
                    }

                catch ( RedirectionException redirect ) {
                    /*
                     * The key lives on another node; remember it for that node
                     */
                    ItemList<string> items = null;
                    RedisConnection node = session.FindNode( redirect.ParseRedirection() );
                    if ( failed.ContainsKey( node ) ) {
                        items = failed.J( node );
                        }
                    else {
                        items = new ItemList<string>();
                        failed.x( node , items );
                        }
                    // lastIndex counts the replies read so far, so it points at the key whose
                    // reply was redirected. This holds only if the replies come back in the same
                    // order as the keys.
                    items.Add( keys.jj( lastIndex ) );
                    }   // end of catch
                finally {
                    lastIndex++;
                    }   // end of finally
                }   // end of while
            /*
             * Retry the redirected keys on the node they live on.
             */
            KeyEnumerator nodes = failed.ri();
            while ( nodes.Or() ) {
                act = null;
                RedisConnection cc = (RedisConnection)nodes.Ow();
                runner = new QueryRunner( deadline , cc );
                ItemList<string> retry = failed.J( cc );
                for ( int i = 0 ; i < retry.kC() ; i++ ) {
                    if ( act == null ) {
                        act = new ArgsBuilder( new string[1] { retry.jj( i ) } );
                        }
                    else {
                        act.AddArguments( new string[1] { retry.jj( i ) } );   // just one key each time
                        }
                    }   // end of for i
                runner.AddChild( act );
                buffer = runner.CreateQueryContext();
                while ( runner.Matches( buffer ) ) {
                    string s = act.GetCurrentKey();
                    string[] actions = runner.GetNames( buffer );

                    // A key whose type is never returned keeps a null slot in types, and that null
                    // is passed on in results.
                    types[positions.J( s )] = actions[0];
                    }   // end of while
                }       // end of while

            for ( int i = 0 ; i < types.Length ; i++ ) {
                results.Add( types[i] );
                }
            }
        }
}
