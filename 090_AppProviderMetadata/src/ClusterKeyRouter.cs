/*
 * Looks up one reply string for each key in a list against a Redis deployment and returns the
 * replies in the input order. Route picks the path. With cluster mode off, all keys go as one
 * batch to the main node. With it on, keys are grouped by the node that owns their slot, each
 * group is sent as one batch, and replies are placed back by their original position. Keys whose
 * reply raises a redirection are gathered in two fields during the node batches and resent to
 * their target nodes once every group has been queried.
 */
using System.Runtime.CompilerServices;

namespace App.ProviderMetadata
{
    internal sealed class ClusterKeyRouter
    {
        /// <summary>
        /// Passed to every QueryRunner this router creates.
        /// </summary>
        private long sessionId;
        private RedisClusterSession session;
        /// <summary>
        /// Maps a redirected key to its position in the input list; null until the first
        /// redirection within a cluster routing call.
        /// </summary>
        private GroupMap<string, int> redirectedKeys;
        /// <summary>
        /// Argument arrays to resend, grouped by the connection a redirection pointed to; created
        /// together with redirectedKeys.
        /// </summary>
        private GroupMap<RedisConnection, ItemList<string[]>> redirectedCommands;

        public ClusterKeyRouter(long id, RedisClusterSession clusterSession)
        {
            session = clusterSession;
            sessionId = id;
        }

        public ItemList<string> Route(ItemList<string> keys)
        {
            ItemList<string> result;
            // A null or empty list returns a new empty list without contacting any node.
            bool hasKeys = keys != null && keys.kC() != 0;
            if (!hasKeys)
            {
                result = new ItemList<string>();
            }
            else
            {
                // hasKeys is reused here and is true when cluster mode is off, which sends
                // everything to the main node.
                hasKeys = !session.GetSettings().EnableCluster;
                if (!hasKeys)
                {
                    result = RouteAcrossCluster(keys);
                }
                else
                {
                    result = RouteToMainNode(keys);
                }
            }

            return result;
        }

        private ItemList<string> RouteToMainNode(ItemList<string> keys)
        {
            RedisConnection node = session.GetMainNode();
            ItemList<string> values = QueryKeys(sessionId, node, keys);
            return values;
        }

        private ItemList<string> RouteAcrossCluster(ItemList<string> keys)
        {
            // Reset so that redirections gathered by an earlier call are not replayed.
            redirectedKeys = null;
            redirectedCommands = null;
            // For keys [a, b, c] where a and c map to node N1 and b to N2, this gives N1 → [a, c]
            // with positions [0, 2], and N2 → [b] with positions [1].
            GroupMap<string, ItemList<string>> keysByNode = new GroupMap<string, ItemList<string>>();
            GroupMap<string, ItemList<int>> positionsByNode = new GroupMap<string, ItemList<int>>();
            int index = 0;
            for (index = 0; index < keys.kC(); index++)
            {
                int slot = KeyHelper.s(keys.jj(index));
                string nodeName = session.GetNodeNameForSlot(slot);
                bool known = keysByNode.ContainsKey(nodeName);
                if (!known)
                {
                    ItemList<string> nodeKeys = new ItemList<string>();
                    ItemList<int> nodePositions = new ItemList<int>();
                    nodeKeys.Add(keys.jj(index));
                    nodePositions.Add(index);
                    keysByNode.x(nodeName, nodeKeys);
                    positionsByNode.x(nodeName, nodePositions);
                }
                else
                {
                    ItemList<string> nodeKeys = keysByNode.J(nodeName);
                    ItemList<int> nodePositions = positionsByNode.J(nodeName);
                    nodeKeys.Add(keys.jj(index));
                    nodePositions.Add(index);
                }
            }

            KeyEnumerator nodes = keysByNode.ri();
            // Sized to the input so that each reply lands at its original index, with duplicate
            // keys kept apart by position; any key that gets no reply stays null.
            string[] values = new string[keys.kC()];
            while (nodes.Or())
            {
                string nodeName = (string) nodes.Ow();
                RedisConnection node = session.GetNode(nodeName);
                // The node's batch may record redirected keys in the two fields instead of
                // returning a value for them.
                GroupMap<int, string> nodeValues = QueryNodeKeys(sessionId, node, keysByNode.J(nodeName), positionsByNode.J(nodeName));
                KeyEnumerator positions = nodeValues.ri();
                while (positions.Or())
                {
                    int position = (int) positions.Ow();
                    values[position] = nodeValues.J(position);
                }
            }

            // Entered only when at least one node batch caught a redirection.
            if (redirectedKeys != null)
            {
                nodes = redirectedCommands.ri();
                while (nodes.Or())
                {
                    // All commands for one target are chained into a single builder and sent as
                    // one batch.
                    ArgsBuilder builder = null;
                    RedisConnection node = (RedisConnection) nodes.Ow();
                    ItemList<string[]> commands = redirectedCommands.J(node);
                    for (index = 0; index < commands.kC(); index++)
                    {
                        bool hasBuilder = !(builder == null);
                        if (!hasBuilder)
                        {
                            builder = new ArgsBuilder(commands.jj(index));
                        }
                        else
                        {
                            builder.AddArguments(commands.jj(index));
                        }
                    }

                    QueryRunner runner = new QueryRunner(sessionId, node);
                    runner.AddChild(builder);
                    ReadBuffer context = runner.CreateQueryContext();
                    while (runner.Matches(context))
                    {
                        // The key the builder reports for this reply finds its input position, so
                        // the retried value fills the null left by the first attempt.
                        string key = builder.GetCurrentKey();
                        string[] names = runner.GetNames(context);
                        values[redirectedKeys.J(key)] = names[0];
                    }
                }
            }

            ItemList<string> result = new ItemList<string>();
            // Copies the array back into a list, keeping input order and any null entries.
            for (index = 0; index < values.Length; index++)
            {
                result.Add(values[index]);
            }

            ItemList<string> routed = result;
            return routed;
        }

