namespace App.ProviderMetadata
{
    ////====--------------------    Implementation of KeyScanItem    --------------------===////
    internal sealed class KeyScanItem : IQueryJob
    {
        int maxKeys;   // how many keys to read at most; negative for no limit
        string cursor;   // cursor returned by the last scan
        KeyCursor command;   // the next scan request
        long deadline;
        string pattern;
        int keyCount;   // number of keys read so far
        ItemList<string> keys;   // keys found by the last pass

        public KeyScanItem( int a , long t , string pattern ) {
            maxKeys = a;
            this.pattern = pattern;
            deadline = t;
            cursor = "0";
            this.keys = new ItemList<string>();
            // The first request starts at cursor "0" and asks for 1000 keys.
            command = new KeyCursor( pattern , cursor , 1000 );   // ask for 1000 keys per request
            }

        public ItemList<string> GetKeys() {
            ItemList<string> val = keys;
            return val;
            }

        public bool IsLimitReached() {
            bool reached;
            if ( maxKeys >= 0 ) {
                reached = keyCount >= maxKeys;
                }
            else {
                reached = false;
                }
            return reached;
            }

        public string GetCursor() {
            string val = cursor;
            return val;
            }

        public string Describe() {
            string flg = "KeyScanner for [" + pattern + "]";
            return flg;
            }

        public void Execute( IJobRequest grp ) {
            keys = new ItemList<string>();
            QueryRunner runner = new QueryRunner( deadline , (RedisConnection)grp.jT() );
            runner.AddChild( command );
            ReadBuffer buffer = runner.CreateQueryContext();
            int found = 0;
            while ( runner.MatchesAll( buffer ) ) {
                string[] flds = runner.GetValues( buffer );
                keys.Add( flds[0] );
                found++;
                keyCount++;
                // The limit is only enforced while it is above 0, so a maxKeys of 0 reads without
                // a limit here, but IsLimitReached reports it as reached.
                if ( maxKeys > 0 && keyCount >= maxKeys ) {
                    break;
                    }
                }
            int limit;
            // After an empty pass the next request asks for 10000 keys, so sparse matches take
            // fewer round trips.
            if ( found == 0 ) {   // nothing found in this pass?
                limit = 10000;
                }
            else {
                limit = 1000;
                }
            cursor = command.XC();
            // Later passes continue from the cursor the server returned.
            command = new KeyCursor( pattern , cursor , limit );
            }
        }
    }
