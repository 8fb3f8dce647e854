/*
 * Wraps one server connection. Open builds transport options from the shared CommandContext, opens
 * the transport, attaches the response dispatcher and reads the server version into the context.
 * Send, IsOpen and Close all act on the transport that Open builds, so Open must run first.
 * Authenticate keeps a list of databases already authenticated on this connection, so a recorded
 * database is not authenticated again. The logging helpers prefix every message with the
 * connection id.
 */
using System;

using EvdeFen.Sql;using MongoSqlBridge;

namespace MongoSqlBridge
{
    internal sealed class MongoConnection : MongoConnectionBase, IChannel
    {
        /// <summary>
        /// Databases that authenticated successfully, or the configured auth database in their
        /// place; entries are matched with StringHelper.lH.
        /// </summary>
        private ItemList<string> authenticatedDatabases;
        private ConnectionOptionsBuilder transport;
        private ILogger logger;
        private int requestCounter;

        /// <summary>
        /// Created once here and passed to the transport in Open, so GetStateTracker always returns
        /// the same instance.
        /// </summary>
        private readonly ResponseDispatcher dispatcher;
        private readonly CommandContext context;
        private readonly string connectionId;
        private IDataConnection dataConnection;

        public MongoConnection(IDataConnection dataConnection, ILogger logger, CommandContext context, string connectionId)
        {
            this.context = context;

            authenticatedDatabases = new ItemList<string>();
            requestCounter = 0;

            dispatcher = new ResponseDispatcher();

            this.connectionId = connectionId;
            this.logger = logger;

            this.dataConnection = dataConnection;
        }

        /// <summary>
        /// Rebuilds the options from scratch on each call, so a second Open starts from a fresh
        /// ConnectionOptionsBuilder rather than reusing earlier settings.
        /// </summary>
        private void ConfigureTransport()
        {
            transport = new ConnectionOptionsBuilder(context.t, context.Y);

            if (context.V)
            {
                transport.k(true);
                transport.W(context.kt);
                transport.d(context.X);
                transport.v(context.kk);
                // The value from context.kW is passed only when context.z is empty or equals
                // "Password" under StringHelper.lH.
                if (StringHelper.fg(context.z) || StringHelper.lH("Password", context.z))
                {
                    transport.b(context.kW);
                }
                transport.F(context.kR);

                if (context.a >= 5)
                {
                    transport.uM();
                }

                if (!StringHelper.fg(context.kd) && StringHelper.lH("PUBLIC_KEY", context.z))
                {
                    transport.Xg(context.dpy, context.kd, context.kY, context.kv);
                }

                if (!StringHelper.fg(context.z))
                {
                    transport.G(context.z);
                }
            }

            if (dataConnection != null)
            {
                transport.t(dataConnection);
            }

            if (!context.V)
            {
                transport.n("ReduceMemoryAllocation=true");
            }

            transport.c(false);
            transport.l(context.J);

            // When context.dpe is set, the mode is "EXPLICIT" and the extra calls below run.
            // Otherwise the mode is "NONE" and none of them run.
            if (context.dpe)
            {
                if (!StringHelper.fg(context.k))
                {
                    transport.Xf(context.b, context.k, context.dpf, context.R);
                }
                transport.I(context.dpg);
                transport.m("EXPLICIT");

                if (context.a >= 5)
                {
                    transport.uC();
                }
            }
            else
            {
                transport.m("NONE");
            }

            // Settings in this block apply only when context.dph is non-empty. The optional
            // context.v pair is added only when context.v is also set.
            if (!StringHelper.fg(context.dph))
            {
                transport.x(context.dph);
                transport.z(context.P);

                if (!StringHelper.fg(context.v))
                {
                    transport.kt(context.v);
                    transport.kk(context.dpi);
                }

                // Maps the type name to a number: "none" gives 0, "tunnel" 1, "socks4" 2 and
                // "socks5" 3. Any other name sets no value.
                var proxyType = context.F;
                if (StringSlicer.F(proxyType, "none"))
                {
                    transport.kW(0);
                }
                else if (StringSlicer.F(proxyType, "tunnel"))
                {
                    transport.kW(1);
                }
                else if (StringSlicer.F(proxyType, "socks4"))
                {
                    transport.kW(2);
                }
                else if (StringSlicer.F(proxyType, "socks5"))
                {
                    transport.kW(3);
                }
            }

            transport.S(connectionId);
            transport.q(logger);
        }