        /// <summary>
        /// Sends every key of one node's group in a single batch, in group order, and returns input
        /// position → reply; replies are matched to keys by their order, so the n-th reply belongs
        /// to positions entry n.
        /// </summary>
        private GroupMap<int, string> QueryNodeKeys(long id, RedisConnection node, ItemList<string> keys, ItemList<int> positions)
        {
            int index = 0;
            ArgsBuilder builder = null;
            for (index = 0; index < keys.kC(); index++)
            {
                bool hasBuilder = !(builder == null);
                if (!hasBuilder)
                {
                    builder = new ArgsBuilder(new string[] {keys.jj(index)});
                }
                else
                {
                    ArgsBuilder current = builder;
                    current.AddArguments(new string[] {keys.jj(index)});
                }
            }

            QueryRunner runner = new QueryRunner(id, node);
            runner.AddChild(builder);
            GroupMap<int, string> values = new GroupMap<int, string>();
            ReadBuffer context = runner.CreateQueryContext();
            // index advances once per reply, including replies that throw, so later replies stay
            // aligned with their positions.
            for (index = 0; runner.Matches(context); index++)
            {
                try
                {
                    string[] names = runner.GetNames(context);
                    // A null or empty reply adds no entry, so the caller's slot for that key stays
                    // null.
                    bool empty = names == null || !(names.Length > 0);
                    if (!empty)
                    {
                        values.x(positions.jj(index), names[0]);
                    }
                }
                catch (RedirectionException redirection)
                {
                    // Both fields are created together, so checking one of them is enough.
                    bool initialized = !(redirectedCommands == null);
                    if (!initialized)
                    {
                        redirectedKeys = new GroupMap<string, int>();
                        redirectedCommands = new GroupMap<RedisConnection, ItemList<string[]>>();
                    }

                    ItemList<string[]> commands = null;
                    // The target connection is found from the parsed redirection text.
                    RedisConnection target = session.FindNode(redirection.ParseRedirection());
                    bool missing = !redirectedCommands.ContainsKey(target);
                    if (!missing)
                    {
                        commands = redirectedCommands.J(target);
                    }
                    else
                    {
                        commands = new ItemList<string[]>();
                        redirectedCommands.x(target, commands);
                    }

                    // Saves the builder's current arguments and the key's input position so the
                    // key can be resent to the target after all groups finish.
                    commands.Add(builder.GetCurrentArguments());
                    redirectedKeys.x(builder.GetCurrentKey(), positions.jj(index));
                }
            }

            GroupMap<int, string> result = values;
            return result;
        }

        /// <summary>
        /// Main-node path: queues one Type command per key on a single node and appends the replies
        /// in the order they are read.
        /// </summary>
        private ItemList<string> QueryKeys(long id, RedisConnection node, ItemList<string> keys)
        {
            QueryRunner runner = new QueryRunner(id, node);
            int index = 0;
            while (index < keys.kC())
            {
                runner.AddCommand(RedisCommand.CommandKind.Type, new string[] {keys.jj(index)});
                index++;
            }

            ItemList<string> values = new ItemList<string>();
            ReadBuffer context = runner.CreateQueryContext();
            while (runner.Matches(context))
            {
                string[] names = runner.GetNames(context);
                // As on the cluster path, an empty or null reply reads as null.
                values.Add(names == null || names.Length == 0 ? null : names[0]);
            }

            ItemList<string> result = values;
            return result;
        }
    }
}
