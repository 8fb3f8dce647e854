/*
 * Connects to a Redis server and, in cluster mode, to every node in the main node's slot table,
 * then serves metadata and query requests over those connections. Connect must run first: it
 * initializes the main connection, loads the node list, and builds slot ranges plus a connection
 * per master and per replica, which the later methods share. Dispatch splits a query group into
 * per-connection runners chosen by each key's slot, falling back to the main connection.
 * GetColumns uses the table cache that ScanKeys fills from key patterns to choose between sampling
 * rows into columns and a fixed default layout.
 */
using System;
using System.IO;
using EvdeFen;
using EvdeFen.Sql;

namespace App.ProviderMetadata{
/**
 * The Redis cluster connector implementation that represents a Cluster Node.
 */
internal sealed class  RedisClusterSession: RedisDataSourceBase, IRedisDataSource{

    /**
     * The logger.
     * @hide
     */
    private ILogger  logger;

    /**
     * The flag of whether connect the node.
     * @hide
     */
    private bool connected;

    /**
     * All slot ranges with the node that serves each of them.
     * @hide
     */
    private ItemList<SlotRange> slotRanges;

    /**
     * The master connector.
     * @hide
     */
    private RedisConnection mainConnection;

    /**
     * All master and backup nodes.
     * @hide
     */
    private ItemList<ClusterNodeInfo> nodes;

    /**
     * The cluster property.
     * @hide
     */
    private ConnectionSettings2 settings;

    /**
     * The dataConnection.
     * @hide
     */
    private IDataConnection dataConnection;

    /**
     * The connector.
     * key is UUID, the value is connector
     * @hide
     */
    private GroupMap<string, RedisConnection> connections;

    /**
     * The backup connectors of the cluster nodes.
     * key is UUID, the value is a list of connectors.
     * @hide
     */
    private GroupMap<string, ItemList<RedisConnection>> replicaConnections;

    /**
     * The node info string.
     * @hide
     */
    private string mainNodeDescription;

    /**
     * The constructor.
     * @param connection The dataConnection
     * @param clusterSettings The RedisCluster info
     * @hide
     */
    public RedisClusterSession(IDataConnection connection, ConnectionSettings2 clusterSettings){
        // The session starts disconnected. Only Connect sets the flag, and Disconnect or an error
        // reply clears it. The description is built once here from the configured server and port,
        // giving e.g. "Main Node (host:6379)", and DescribeNode reuses it.
        connected = false;
        settings = clusterSettings;
        dataConnection = connection;
        logger = connection.GetLogger();
        mainNodeDescription = "Main Node" + " (" + clusterSettings.Server + ":" + clusterSettings.Port + ")";
    }

    /**
     * The initialize.
     * Execute the cluster node communication and obtain metadata of node.
     * @hide
     */
    public void Connect(){
        // The main connection is created and initialized before the slot table is loaded, because
        // LoadClusterSlots runs on it and BuildNodeMap reuses this same object for the matching
        // node. When EnableCluster is off, nodes, slotRanges, connections and replicaConnections
        // stay null, so the node-lookup methods rely on cluster mode. The connected flag is set
        // last, so an exception from any earlier step leaves it false.
        mainConnection = CreateConnection(settings.Server, settings.Port);
        mainConnection.SetDataConnection(dataConnection);
        mainConnection.Initialize();

        if (settings.EnableCluster) {
            nodes = mainConnection.LoadClusterSlots();
            BuildNodeMap(nodes);
        }

        connected = true;
    }

    /**
     * Close this connection
     * @hide
     */
    public void Disconnect(){
        // Each group is released and its field reset to null, so a later Connect rebuilds
        // everything and a repeated Disconnect skips the groups already cleared.
        if (mainConnection != null) {
            mainConnection.Disconnect();
            mainConnection = null;
        }

        // The per-node map is walked by key and each connection is told to disconnect before the
        // map is emptied. When cluster mode was off this map is null and the step is skipped.
        if (connections != null) {
            KeyEnumerator keys = connections.ri();

            while (keys.Or()) {
                RedisConnection connection = (RedisConnection)connections.J((string)keys.Ow());
                connection.Disconnect();
            }

            connections.Clear();
            connections = null;
        }

        // Replica lists are keyed by their master's node id, and every connection in every list is
        // disconnected.
        if (replicaConnections != null) {
            KeyEnumerator keys = replicaConnections.ri();

            while (keys.Or()) {
                ItemList<RedisConnection> replicas = (ItemList<RedisConnection>)replicaConnections.J((string)keys.Ow());
                for (int i=0; i<replicas.kC(); i++) {
                    replicas.jj(i).Disconnect();
                }
            }

            replicaConnections.Clear();
            replicaConnections = null;
        }

        // The flag is cleared only after all connections are released, mirroring Connect, where it
        // is set last.
        connected = false;
    }

    /**
     * Gets whether it connects to the node.
     * @return True if it connects, else false.
     * @hide
     */
    public bool IsConnected(){
        bool _ = connected;
        return _;
    }

    /**
     * Gets the cluster property.
     * @return The cluster property.
     * @hide
     */
    public ConnectionSettings2 GetSettings(){
        ConnectionSettings2 _ = settings;
        return _;
    }

    /**
     * The method of writing the log.
     * @hide
     */
    public void Log(string source, string message, int level){
        // Logging is skipped silently when the data connection supplied no logger. The arguments
        // reach the logger in the order level, message, source.
        if (logger != null) {
            logger.Log(level, message, source);
        }
    }

