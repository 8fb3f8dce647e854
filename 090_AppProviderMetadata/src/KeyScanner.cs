/*
 * Collects key names matching a pattern by running cursor-based key scans, either on the single
 * main node or on each cluster node. In cluster mode the optional count limit is split across
 * nodes. On a single node with UseIScan set, each partition reported by GetNodeCount is scanned
 * separately. Query runs one scan loop per node or partition, following the returned cursor until
 * it comes back as "0" or the count is reached, and widens the batch size whenever a batch returns
 * nothing.
 */
using System;

namespace App.ProviderMetadata
{
    #region KeyScanner
    internal sealed class KeyScanner
    {
        private string keyPattern;
        /// <summary>
        /// Maximum number of keys to return; zero or negative means no limit.
        /// </summary>
        private int count;
        private long timeout;
        
        private RedisClusterSession session;

        public KeyScanner(int count, long timeout, string keyPattern, RedisClusterSession session)
        {
            this.keyPattern = keyPattern;
            this.count = count;
            this.session = session;
            this.timeout = timeout;
        }

        public ItemList<string> ScanKeys()
        {
            ItemList<string> queryRedisKeys;
            if(session.GetSettings().EnableCluster)
            {
                queryRedisKeys = ScanCluster();
            } else
            {
                queryRedisKeys = ScanSingle();
            }

            return queryRedisKeys;
        }

        private ItemList<string> ScanCluster()
        {
            ItemList<string> zNodeNames = new ItemList<string>();
            string[] nodeNames = session.GetNodeNames();
            int[] counts = null;

            // Without a positive count, counts stays null and each node is queried with -1, which
            // Query treats as unlimited.
            if(this.count > 0)
            {
                counts = new int[nodeNames.Length];

                // With fewer keys requested than nodes, every node still gets 1, so the total may
                // exceed count: 2 over 3 nodes gives [1,1,1].
                if(this.count < counts.Length)
                {
                    for(int i = 0; i < counts.Length; i++)
                    {
                        counts[i] = 1;
                    }
                }
                else
                {
                    // Even split with the remainder on the last node: 10 over 3 nodes gives
                    // [3,3,4].
                    int share = this.count / nodeNames.Length;
                    int remainder = this.count % nodeNames.Length;

                    for(int i = 0; i < counts.Length; i++)
                    {
                        counts[i] = share;

                        if(i + 1 == counts.Length)
                        {
                            counts[i] += remainder;
                        }
                    }
                }
            }

            for(int i = 0; i < nodeNames.Length; i++)
            {
                RedisConnection conn = session.GetNode(nodeNames[i]);
                ItemList<string> nodeKeys = Query(counts == null ? -1 : counts[i], conn);
                zNodeNames.AddAll(nodeKeys);
            }

            return zNodeNames;
        }

        private ItemList<string> ScanSingle()
        {
            ItemList<string> queryRedisKeys;
            if(session.GetSettings().UseIScan)
            {
                queryRedisKeys = QueryPartitions(this.count, session.GetMainNode());
            }
            else
            {
                queryRedisKeys = Query(this.count, session.GetMainNode());
            }

            return queryRedisKeys;
        }

        private ItemList<string> QueryPartitions(int count, RedisConnection conn)
        {
            ItemList<string> zNodeNames = new ItemList<string>();

            int diviCount = session.GetNodeCount(conn);
            // A result of -1 from GetNodeCount is treated as an invalid partition count and aborts
            // the scan with an exception.
            if(diviCount == -1)
            {
                throw new RedisCommandException("ISCAN", "The nodeCount -1 is not correct!");
            }

            // count applies to each partition separately, so up to diviCount times count keys can
            // come back.
            for(int i = 0; i < diviCount; i++)
            {
                zNodeNames.AddAll(Query(count, conn, string.Concat(i)));
            }

            return zNodeNames;
        }

        private ItemList<string> Query(int count, RedisConnection conn)
        {
            ItemList<string> zNodeNames = Query(count, conn, null);
            return zNodeNames;
        }

        private ItemList<string> Query(int count, RedisConnection conn, string algePath)
        {
            string cursor = "0";
            bool redo = true;
            // Starting batch size; it grows tenfold after each empty batch and never shrinks, e.g.
            // 1000, 10000, 100000.
            int size = 1000;

            KeyCursor scanner;

            if (ConnectionStringParser.IsNullOrEmpty(algePath))
            {
                scanner = new KeyCursor(this.keyPattern, cursor, size);
            }
            else
            {
                scanner = new KeysScanCountCommand(algePath, this.keyPattern, cursor, size);
            }

            ItemList<string> zNodeNames = new ItemList<string>();
            QueryRunner runner = new QueryRunner(this.timeout, conn);

            do
            {
                // The scanner object is reused across batches, so it is reset and given the cursor
                // returned by the previous batch.
                scanner.Reset();
                scanner.SetCursor(cursor);
                runner.AddChild(scanner);

                int j = 0;

                ReadBuffer buffer = runner.CreateQueryContext();

                while(runner.MatchesAll(buffer))
                {
                    j++;
                    string zNodeName = runner.GetValues(buffer)[0];

                    zNodeNames.Add(zNodeName);

                    // The limit counts every key gathered so far on this node or partition;
                    // reaching it ends both the read loop and the outer scan.
                    if(count > 0 && zNodeNames.Count() >= count)
                    {
                        redo = false;
                        break;
                    }
                }

                this.session.Log(ConnectionStringParser.Format("Scanned '{0}' keys by key pattern '{1}'.", new string[] { string.Concat(j), keyPattern }), "[KeyScanner] ", 2);

                cursor = scanner.GetCursor();

                // No keys in this batch: a new scanner with ten times the batch size replaces the
                // old one, keeping the cursor reached so far.
                if(j == 0)
                {
                    size *= 10;

                    if(ConnectionStringParser.IsNullOrEmpty(algePath))
                    {
                        scanner = new KeyCursor(this.keyPattern, cursor, size);
                    }
                    else
                    {
                        scanner = new KeysScanCountCommand(algePath, this.keyPattern, cursor, size);
                    }
                }
                // Buffer and runner are cleared so the next batch starts without the previous
                // command or its replies.
                buffer.ClearSegments();
                runner.Clear();
            }while (!cursor.Equals("0") && redo);
            

            return zNodeNames;
        }
    }
    #endregion
}
