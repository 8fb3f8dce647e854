/*
 * Carries the connection, state store, parser and page provider that a query run works with. The
 * IRequestContext constructor reads all four through Wr using fixed keys. The empty constructor
 * leaves them null, and only the parser and connection have setters, so on that path the state
 * store and page provider stay null.
 */
namespace ShopifyConnector
{
    internal class QueryContext
    {
        private EvdeFen.Sql.IDataConnection connection;
        private ResultSet stateStore;
        private IRequestContext context;
        private EvdeFen.Sql.SqlParser parser;
        private PageProvider pageProvider;
        public QueryContext()
        {
        }
        public QueryContext(IRequestContext context)
        {
            this.context = context;
            connection = ((EvdeFen.Sql.IDataConnection)(this.context.Wr("connection")));
            stateStore = ((ResultSet)(this.context.Wr("statestore")));
            parser = ((EvdeFen.Sql.SqlParser)(this.context.Wr("query")));
            pageProvider = ((PageProvider)(this.context.Wr("pageprovider")));
        }
        public EvdeFen.Sql.IDataConnection GetConnection()
        {
            EvdeFen.Sql.IDataConnection result = connection;
            return result;
        }
        public void SetConnection(EvdeFen.Sql.IDataConnection connection)
        {
            this.connection = connection;
        }
        public ResultSet GetStateStore()
        {
            ResultSet result = stateStore;
            return result;
        }
        public EvdeFen.Sql.SqlParser GetParser()
        {
            EvdeFen.Sql.SqlParser result = this.parser;
            return result;
        }
        public void SetParser(EvdeFen.Sql.SqlParser parser)
        {
            this.parser = parser;
        }
        public PageProvider GetPageProvider()
        {
            PageProvider result = pageProvider;
            return result;
        }
        /// <summary>
        /// Delegates to the connection, so it throws NullReferenceException while no connection is
        /// set.
        /// </summary>
        public EvdeFen.Sql.ILogger GetLogger()
        {
            EvdeFen.Sql.ILogger result = connection.GetLogger();
            return result;
        }
    }
}
