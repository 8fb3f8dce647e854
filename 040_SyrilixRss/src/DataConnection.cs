/*
 * Reads one or more feed URLs from connection-string settings, downloads and parses each into
 * RssItem rows, and keeps the rows in memory for commands and readers. ConfigureConnection reads
 * the Url, FeedType and FeedSource settings. Open then puts a loader factory into the static
 * FactoryStore, builds one parser for the chosen feed type, and appends every URL's items to a
 * single list. The list, and the schema derived from it, are available only while the connection
 * is open. Close drops the list, the parser and the shared factory.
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
  public sealed class DataConnection : BaseDataConnection
  {
    #region Member-vars

    private IHttpWebRequestAuthentication _authentication;
    private IFeedParser _feedParser;
    /// <summary>
    /// When non-empty, this value is written into a source field on every parsed item.
    /// </summary>
    private string _feedSource;
    /// <summary>
    /// Set in ConfigureConnection, and decides which parser Open creates.
    /// </summary>
    private FeedType _feedType;
    private List<RssItem> _list;
    /// <summary>
    /// Set only by ConfigureConnection, so Open and DataSource depend on it having run first.
    /// </summary>
    private IEnumerable<string> _rssUrls;

    #endregion

    #region Properties/Indexer-implementations

    internal IList<RssItem> List
    {
      get
      {
        // Before Open the list is null, so callers get this exception instead of a null list.
        if (_list == null && State != ConnectionState.Open)
        {
          throw new InvalidOperationException("Connection is not opened yet.");
        }
        return _list;
      }
    }

    public override string DataSource
    {
      // Reports only the first configured URL, even when several feeds are combined.
      get { return _rssUrls.ElementAt(0); }
    }

    #endregion Properties/Indexer-implementations
    
    #region Other connection methods

    /// <summary>
    ///   Returns schema information of the data source of this <see cref="DbConnection"/>.
    /// </summary>
    public DataTable GetSchemaDataTable()
    {
      var dataTable = new DataTable("RssSchema");
      if (State != ConnectionState.Open)
      {
        throw new InvalidOperationException("Current connection state is not open");
      }

      // Columns come from the first item's field names only, so a field that appears only in later
      // items gets no schema column.
      if (_list.Count > 0)
      {
        foreach (var pair in _list[0].Fields)
        {
          // These are the three names BaseParser tries to convert to DateTime, so their columns
          // are typed DateTime.
          if (pair.Key == "pubDate" || pair.Key == "published" || pair.Key == "date")
            dataTable.Columns.Add(pair.Key, typeof (DateTime));
          else
            dataTable.Columns.Add(pair.Key);
        }
        return dataTable;
      }

      // With no items, a fixed fallback set of columns is returned instead.
      dataTable.Columns.Add("Link");
      dataTable.Columns.Add("Title");
      dataTable.Columns.Add("Content");
      dataTable.Columns.Add("PublishDate", typeof (DateTime));
      dataTable.Columns.Add("FeedType");
      dataTable.Columns.Add("Guid");
      return dataTable;
    }

    #endregion Other connection methods

    #region Public interfaces

    /// <summary>
    ///   Closes the <see cref="DbConnection"/> object.
    /// </summary>
    public override void Close()
    {
      // Dropping the list makes the List property throw again once the base close has run.
      _list = null;
      // FactoryStore.Factory is static, so this clears it for every user of the store.
      FactoryStore.Factory = null;
      _feedParser = null;
      base.Close();
    }

    /// <summary>
    ///   Opens a database connection with the property settings specified by the <see cref="DbConnection.ConnectionString" />.
    /// </summary>
    public override void Open()
    {
      // The factory must be set here, before CreateDocumentLoader is called through it two lines
      // below.
      FactoryStore.Factory = new DocumentLoaderFactory();
      // One parser serves every URL, so its column indexes grow across all the feeds, and all
      // items share them.
      _feedParser = FactoryStore.CreateFeedParser(_feedType);

      IDocumentLoader documentLoader = FactoryStore.Factory.CreateDocumentLoader();

      _list = new List<RssItem>();
      // Feeds load in URL order and their items are appended, so the first feed's items come
      // first.
      foreach (var rssUrl in _rssUrls)
      {
        XDocument document = documentLoader.Load(rssUrl,_authentication);
        IList<RssItem> itemlist = _feedParser.ParseFeedDocument(document,_feedSource);
        _list.AddRange(itemlist);
      }
      // Reached only after every feed has loaded and parsed; an exception from any URL skips the
      // base open step.
      base.Open();
    }

    #endregion Public interfaces

    #region Non-public interfaces

    protected override void ConfigureConnection(ConnectionStringParser parser)
    {
      // Authentication comes from the same parsed connection string and is passed to every
      // document load.
      _authentication = ProviderAuthenticationFactory.GetWebRequestAuthentication(parser);
      var list = new UrlListParser(parser.GetValue("Url"));
      _rssUrls = list.Urls;

      // FeedType defaults to RSS and is matched case-insensitively, e.g. atom selects
      // FeedType.Atom; an unknown name makes Enum.Parse throw ArgumentException.
      string feedTypeString = parser.GetValue("FeedType", FeedType.RSS.ToString());
      _feedType = (FeedType)Enum.Parse(typeof (FeedType), feedTypeString, true);

      _feedSource = parser.GetValue("FeedSource", string.Empty);

      // Each URL is checked here, so a malformed one fails when the connection string is applied
      // rather than at Open.
      foreach (var rssUrl in _rssUrls)
      {
        CheckFeedConnection(rssUrl);
      }
    }

    private static void CheckFeedConnection(string url)
    {
      try
      {
        // Creating the request sends nothing. It throws for a malformed URI or an unregistered
        // scheme, and that is rethrown as InvalidConnectionStringException naming the URL.
        WebRequest.Create(url);
      }
      catch (Exception ex)
      {
        throw new InvalidConnectionStringException(string.Format("The connection to '{0}' could not be established: {1}", url, ex.Message), ex);
      }
    }

    #endregion Non-public interfaces

    /// <summary>
    /// Commands created from this connection are read-only ReadCommands.
    /// </summary>
    protected override DbCommand CreateCommandInternal()
    {
      return new ReadCommand();
    }
  }
}
