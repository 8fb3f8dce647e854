/*
 * Exposes one or more syndication feeds as a read-only data connection. Configuration comes first:
 * ConfigureConnection reads the connection string into fields and tries each URL. Open then loads
 * every URL's document with one loader and one feed parser and gathers all items into one list.
 * Commands and readers read that list through List, and GetSchemaDataTable derives the column
 * layout from it. The document loader factory lives in static FactoryStore state, which Open sets
 * and Close clears, so it is shared by every connection in the process.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.Rss.Interfaces;
using Syrilix.Rss.ObjectCreation;
using Syrilix.Rss.RSS;
using Syrilix.Web;

namespace Syrilix.Rss
{
    /// <summary>
    /// Class to hold the RSS connection settings and provide
    /// the feed content as list
    /// </summary>
    internal sealed class DataConnection : BaseDataConnection
    {
        #region Fields
        /// <summary>
        /// Optional label written into each item's "source" field; when empty, no such field is
        /// added.
        /// </summary>
        private string _feedSource;
        private List<RssItem> _list;
        /// <summary>
        /// Set by ConfigureConnection; never empty, because a blank "Url" value still yields one
        /// empty entry.
        /// </summary>
        private IEnumerable<string> _rssUrls;
        private IHttpWebRequestAuthentication _authentication;
        private FeedType _feedType;
        private IFeedParser _feedParser;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the list.
        /// </summary>
        /// <value>The list.</value>
        internal IList<RssItem> List
        {
            get
            {
                // Before the first Open the list is null, so reading it throws; after Close it is
                // null again and the same check applies once the state is no longer Open.
                if ((_list == null) && (this.State != ConnectionState.Open))
                {
                    throw new InvalidOperationException("Connection is not opened yet.");
                }
                return _list;
            }
        }

        /// <summary>
        /// Gets the data source.
        /// </summary>
        /// <value>The data source.</value>
        public override string DataSource
        {
            // Reports only the first configured URL, even when several feeds are combined.
            get { return _rssUrls.ElementAt(0); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Closes the connection and releases the loaded feed items.
        /// </summary>
        public override void Close()
        {
            _list = null;
            // Clears the static factory that every connection shares, not a per-connection copy.
            FactoryStore.Factory = null;
            _feedParser = null;
            base.Close();
        }

        /// <summary>
        /// Opens the connection and loads the items of all configured feeds.
        /// </summary>
        public override void Open()
        {
            // The factory must be set before CreateDocumentLoader below reads it back from the
            // store.
            FactoryStore.Factory = new DocumentLoaderFactory();
            // A single parser handles every URL, so items from all feeds share one set of column
            // names and ordinals.
            _feedParser = FactoryStore.CreateFeedParser(_feedType);
            var documentLoader = FactoryStore.Factory.CreateDocumentLoader();
            _list = new List<RssItem>();
            foreach (string url in _rssUrls)
            {
                XDocument document = documentLoader.Load(url, _authentication);
                var newItems = _feedParser.ParseFeedDocument(document, _feedSource);
                _list.AddRange(newItems);
            }
            // The state becomes Open only after every feed has loaded; a failed load throws before
            // this, and the base Open is not reached.
            base.Open();
        }

        /// <summary>
        /// Gets the schema data table.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.InvalidOperationException">Current connection state is not open</exception>
        public DataTable GetSchemaDataTable()
        {
            var table = new DataTable("RssSchema");
            if (State != ConnectionState.Open)
            {
                throw new InvalidOperationException("Current connection state is not open");
            }

            // Columns come from the first item's fields in the order they were added, with the
            // three date field names typed as DateTime.
            if (_list.Count > 0)
            {
                foreach (var field in _list.First().Fields)
                {
                    if (field.Key == "pubDate" || field.Key == "published" || field.Key == "date")
                        table.Columns.Add(field.Key, typeof(DateTime));
                    else
                        table.Columns.Add(field.Key);
                }

                return table;
            }
            // With no items, a fixed set of six column names is used instead.
            table.Columns.Add("Link");
            table.Columns.Add("Title");
            table.Columns.Add("Content");
            table.Columns.Add("PublishDate", typeof(DateTime));
            table.Columns.Add("FeedType");
            table.Columns.Add("Guid");

            return table;
        }

        /// <summary>
        /// Configures the connection.
        /// </summary>
        /// <param name="parser">The parser.</param>
        protected override void ConfigureConnection(ConnectionStringParser parser)
        {
            _authentication = ProviderAuthenticationFactory.GetWebRequestAuthentication(parser);

            var urlParser = new UrlListParser(parser.GetValue("Url"));
            _rssUrls = urlParser.Urls;

            var feed = parser.GetValue("FeedType", "RSS");
            // Matching ignores case, so "atom" selects FeedType.Atom; a name that is not a
            // FeedType member makes Enum.Parse throw.
            _feedType = (FeedType)Enum.Parse(typeof(FeedType), feed, true);
            _feedSource = parser.GetValue("FeedSource", string.Empty);

            foreach (string s in _rssUrls)
            {
                CheckFeedConnection(s);
            }
        }

        private static void CheckFeedConnection(string url)
        {
            try
            {
                // WebRequest.Create builds a request object for the URL's scheme without sending
                // it, so this step throws for malformed URLs or schemes that have no registered
                // handler.
                WebRequest.Create(url);
            }
            catch (Exception ex)
            {
                throw new InvalidConnectionStringException(string.Format("The connection to '{0}' could not be established: {1}",url,ex.Message),ex);
            }
        }

        /// <summary>
        /// Creates the command internal.
        /// </summary>
        /// <returns></returns>
        protected override DbCommand CreateCommandInternal()
        {
            return new ReadCommand();
        }

        #endregion
    }
}
