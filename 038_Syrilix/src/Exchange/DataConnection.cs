using System;
using System.ComponentModel;
using System.Data.Common;
using System.Globalization;
using System.Linq;

using Syrilix.Common;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;

using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    using static Constants;
    using static Syrilix_Exchange_Provider_Texts;

    /// <summary>
    /// The exchange provider DataConnection.
    /// </summary>
    [DesignerCategory(CodeCategory)]
    internal sealed class DataConnection : BaseDataConnection
    {
        private const int DEFAULT_BATCH_SIZE = 1000;

        private readonly Cache<string, ExchangeFolder> _folderCache;

        private ExchangeAccess _exchange;
        private string _url;
        private ExchangeVersion? _serverVersion;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataConnection"/> class.
        /// </summary>
        public DataConnection() => _folderCache = new Cache<string, ExchangeFolder>(RetrieveFolder, int.MaxValue);

        /// <inheritdoc />
        public override string ServerVersion => _serverVersion.ToString();

        /// <inheritdoc />
        public override string DataSource => _url;

        /// <summary>
        /// Gets a value indicating whether folders are handled recursively.
        /// </summary>
        public bool Recursive { get; private set; }

        /// <summary>
        /// Gets the naming scheme used for '.' replacements in system fields.
        /// </summary>
        public NamingScheme NamingScheme { get; private set; }

        /// <summary>
        /// Gets the configured number of items to read from the server at a time.
        /// </summary>
        internal int BatchSize { get; private set; }

        /// <summary>
        /// Gets the culture used to lookup exchange items.
        /// </summary>
        internal CultureInfo Culture => _exchange.Culture;

        private ExchangeFolder RetrieveFolder(string folderPath) => _exchange.GetFolder(folderPath);

        /// <inheritdoc />
        protected override void ConfigureConnection(ConnectionStringParser parser)
        {
            _serverVersion = ParseServerVersion(parser);

            _url = parser.GetValue("Url", string.Empty);
            Recursive = parser.GetValue(ConnectionStringRecursive, false);
            BatchSize = parser.GetValue("BatchReadItems", DEFAULT_BATCH_SIZE);
            NamingScheme = parser.GetValue(ConnectionStringNamingScheme, NamingScheme.None);

            _exchange = CreateExchangeAccess(_serverVersion, _url, parser);
        }

        private static ExchangeVersion? ParseServerVersion(ConnectionStringParser parser)
        {
            if (string.IsNullOrEmpty(parser.GetValue(ConnectionStringExchangeVersion, string.Empty)))
            {
                return default;
            }

            try
            {
                return parser.GetValue<ExchangeVersion>(ConnectionStringExchangeVersion);
            }
            catch (ArgumentException exception)
            {
                var supportedVersions = Enum.GetValues(typeof(ExchangeVersion)).Cast<ExchangeVersion>();
                throw new InvalidConnectionStringException(
                    string.Format(
                        InvalidExchangeVersionErrorMessage,
                        parser.GetValue(ConnectionStringExchangeVersion),
                        supportedVersions.ToHumanReadable()),
                        exception);
            }
        }

        private static ExchangeAccess CreateExchangeAccess(
            ExchangeVersion? version,
            string url,
            ConnectionStringParser parser)
        {
            var user = parser.GetValue("User");
            var password = parser.GetValue("Password", string.Empty);
            var exchangeAccess = new ExchangeAccess(version);

            AssignIgnoreSsl(url, parser);

            if (string.IsNullOrEmpty(url))
            {
                exchangeAccess.Connect(user, password);
            }
            else
            {
                exchangeAccess.Connect(url, user, password);
            }

            AssignMailboxUser(exchangeAccess, parser);

            return exchangeAccess;
        }

        private static void AssignIgnoreSsl(string url, ConnectionStringParser parser)
        {
            var ignoreSsl = parser.GetValue(ConnectionStringIgnoreSsl, false);
            if (ignoreSsl)
            {
                ExchangeAccess.IgnoreSsl(url, parser.GetValue("User"));
            }
        }

        private static void AssignMailboxUser(ExchangeAccess exchangeAccess, ConnectionStringParser parser)
        {
            var impersonate = parser.GetValue(ConnectionStringImpersonation, false);
            var mailboxUser = parser.GetValue(ConnectionStringMailboxUser, string.Empty);

            if (string.IsNullOrEmpty(mailboxUser))
            {
                return;
            }

            if (impersonate)
            {
                exchangeAccess.ImpersonateToMailbox(mailboxUser);
            }
            else
            {
                exchangeAccess.UseDelegatedMailbox(mailboxUser);
            }
        }

        /// <inheritdoc />
        protected override DbCommand CreateCommandInternal() => new ReadCommand();

        /// <inheritdoc />
        public override void Open()
        {
            base.Open();

            // because in SharePoint a connection is used differently (each command more or less creates a new connection),
            // try to catch incorrect connection parameters as early as possible.
            _exchange.GetFolder("msgfolderroot");
        }

        /// <summary>
        /// Gets an exchange folder for the specified path.
        /// </summary>
        /// <param name="path">The path to look the folder up.</param>
        /// <returns>The resolved folder, or <c>null</c> if it could not be found.</returns>
        internal ExchangeFolder GetFolder(string path) => _folderCache.Get(path);
    }
}