    /**
     * @hide
     */
    public ColumnInfo[] GetColumns(string table) {
        // The table name goes through ConnectionStringParser.ys, and that result is the key probed
        // in both DefinedTables and TableCache below.
        string tableKey = ConnectionStringParser.ys(table);
        RedisClient client = this.GetClient();

        // A null cache means no scan has run yet. ScanKeys creates and fills it when table
        // patterns are enabled, and otherwise leaves it null, which the null check in the next
        // condition covers.
        if (settings.TableCache == null) {
            this.ScanKeys();
        }

        // Tables neither defined in the settings nor found by the pattern scan get the fixed
        // five-column layout; known tables are sampled by DiscoverColumns.
        if (!(settings.DefinedTables.ContainsKey(tableKey) || (settings.TableCache != null && settings.TableCache.ContainsKey(tableKey)))) {
            return this.GetDefaultColumns("EvdeFen", "Redis", table, client);
        }

        return this.DiscoverColumns("EvdeFen", "Redis", table, client);
    }

    /**
     * Gets data of query.
     * @param query The query.
     * @return The query result.
     * @hide
     */
    public BatchExecutor Dispatch(QueryGroup query) {
        // A ProtocolCommand is sent as one unit on the main connection with no slot routing, and
        // its reply becomes the executor's only entry.
        if(query is ProtocolCommand) {
            var executor = new BatchExecutor(this);
            executor.AddCommand(query, this.mainConnection.Execute(query));
            return executor;
        }

        var result = new BatchExecutor(this);
        ItemList<QueryRunner> runners = new ItemList<QueryRunner>();
        // Other groups are split so that each argument set goes to the runner of the connection
        // serving its key. One executor entry is added per runner, in the order the runners were
        // created.
        this.GroupCommandsByNode(query, runners);

        for (int i=0; i<runners.kC(); i++) {
            QueryRunner runner = runners.jj(i);
            ReadBuffer buffer = runner.CreateQueryContext();
            result.AddCommand(runner.GetGroup(), buffer);
        }

        return result;
    }

    /**
     * Gets the tables in this data source.
     * @return All tables that match the pattern.
     * @hide
     */
    public string[] ScanKeys() {
        // With table patterns disabled, no scan happens and the cache is never created. GetColumns
        // therefore calls here on every request and falls back to default columns for undefined
        // tables.
        if (!settings.UseTablePatterns) {
            return new string[0];
        }

        if (settings.TableCache == null) {
            settings.TableCache = new GroupMap<String, TableDefinition>();
        }

        // When settings.TableCache.rL() is positive, the cached names are returned without
        // scanning, so keys created after the first scan are not picked up by this method.
        if (settings.TableCache.rL() > 0) {
            return RedisClusterSession.CollectTableNames(settings.TableCache);
        }

        // Without a cluster node list, the main connection is scanned. With UseIScan it is scanned
        // shard by shard, using the value from GetNodeCount as the number of shard passes.
        if (nodes == null || nodes.kC() == 0) {
            if (settings.UseIScan) {
                return this.ScanTablePatterns(settings.TableScanDepth, mainConnection, this.GetNodeCount(mainConnection));
            }
            return this.ScanTables(settings.TableScanDepth, mainConnection);
        }

        // In cluster mode each master connection is scanned in map order. Every scan adds to the
        // shared cache and returns all cached names so far, so rebuilding the list on each pass
        // still yields everything found. The loop stops once a non-negative depth is reached; e.g.
        // with depth 50 and 60 names after the second node, the remaining nodes are skipped.
        int depth = settings.TableScanDepth;
        ItemList<string> tables = new ItemList<string>();
        KeyEnumerator keys = connections.ri();
        while (keys.Or()) {
            RedisConnection connection = (RedisConnection)connections.J((string)keys.Ow());
            string[] found = this.ScanTables(depth, connection);
            tables = new ItemList<string>();
            for (int i2=0; i2<found.Length; i2++) {
                tables.Add(found[i2]);
            }

            if (depth >= 0 && tables.kC() >= depth) {
                // Match the enough number in this connection, Nothing to do
                break;
            }
        }

        return tables.R();
    }

    /**
     * Gets the node uuid of slot.
     * @param slot The slot value.
     * @return The node uuid.
     * @hide
     */
    public string GetNodeNameForSlot(int slot) {
        // Ranges are checked in the order BuildNodeMap added them, and both bounds are inclusive.
        // For example, with ranges 0–5460 and 5461–10922, slot 5460 maps to the first node and
        // 5461 to the second. The first matching range wins, and slotRanges exists only in cluster
        // mode.
        for (int i=0; i<slotRanges.kC(); i++) {
            SlotRange range = slotRanges.jj(i);
            if (slot >= range.SlotStart && slot <= range.SlotEnd) {
                return range.NodeId;
            }
        }

        // A slot outside every range is an error rather than a fallback to the main node.
        throw new RedisCommandException("CoreException", ConnectionStringParser.jc("The cluster slot '{0}' not found.", new string[] { "" + slot }));
    }