        public void Open()
        {
            ConfigureTransport();

            // If the transport is not open after configuration, kR(true) and the feature-specific
            // calls are made, then the state is checked again and a failure throws.
            if (!transport.uZ())
            {
                transport.kR(true);

                if (context.V)
                {
                    transport.VX();
                }

                if (context.dpe)
                {
                    transport.Vo();
                }

                if (!transport.uZ())
                {
                    throw ExceptionFactory.y("open", "The connection fails.");
                }
            }

            // The dispatcher is attached before the first command, buildinfo in LoadServerVersion,
            // is sent through this connection.
            transport.h(dispatcher);

            try
            {
                LoadServerVersion();
            }
            catch (NotFoundException e)
            {
                // LoadServerVersion turns a failed buildinfo command into NotFoundException. When
                // the text from e.oo() mentions "readHeader", the rethrown error adds a hint to
                // enable SSL; any other failure passes through unchanged.
                if (StringHelper.lq("readHeader", e.oo()))
                {
                    throw ExceptionFactory.y(null, "{0} Please try enabling SSL by setting UseSSL=True.", e.oR());
                }
                else
                {
                    throw;
                }
            }
        }

        public void Close()
        {
            // Does nothing if Open never built a transport or if the transport is already closed.
            if (transport != null)
            {
                if (transport.uZ())
                {
                    transport.VR();
                }
            }
        }

        public void Log(string message, int level)
        {
            var source = "[Connection: " + connectionId + "]";

            // Messages are dropped silently when no logger was given.
            if (logger != null)
            {
                logger.Log(level, source, message);
            }
        }

        public int NextRequestId()
        {
            int id;

            // Post-increment, so the caller gets the old value. When the counter reaches
            // int.MaxValue it goes back to 0, so ids run from 0 to int.MaxValue - 1. For example,
            // with the counter at int.MaxValue - 1, that value is returned and the next call
            // returns 0.
            id = requestCounter++;

            if (requestCounter == int.MaxValue)
            {
                requestCounter = 0;
            }

            var result = id;
            return result;
        }

        public void Send(byte[] message)
        {
            // Throws rather than queuing when the transport is closed. The transport must exist,
            // so Open must have run.
            if (transport.uZ())
            {
                transport.e(message);
            }
            else
            {
                throw ExceptionFactory.y("sendMessage", "The connection is not opened.");
            }
        }

        public ResponseDispatcher GetStateTracker()
        {
            var result = dispatcher;
            return result;
        }

        private void LoadServerVersion()
        {
            string database;
            DocumentListReader reply;
            string version;

            // Picks the database for buildinfo: context.p if set, otherwise context.S, and
            // MessageFactory.V when both are empty.
            if (StringHelper.fg(context.p))
            {
                database = context.S;
            }
            else
            {
                database = context.p;
            }

            if (StringHelper.fg(database))
            {
                database = MessageFactory.V;
            }

            reply = null;

            try
            {
                reply = new CommandFactory(this).RunCommand("buildinfo", new object[] { database });
            }
            catch (Exception ex)
            {
                throw new NotFoundException(null, StringHelper.cj(ex), ex);
            }

            // Reads the "version" field of the first returned element. When it is null, context.f
            // keeps its previous value and nothing is logged.
            var element = reply.t().EE(0);

            string[] names = { "version" };
            string[] aliases = { "version" };
            var selector = ColumnSelector.r(names, aliases);
            version = (string)ColumnBinder.W<ResponseElement>(RowHelpers.v(element, selector), "version").v;
            if (version != null)
            {
                context.f = new ServerFeature(version);
                Log(ExceptionFactory.y("The MongoDB server version is {0}.", new object[] { version }), 2);
            }
        }

