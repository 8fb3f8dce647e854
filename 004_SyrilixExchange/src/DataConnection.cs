/*
 * Represents one configured connection to an Exchange mailbox. ConfigureConnection reads the URL,
 * recursion flag, batch size and naming scheme from the connection string. It also builds the
 * ExchangeAccess that every folder lookup and the Culture property go through, so it must run
 * before Open, GetFolder or Culture are used. Folder lookups by path go through a cache backed by
 * RetrieveFolder, so commands on the same connection ask it rather than ExchangeAccess directly.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.Exchange;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    [DesignerCategory(Constants.CodeCategory)]
    public sealed class DataConnection : BaseDataConnection
    {
        private const int DEFAULT_BATCH_SIZE = 1000;
        private readonly Cache<string, ExchangeFolder> _folderCache;
        private ExchangeAccess _exchange;
        private string _url;
        private ExchangeVersion? _serverVersion;
        public DataConnection()
        {
            // Cache misses are resolved by RetrieveFolder.
            _folderCache = new Cache<string, ExchangeFolder>(RetrieveFolder, int.MaxValue);
        }

        public override string ServerVersion => _serverVersion.ToString();

        public override string DataSource => _url;

        public bool Recursive { get; private set; }

        internal int BatchSize { get; private set; }

        public NamingScheme NamingScheme { get; private set; }

        internal CultureInfo Culture => _exchange.Culture;

        private ExchangeFolder RetrieveFolder(string folderPath)
        {
            return _exchange.GetFolder(folderPath);
        }

        protected override void ConfigureConnection(ConnectionStringParser parser)
        {
            _url = parser.GetValue("Url", string.Empty);
            Recursive = parser.GetValue("recursive", false);
            // Without a BatchReadItems key, ReadCommand pages through items DEFAULT_BATCH_SIZE at
            // a time.
            BatchSize = parser.GetValue("BatchReadItems", DEFAULT_BATCH_SIZE);
            NamingScheme = parser.GetValue("NamingScheme", NamingScheme.None);
            _exchange = CreateExchangeAccess(parser);
        }

        private static ExchangeVersion? ParseServerVersion(ConnectionStringParser parser)
        {
            // A missing or empty Version yields null rather than an error; any other text goes to
            // the enum parse.
            if (string.IsNullOrEmpty(parser.GetValue(Constants.ConnectionStringExchangeVersion, string.Empty)))
            {
                return null;
            }

            try
            {
                return parser.GetValue<ExchangeVersion>(Constants.ConnectionStringExchangeVersion);
            }
            catch (ArgumentException e)
            {
                var values = Enum.GetValues(typeof(ExchangeVersion));
                throw new InvalidConnectionStringException(
                    string.Format(Syrilix_Exchange_Provider_Texts.InvalidExchangeVersionErrorMessage,
                        parser.GetValue(Constants.ConnectionStringExchangeVersion),
                        values.Cast<ExchangeVersion>().ToHumanReadable()), e);
            }
        }


        private static ExchangeAccess CreateExchangeAccess(ConnectionStringParser parser)
        {
            return new ExchangeAccess(new ExchangeAccessConfiguration()
            {
                Version = ParseServerVersion(parser),
                Url = parser.GetValue("Url", string.Empty),
                Username = parser.GetValue("User"),
                IgnoreSsl = parser.GetValue(Constants.ConnectionStringIgnoreSsl, false),
                UseImpersonation = parser.GetValue(Constants.ConnectionStringImpersonation, false),
                MailboxUser = parser.GetValue(Constants.ConnectionStringMailboxUser, string.Empty),
                Authentication = ProviderAuthenticationFactory.GetAuthentication(parser, "Basic")
            });
        }

        protected override DbCommand CreateCommandInternal()
        {
            return new ReadCommand();
        }

        public override void Open()
        {
            base.Open();

            // Fetching the root message folder makes Open contact the server once, so connection
            // errors surface here; the result is discarded and bypasses the folder cache.
            _exchange.GetFolder("msgfolderroot");
        }

        internal ExchangeFolder GetFolder(string path)
        {
            return _folderCache.Get(path);
        }
    }
}