    /**
     * Gets the description of a node by node id.
     * @return The description.
     * @hide
     */
    public string DescribeNode(string uuid) {
        // When ConnectionStringParser.yt accepts the id, the prebuilt main-node text is returned
        // without touching the node list.
        if (ConnectionStringParser.yt(uuid)) {
            return mainNodeDescription;
        }

        QueryLogger description = new QueryLogger();
        description.Oj("Cluster Node");

        // Masters are matched first, then each master's replicas. A replica's host and port come
        // from the same index in the parallel ReplicaHosts and ReplicaPorts lists, giving e.g.
        // "Cluster Node (host:7001)". An unknown id yields an empty string, not an exception.
        for (int i=0; i<nodes.kC(); i++) {
            ClusterNodeInfo node = nodes.jj(i);
            if (uuid.Equals(node.NodeId)) {
                description.Oj(" (").Oj(node.Host).Oj(":").Oj(node.Port).Oj(")");
                return description.ToString();
            }

            if (node.ReplicaIds != null) {
                for (int i2=0; i2<node.ReplicaIds.kC(); i2++) {
                    if (uuid.Equals(node.ReplicaIds.jj(i2))) {
                        description.Oj(" (").Oj(node.ReplicaHosts.jj(i2)).Oj(":").Oj(node.ReplicaPorts.jj(i2)).Oj(")");
                        return description.ToString();
                    }
                }
            }
        }

        return "";
    }

    /**
     * Gets the ids of all master node connections.
     * @return The node ids.
     * @hide
     */
    public string[] GetNodeNames() {
        // Names come from the keys of the per-node map, which holds masters only; replicas are
        // kept in a separate map and never listed here.
        ItemList<string> names = new ItemList<string>();
        KeyEnumerator keys = connections.ri();
        while (keys.Or()) {
            names.Add((string)keys.Ow());
        }
        return names.R();
    }

    /**
     * Gets the main node connector.
     * @return The connector.
     * @hide
     */
    public RedisConnection GetMainNode(){
        RedisConnection _ = mainConnection;
        return _;
    }

    /**
     * Gets the node connector.
     * @param uuid The node uuid string.
     * @return The node connector.
     * @hide
     */
    public RedisConnection GetNode(string uuid){
        // Returns null for an unknown id, including any replica id, since replicas are not stored
        // in this map.
        if (connections.ContainsKey(uuid)) {
            return (RedisConnection)connections.J(uuid);
        } else {
            return null;
        }
    }

    /**
     * Creates a new connector for the node with the given uuid.
     * @param uuid The node uuid string.
     * @return The node connector.
     * @hide
     */
    public RedisConnection GetNodeByAddress(string uuid){
        // Unlike GetNode, this builds and initializes a new connection on every call instead of
        // returning the shared one. Nothing in this class keeps or closes it. Only the master
        // entries of the node list are searched.
        ClusterNodeInfo found = null;
        for (int i=0; i<nodes.kC(); i++) {
            ClusterNodeInfo node = nodes.jj(i);
            if (uuid.Equals(node.NodeId)) {
                found = node;
                break;
            }
        }

        RedisConnection connection = this.CreateNodeConnection(found.Host, found.Port, found.NodeId);
        connection.SetDataConnection(dataConnection);
        connection.Initialize();
        return connection;
    }

    /**
     * Gets a main connector.
     * @return The connector.
     * @hide
     */
    public RedisConnection CreateMainNodeClient(){
        // Opens a separate connection to the configured server instead of handing out
        // mainConnection; the session neither keeps nor closes it.
        RedisConnection connection = CreateConnection(settings.Server, settings.Port);
        connection.SetDataConnection(dataConnection);
        connection.Initialize();
        return connection;
    }

    /**
     * Gets the connector of a node.
     * @param hostAndPort The node host and port.
     * @return The connector.
     * @hide
     */
    public RedisConnection FindNode(string[] hostAndPort) {
        // hostAndPort holds the host at index 0 and the port text at index 1. The port text goes
        // through ConnectionStringParser.G with 6379 as its second argument before the comparison.
        // The host comparison uses string.Equals, so it is exact and case-sensitive. A match
        // returns the shared master connection from GetNode; no match returns null.
        for (int i=0; i<nodes.kC(); i++) {
            ClusterNodeInfo node = nodes.jj(i);
            if (node.Host.Equals(hostAndPort[0]) && node.Port == ConnectionStringParser.G(hostAndPort[1], 6379)) {
                return this.GetNode(node.NodeId);
            }
        }
        return null;
    }

    /**
     * @hide
     */
    public int GetNodeCount(RedisConnection connection) {
        // The shard count comes from either a GETSHARDCOUNT command or the INFO reply, depending
        // on UseGetShardCount. Both commands run through a QueryRunner on the given connection,
        // not necessarily the main one. In both branches, a reply that is null or does not have
        // exactly one element is an error.
        if (settings.UseGetShardCount) {
            var runner = new QueryRunner(new ProtocolCommand(-1, "GETSHARDCOUNT", this.GetSettings()), connection);
            ReadBuffer buffer = runner.CreateQueryContext();
            var reply = runner.ParseCommands(buffer);
            if (reply != null && reply.kC() == 1) {
                return ConnectionStringParser.G((string)reply.jj(0), -1);
            } else {
                throw new RedisCommandException("getNodeCount", "Can not get the node count!");
            }
        } else {
            var runner = new QueryRunner(new ProtocolCommand(-1, "INFO", this.GetSettings()), connection);
            ReadBuffer buffer = runner.CreateQueryContext();
            var reply = runner.ParseCommands(buffer);
            if (reply != null && reply.kC() == 1) {
                // The INFO text is cut by YT at "\r\n", and each piece again at ":". The first
                // piece whose head Yr matches "nodecount" supplies the count. If no line matches,
                // -1 is returned, which gives zero shard passes in ScanTablePatterns.
                var lines = ConnectionStringParser.YT((string)reply.jj(0), "\r\n");
                for (int i=0; i<lines.Length; i++) {
                    var parts = ConnectionStringParser.YT(lines[i], ":");
                    if (parts.Length > 1 && ConnectionStringParser.Yr("nodecount", parts[0])) {
                        return ConnectionStringParser.G(parts[1], -1);
                    }
                }
            } else {
                throw new RedisCommandException("getNodeCount", "Can not get the node count!");
            }
            return -1;
        }
    }