        private bool IsAuthenticated(string database)
        {
            bool found = false;

            for (int index = 0; index < authenticatedDatabases.AK(); index++)
            {
                if (StringHelper.lH(authenticatedDatabases.EE(index), database))
                {
                    found = true;
                    break;
                }
            }

            bool result = found;
            return result;
        }

        public void Authenticate(string database)
        {
            string authDatabase;

            // Skips authentication entirely when context.n is empty, unless context.l is "X509".
            if (StringHelper.fg(context.n) && !StringHelper.lH("X509", context.l))
            {
                return;
            }

            if (!IsAuthenticated(database))
            {
                // When context.p is set, credentials are checked against that database instead of
                // the requested one, and that name is the one recorded. Example with context.p
                // "admin": Authenticate("sales") authenticates and records "admin"; a later
                // Authenticate("hr") finds "admin" already recorded and returns at once.
                if (StringHelper.fg(context.p))
                {
                    authDatabase = database;
                }
                else
                {
                    authDatabase = context.p;

                    if (IsAuthenticated(authDatabase))
                    {
                        return;
                    }
                }

                // context.l selects the authenticator. On failure, the text gathered in errors is
                // logged at level 1 and put into the exception along with the requested database
                // name.
                var authenticator = Authenticator.d(this, context.l);

                var errors = new ScriptWriter();
                var succeeded = authenticator.YR(authDatabase, errors);
                if (succeeded)
                {
                    authenticatedDatabases.Add(authDatabase);
                }
                else
                {
                    Log(errors.ToString(), 1);
                    throw ExceptionFactory.y("authDatabase", "Failed to authenticate database '{0}', {1}.", database, errors.ToString());
                }
            }
        }

        public CommandContext GetSettings()
        {
            var result = context;
            return result;
        }

        public IDataConnection GetDataConnection()
        {
            var result = dataConnection;
            return result;
        }

        /// <summary>
        /// Each of the three query-logging helpers builds one line from its arguments and logs it
        /// at level 3.
        /// </summary>
        public void LogQueryRequest(int requestId, string database, string collection, bool slaveOk, int numberToSkip, int numberToReturn)
        {
            var writer = new ScriptWriter();
            writer.gZ("Query Request: ")
                .gZ("RequestID: " + requestId + ", ")
                .gZ("DataBase: " + database + ", ")
                .gZ("Collection: " + collection + ", ")
                .gZ("SlaveOK: " + slaveOk + ", ")
                .gZ("NumberToSkip: " + numberToSkip + ", ")
                .gZ("numberToReturn: " + numberToReturn);
            Log(writer.ToString(), 3);
        }

        public void LogQueryMoreRequest(int requestId, string database, string collection, long cursorId, int numberToReturn)
        {
            var writer = new ScriptWriter();
            writer.gZ("Query Request More: ")
                .gZ("RequestID: " + requestId + ", ")
                .gZ("DataBase: " + database + ", ")
                .gZ("Collection: " + collection + ", ")
                .gZ("CursorID: " + cursorId + ", ")
                .gZ("NumberToReturn: " + numberToReturn);
            Log(writer.ToString(), 3);
        }

        public void LogQueryResponse(int requestId, int responseId, long cursorId, int numberReturned)
        {
            var writer = new ScriptWriter();
            writer.gZ("Query Response: ")
                .gZ("RequestId: " + requestId + ", ")
                .gZ("ResponseID: " + responseId + ", ")
                .gZ("CursorID: " + cursorId + ", ")
                .gZ("NumberReturned: " + numberReturned);
            Log(writer.ToString(), 3);
        }

        public bool IsOpen()
        {
            // Requires Open to have built the transport.
            var result = transport.uZ();
            return result;
        }
    }
}