    /// <summary>
    /// Each argument set of each child command is routed on its own, so one command whose argument
    /// sets fall in different slots is spread over several runners. The query's timeout is passed
    /// along for every set.
    /// </summary>
    private void GroupCommandsByNode(QueryGroup query, ItemList<QueryRunner> runners) {
        ItemList<RedisCommand> commands = query.GetChildren();
        for (int i=0; i<commands.kC(); i++) {
            RedisCommand command = commands.jj(i);
            ItemList<string[]> arguments = command.GetArgumentList();
            for (int i2=0; i2<arguments.kC(); i2++) {
                this.AssignCommand(query.GetTimeout(), command, arguments.jj(i2), runners);
            }
        }
    }

    /// <summary>
    /// Scans with a single shard pass, the mode used for each cluster node and for the main
    /// connection when UseIScan is off.
    /// </summary>
    private string[] ScanTables(int scanDepth, RedisConnection connection) {
        string[] B = ScanTablePatterns(scanDepth, connection, 1);
        return B;
    }

    /// <summary>
    /// For each configured pattern, keys are read with cursor commands until the cursor returns to
    /// "0" or the count limit is hit, and the table name found in each key is stored in
    /// settings.TableCache. A TableScanDepth of zero or below sets splitFlag, which lifts the count
    /// limit. The deadline is Clock.l() plus QueryTimeout when that is positive, else -1, and all
    /// runners of the scan share it. The result is every cached name, not only those found in this
    /// call.
    /// </summary>
    private string[] ScanTablePatterns(int scanDepth, RedisConnection connection, int shardCount) {
        bool splitFlag = settings.TableScanDepth <= 0;
        long timeout = -1;
        if (settings.QueryTimeout > 0) {
            timeout = Clock.l() + settings.QueryTimeout;
        }
        string cursor, tableName;
        int len;
        char[] c;
        string keyPrefix;
        KeyCursor command;
        QueryRunner runner;
        ReadBuffer buffer;
        int count;

        for (int i = 0; i < settings.TablePatterns.Length; i++) {
            // Each pattern restarts at cursor "0". len, from GetPatternOffset, is the position
            // where the table name is expected to begin inside a matching key.
            cursor = "0";
            tableName = settings.TablePatterns[i];
            len = this.GetPatternOffset(tableName);
            c = tableName.ToCharArray();
            keyPrefix = "";
            // A pattern must end in "*". keyPrefix comes from StringHelper.o over the pattern with
            // end index length-2 when the pattern ends in ":*", and length-1 otherwise.
            if (c[tableName.Length-1] == '*') {
                keyPrefix = tableName.Length > 1 && c[tableName.Length-2] == ':' ? StringHelper.o(tableName, 0, tableName.Length-2) : StringHelper.o(tableName, 0, tableName.Length-1);
            } else {
                throw new RedisCommandException("CoreException", "The 'TablePattern' is nonstandard. 'TablePattern' is need '*' at end. ");
            }

            // count restarts for each shard, so the depth limit applies to each shard pass
            // separately. With more than one shard, the shard index is sent as text with each scan
            // command.
            for (int i2 = 0; i2 < shardCount; i2++) {
                count = 0;
                do {
                    if (shardCount > 1) {
                        command = new KeysScanCountCommand("" + i2, tableName, cursor);
                    } else {
                        command = new KeyCursor(tableName, cursor);
                    }

                    // A fresh runner and buffer are made for every cursor step, and the buffer's
                    // segments are cleared once the step is done.
                    runner = new QueryRunner(timeout, connection);
                    runner.AddChild(command);
                    buffer = runner.CreateQueryContext();

                    // Keys are taken while the reply matches and, unless splitFlag is set, while
                    // fewer than scanDepth have been counted. Keys skipped below still count
                    // toward that limit.
                    while (runner.MatchesAll(buffer) && (splitFlag || count < scanDepth)) {
                        count ++ ;
                        string key = runner.GetValues(buffer)[0];

                        // A pattern starting with "*" accepts every key and resets len to 0.
                        // Otherwise a key must begin with keyPrefix or it is skipped.
                        if('*' == c[0]) {
                            // The head of pattern is '*'
                            len = 0;
                        } else if(!(key.Contains(keyPrefix) && keyPrefix.Equals(StringHelper.o(key, 0, keyPrefix.Length)) && key.Length >= keyPrefix.Length)) {
                            // Doesn't match prefix
                            continue;
                        }
                        // Keys without the separator, or with it only at position 0, carry no
                        // table group and are skipped.
                        int separatorIndex = key.LastIndexOf(settings.PatternSeparator);
                        if (separatorIndex <= 0) continue;

                        // The group is everything before the last separator. Normally the name
                        // runs from len up to that separator; when the group is shorter than len,
                        // start moves past the separator and end becomes the key's length. Example
                        // with separator ":" and pattern "user:*" (len 5): key "user:42" has group
                        // "user" of length 4 < 5, so start is 5, end is 7, and the pattern stored
                        // is "user:*".
                        var tableGroupName = StringHelper.o(key, 0, separatorIndex);
                        var start = len;
                        var end = key.LastIndexOf(settings.PatternSeparator);
                        if (tableGroupName.Length < len) {
                            start = tableGroupName.Length + 1;
                            end = key.Length;
                        }

                        var foundTable = StringHelper.o(key, start, end);
                        var pattern = tableGroupName + settings.PatternSeparator + "*";

                        // A name already in the cache, or a group whose pattern is already a value
                        // in DefinedTables, is not added again. New entries are stored under the
                        // upper-cased name, with the original name and the pattern kept in the
                        // TableDefinition.
                        if (settings.TableCache.ContainsKey(foundTable) || settings.DefinedTables.ContainsValue(pattern)) continue;
                        settings.TableCache.x(foundTable.ToUpper(), new TableDefinition(foundTable, pattern));
                    }

                    // The next cursor is read from the command through XC after the step. The
                    // do-while ends when the cursor is "0" or the count limit is reached.
                    cursor = command.XC();
                    buffer.ClearSegments();
                } while(!cursor.Equals("0") && (splitFlag || count < scanDepth));
            }
        }

        return RedisClusterSession.CollectTableNames(settings.TableCache);
    }

    /// <summary>
    /// Chooses the connection for one argument set and appends the set to the runner for that
    /// connection, creating the runner on first use.
    /// </summary>
    private void AssignCommand(long timeout, RedisCommand command, string[] arguments, ItemList<QueryRunner> runners) {
        RedisConnection connection = null;
        int slot = -1;

        // The slot is looked up only in cluster mode; otherwise it stays -1 and the main
        // connection is used. KeyHelper.s receives the command's first argument of this set, or
        // null.
        if(settings.EnableCluster){
            slot = KeyHelper.s(command.GetFirstOrNull(arguments));
        }
        if (slot < 0) {
            connection = mainConnection;
        } else {
            // GetNodeNameForSlot throws for a slot that no range covers, so a routing miss fails
            // here instead of defaulting to the main node.
            string nodeUUID = GetNodeNameForSlot(slot);
            connection = connections.J(nodeUUID);
        }

        QueryRunner runner = null;
        // An existing runner is reused when its GetTotal equals the connection's GetRetryCount,
        // and the first match in creation order wins. Otherwise a new runner with this connection
        // and timeout is appended.
        for (int i=0; i<runners.kC(); i++) {
            if (connection.GetRetryCount() == runners.jj(i).GetTotal()) {
                runner = runners.jj(i);
                break;
            }
        }

        if (runner == null) {
            runner = new QueryRunner(timeout, connection);
            runners.Add(runner);
        }

        runner.AddCommand(command.GetKind(), arguments);
    }

    /// <summary>
    /// Builds a connection without a node id; used for mainConnection and CreateMainNodeClient,
    /// with this session passed in as the last argument.
    /// </summary>
    private RedisConnection CreateConnection(string host, int port) {
        RedisConnection connection = new RedisConnection(host, port, settings, logger, this);
        return connection;
    }

    /// <summary>
    /// Builds a connection tagged with a cluster node id, used for masters and replicas taken from
    /// the slot table.
    /// </summary>
    private RedisConnection CreateNodeConnection(string host, int port, string nodeId) {
        RedisConnection connection = new RedisConnection(host, port, nodeId, settings, logger, this);
        return connection;
    }

    /// <summary>
    /// Rebuilds all three routing tables from the slot table: one SlotRange per entry, a connection
    /// under each entry's node id, and that entry's replicas. The entry whose host (compared
    /// through Yr) and port equal the configured server reuses mainConnection and gets its client
    /// name set to its node id, so no second connection to that node is opened. Every other master
    /// is connected and initialized here, during Connect.
    /// </summary>
    private void BuildNodeMap(ItemList<ClusterNodeInfo> nodeList) {
        this.slotRanges = new ItemList<SlotRange>();
        this.connections = new GroupMap<string, RedisConnection>();
        this.replicaConnections = new GroupMap<string, ItemList<RedisConnection>>();

        for (int i=0; i<nodeList.kC(); i++) {
            ClusterNodeInfo node = nodeList.jj(i);

            SlotRange range = new SlotRange();
            range.SlotStart = node.SlotStart;
            range.SlotEnd = node.SlotEnd;
            range.NodeId = node.NodeId;
            this.slotRanges.Add(range);

            if (ConnectionStringParser.Yr(node.Host, settings.Server) && node.Port == settings.Port) {
                mainConnection.SetClientName(node.NodeId);
                this.connections.x(node.NodeId, mainConnection);
                this.AddReplicaConnections(node);
            } else {
                RedisConnection connection = this.CreateNodeConnection(node.Host, node.Port, node.NodeId);
                connection.SetDataConnection(dataConnection);
                connection.Initialize();
                this.connections.x(node.NodeId, connection);
                this.AddReplicaConnections(node);
            }
        }
    }

    /// <summary>
    /// Replicas are added only when all three parallel lists are present, and index i of
    /// ReplicaHosts, ReplicaPorts and ReplicaIds describes one replica. Each replica is connected
    /// immediately and appended to the list kept under its master's node id; the list is created on
    /// that master's first replica.
    /// </summary>
    private void AddReplicaConnections(ClusterNodeInfo node) {
        if (node.ReplicaHosts == null || node.ReplicaPorts == null || node.ReplicaIds == null) {
            return;
        }

        for (int i=0; i<node.ReplicaHosts.kC(); i++) {
            RedisConnection connection = this.CreateNodeConnection(node.ReplicaHosts.jj(i), node.ReplicaPorts.jj(i), node.ReplicaIds.jj(i));
            connection.SetDataConnection(dataConnection);
            connection.Initialize();
            if (this.replicaConnections.ContainsKey(node.NodeId)) {
                ItemList<RedisConnection> replicas = this.replicaConnections.J(node.NodeId);
                replicas.Add(connection);
            } else {
                ItemList<RedisConnection> replicas = new ItemList<RedisConnection>();
                replicas.Add(connection);
                this.replicaConnections.x(node.NodeId, replicas);
            }
        }
    }

    /// <summary>
    /// Returns the original-case names stored in each TableDefinition, not the upper-cased cache
    /// keys, in the map's key order.
    /// </summary>
    private static string[] CollectTableNames(GroupMap<string, TableDefinition> tables) {
        ItemList<string> names = new ItemList<string>();
        KeyEnumerator keys = tables.ri();
        while (keys.Or()) {
            TableDefinition definition = (TableDefinition) tables.J((string)keys.Ow());
            names.Add(definition.Name);
        }

        string[] B = names.R();
        return B;
    }

    // Calculate the begin index of the table name in the table pattern
    private int GetPatternOffset(string tableName){
        // index ends as the position of the last piece (as cut by YT at the separator) that
        // contains no "*", shifted by one when there are exactly two pieces. If every piece has
        // "*", index stays -1 and the offset is 0.
        int index = -1;
        string[] ps = ConnectionStringParser.YT(tableName, settings.PatternSeparator);
        for (int i = 0; i < ps.Length; i++) {
            if (!ps[i].Contains("*")) {
                index = ps.Length == 2 ? i + 1 : i;
            }
        }

        int offset;
        if (index < 0) {
            offset = 0;
        } else {
            // With pattern "user:*", separator ":" and index 1: the pattern ends in ":*", and
            // LastIndexOf(":", 0) finds nothing at position 0, so offset = 6 + (-1) - 1 = 4. Since
            // 4 is not below 1 the loop ends, and the final increment gives 5, the position right
            // after "user:".
            offset = 0; char[] c;
            while (offset < index) {
                c = tableName.ToCharArray();
                if (c[tableName.Length-1] == '*') {
                    if (c[tableName.Length-2] == ':'){
                        offset = tableName.Length + tableName.LastIndexOf(settings.PatternSeparator, offset) - 1;
                    } else {
                        offset = tableName.Length + tableName.LastIndexOf(settings.PatternSeparator, offset);
                    }

                    continue;
                }

                offset = tableName.Length;
            }
            offset = offset + 1;
        }

        return offset;
    }

    /// <summary>
    /// Only a DataConnection instance is accepted, and it is used through its IRedisConnection
    /// interface; any other data connection type raises a RedisCommandException.
    /// </summary>
    private RedisClient GetClient(){
        IRedisConnection redisConnection = null;

        if (dataConnection is DataConnection) {
            redisConnection = (IRedisConnection)dataConnection;
        } else {
            throw new RedisCommandException("RedisConnection", "Could not get invaild connection object");
        }

        RedisClient _ = redisConnection.G();
        return _;
    }

    /// <summary>
    /// Maps the sampled value type name, compared through Yr, to a type code. boolean, date,
    /// datetime, double and integer each get their own code, while currency and any unknown name
    /// keep the default 16. The code drives both the type details from client.s and the
    /// SystemDataType entry added to properties, and every other flag of the column is false.
    /// </summary>
    private ColumnInfo CreateColumn(int ordinal, string catalog, string schema, string columnName, string valueType, string table, string baseTable, KeyIndex properties, RedisClient client) {
        int typeCode = 16;
        if (ConnectionStringParser.Yr(valueType, "boolean")) {
            typeCode = 3;
        } else if (ConnectionStringParser.Yr(valueType, "currency")) {
            typeCode = 16;
        } else if (ConnectionStringParser.Yr(valueType, "date")) {
            typeCode = 5;
        } else if (ConnectionStringParser.Yr(valueType, "datetime")) {
            typeCode = 6;
        } else if (ConnectionStringParser.Yr(valueType, "double")) {
            typeCode = 8;
        } else if (ConnectionStringParser.Yr(valueType, "integer")) {
            typeCode = 11;
        }

        var dataType = client.s(typeCode, null, null, null);
        properties.x("SystemDataType", DataTypeNames.o(typeCode));

        var column = new ColumnInfo(ordinal, catalog, schema, table, baseTable, columnName, columnName, typeCode,
                dataType.ColumnSize, dataType.Precision, dataType.Scale,
                false, false, false, false, false, false, false, "", "", properties);

        return column;
    }

    /// <summary>
    /// Samples up to RowScanDepth rows of the table through a generated SELECT, routes and runs it
    /// like any query, and turns each distinct key seen in the replies into a column, with a
    /// RedisKey column first.
    /// </summary>
    private ColumnInfo[] DiscoverColumns(string catalog, string schema, string table, RedisClient client) {
        long timeout = -1;
        if (settings.QueryTimeout > 0) {
            timeout = Clock.l() + settings.QueryTimeout;
        }

        // The table name is wrapped in brackets inside the SQL text, which is then parsed and
        // translated with the session settings.
        string query = "SELECT * FROM [" + table + "] LIMIT " + settings.RowScanDepth;
        QueryGroup group = new QueryGroup(timeout, this.GetSettings());
        var translator = QueryTranslator.Create(SqlParser.Parse(query), null, settings);
        translator.BuildCriteria(null);

        ItemList<string> keysFromCond = null;
        ItemList<string> keysName = translator.GetKeyColumns(null);
        // When the translator reports key columns, their keys are collected by one KeyScanner per
        // key column, bounded by the query's limit. Otherwise the translator's table names serve
        // as the keys to read.
        if (keysName != null && keysName.kC() > 0) {
            keysFromCond = new ItemList<string>();

            for (int i=0; i<keysName.kC(); i++) {
                var keyValue = new KeyScanner(translator.GetLimit(), timeout, keysName.jj(i), this);
                var columnKeyValues = keyValue.ScanKeys();
                keysFromCond.s(columnKeyValues);
            }
        } else {
            keysFromCond = translator.GetTableNames(null);
        }

        // ClusterKeyRouter works out ranges for the collected keys before the clauses are applied.
        // Dispatch then splits the group per connection, as for any query.
        var rangeMap = new ClusterKeyRouter(timeout, this);
        var ranges = rangeMap.Route(keysFromCond);

        translator.ApplyClauses(group, keysFromCond, ranges, null);

        var executor = this.Dispatch(group);

        // The ColumnInfo array.
        ItemList<ColumnInfo> columns = new ItemList<ColumnInfo>();

        RowBuffer rowBuffer = new RowBuffer();
        rowBuffer.J(settings.IgnoreTypes);
        RowWriter columnIndexes = new RowWriter(rowBuffer);

        // key: splited ColumnName.
        // value: source column name, source column type
        GroupMap<string, RedisClusterSession.SourceColumn> hashMap = new GroupMap<string, RedisClusterSession.SourceColumn>();
        // The executor is walked one command at a time: every reply available now is read, then
        // Advance moves on. Each reply yields a column name from its key arguments, and commands
        // outside categories 2 and 6 get the "ValueIndex" prefix. hashMap keeps the unprefixed
        // name and the value type for the metadata built below.
        while (!executor.HasReachedEnd()) {
            while (executor.TryExecute()) {
                var keys = executor.ReadKeys();
                var command = executor.CurrentCommand();
                var columnName = command.GetKeyFromArgs(keys);

                var sourceColumn = columnName;
                if (command.GetCategory() != 2 && command.GetCategory() != 6) {  // Hash and Set type don't has 'ValueIndex'.
                    columnName = "ValueIndex" + command.GetKeyFromArgs(keys);
                }

                hashMap.x(columnName, new RedisClusterSession.SourceColumn(sourceColumn, command.GetValueTypeName()));

                var valueIndex = command.GetFirstArgument(keys);
                columnIndexes.n(columnName, valueIndex);

                // ZSet's have 'ValueScore'
                if (command.GetCategory() == 5) {
                    columnName = "ValueScore" + sourceColumn;
                    valueIndex = command.GetValueTypeFor(keys);
                    columnIndexes.n(columnName, valueIndex);

                    hashMap.x(columnName, new RedisClusterSession.SourceColumn(sourceColumn, command.GetValueTypeName()));
                }
            }

            executor.Advance();
        }

        // Ordinal 0 goes to the RedisKey column. Sampled columns take ordinals from 1 upward, in
        // the order columnIndexes.s returns them.
        int index = 0;

        // Add RedisKey.
        ItemList<string> keyProperties = new ItemList<string>(); keyProperties.Add("DataTypeName"); keyProperties.Add("string");

        ResultDataType keyType = client.s(0x10, null, null, null);
        columns.Add(new ColumnInfo(
            index++, catalog, schema, table, "RedisKey", 0x10, 0,
            keyType.ColumnSize, keyType.Precision, keyType.Scale,
            false, false, false, false, false, true,
            false, "", "", keyProperties));

        GroupMap<string, KeyMetadata> products = columnIndexes.s();
        KeyEnumerator iterator = products.ri();
        while (iterator.Or()) {
            string columnKey = (string)iterator.Ow();
            KeyMetadata keyMetadata = products.J(columnKey);
            var valueType = keyMetadata.v();

            // Add splited Columns.
            KeyIndex metadata = null;
            // Only names recorded in hashMap get metadata. A name starting with "ValueScore" whose
            // source is typed "ZSet" is flagged IsScore, and every entry carries its source column
            // name and type.
            if (hashMap.ContainsKey(columnKey)) {
                metadata = new KeyIndex();
                SourceColumn source = hashMap.J(columnKey);
                if (ConnectionStringParser.Yr(source.ColumnType, "ZSet") && columnKey.StartsWith("ValueScore")) {
                    metadata.x("IsScore", "True");
                }

                metadata.x("SourceColumnType", source.ColumnType);
                metadata.x("SourceColumnName", source.ColumnName);
            }

            columns.Add(CreateColumn(index, catalog, schema, columnKey, valueType, table, table, metadata, client));
            index++;
        }

        ColumnInfo[] result = columns.R();
        return QueryUtil.SortKeyColumns(true, result);
    }

    /// <summary>
    /// Used for tables found neither among the defined nor among the scanned tables. Returns the
    /// same five columns every time: RedisKey, ValueIndex, Value, RedisType and ValueScore, with
    /// ordinals 0 to 4. All use type code 0x10 except ValueScore, which takes 0x8 along with that
    /// type's size, precision and scale.
    /// </summary>
    private ColumnInfo[] GetDefaultColumns(string catalog, string schema, string table, RedisClient client) {
        var stringType = client.s(0x10, null, null, null);
        var doubleType = client.s((int)0x8, null, null, null);

        ColumnInfo[] columns = new ColumnInfo[5];

        ItemList<string> keyProperties = new ItemList<string>(); keyProperties.Add("DataTypeName"); keyProperties.Add(DataTypeNames.o(0x10));
        columns[0] = new ColumnInfo(0, catalog , schema, table, "RedisKey", (int)0x10, 0,
                stringType.ColumnSize, stringType.Precision, stringType.Scale,
                false, false, false, false, false, true, false, "", "", keyProperties);

        ItemList<string> indexProperties = new ItemList<string>(); indexProperties.Add("DataTypeName"); indexProperties.Add(DataTypeNames.o(0x10));
        columns[1] = new ColumnInfo(1, catalog , schema, table, "ValueIndex", 0x10, 0,
                stringType.ColumnSize, stringType.Precision, stringType.Scale,
                false, false, false, true, false, false, false, "", "", indexProperties);

        ItemList<string> valueProperties = new ItemList<string>(); valueProperties.Add("DataTypeName"); valueProperties.Add(DataTypeNames.o(0x10));
        columns[2] = new ColumnInfo(2, catalog , schema, table, "Value", 0x10, 0,
                stringType.ColumnSize, stringType.Precision, stringType.Scale,
                false, false, false, false, false, false, false, "", "", valueProperties);

        ItemList<string> typeProperties = new ItemList<string>(); typeProperties.Add("DataTypeName"); typeProperties.Add(DataTypeNames.o(0x10));
        columns[3] = new ColumnInfo(3, catalog , schema, table, "RedisType", 0x10, 0,
                stringType.ColumnSize, stringType.Precision, stringType.Scale,
                false, false, false, false, false, false, false, "", "", typeProperties);

        ItemList<string> scoreProperties = new ItemList<string>(); scoreProperties.Add("DataTypeName"); scoreProperties.Add(DataTypeNames.o(0x10));
        columns[4] = new ColumnInfo(4, catalog , schema, table, "ValueScore", (int)0x8, 0,
                doubleType.ColumnSize, doubleType.Precision, doubleType.Scale,
                false, false, false, true, false, false, false, "", "", scoreProperties);

        return columns;
    }

    /**
     * Integer reply callback; not used.
     * @hide
     */
    public void OnIntegerReply(int value, string message){}

    /**
     * Bulk reply callback; not used.
     * @hide
     */
    public void OnBulkReply(string value, int length, string message){}

    /**
     * Binary reply callback; not used.
     * @hide
     */
    public void OnBinaryReply(byte[] data, bool last){}

    /**
     * Error reply callback, marks the session as disconnected.
     * @hide
     */
    public void OnErrorReply(int code, string message){
        // Connections are created with this session as an argument, and an error reply marks the
        // whole session disconnected until Connect runs again.
        this.connected = false;
    }


    /**
     * Status reply callback; not used.
     * @hide
     */
    public void OnStatusReply(int code, string message){}

    /**
     * Null reply callback; not used.
     * @hide
     */
    public void OnNullReply(){}

    /**
     * Array reply callback; not used.
     * @hide
     */
    public void OnArrayReply(byte[] data, string message, string table, string key, bool[] flags){}

    /**
     * Simple reply callback; not used.
     * @hide
     */
    public void OnSimpleReply(string value){}

    /// <summary>
    /// Pairs the name of the key a sampled column came from with that key's value type name, as
    /// recorded by DiscoverColumns for the column metadata.
    /// </summary>
    private sealed class SourceColumn {
        public readonly string ColumnName, ColumnType;
        public SourceColumn(string columnName, string columnType) {
            this.ColumnType = columnType;
            this.ColumnName = columnName;
        }
    }
}

/** The cluster node description. */
internal sealed class ClusterNodeInfo {
    /** The start slot number. */
    public short SlotStart;
    /** The end slot number. */
    public short SlotEnd;
    /** The uuid of the node. */
    public string NodeId;
    /** The host addr of the node. */
    public string Host;
    /** The port of the node. */
    public int Port;
    /** The uuid list of slave nodes. */
    public ItemList<string> ReplicaIds;
    /** The host list of slave nodes. */
    public ItemList<string> ReplicaHosts;
    /** The port list of slave nodes. */
    public ItemList<int> ReplicaPorts;

    /** The constructor */
    public ClusterNodeInfo() {

    }
}

/** The cluster slot description. */
internal sealed class SlotRange {
    /** The start slot number.*/
    public short SlotStart;
    /** The end slot number.*/
    public short SlotEnd;
    /** The uuid of the node.*/
    public string NodeId;

    /** The constructor */
    public SlotRange() {

    }
}

}
