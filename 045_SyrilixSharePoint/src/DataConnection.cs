using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using Syrilix.Common;
using Syrilix.CloudConnector.Common;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.Data.Licensing;
using Syrilix.Diagnostics;
using Syrilix.License.Interfaces;
using Syrilix.Web;


namespace Syrilix.SharePoint
{
    /// <summary>
    /// The data connection class used by Syrilix SharePoint Data Provider to establish connection between the program and
    /// SharePoint.
    /// </summary>
    /// <remarks>
    /// Syrilix SharePoint Data providers uses this connection class to read a SharePoint list and make it available to the
    /// programs using ADO.NET DB Reader implementation. DbReader connectivity is the native interface for SharePoint provider
    /// since the SharePoint langauge does not have a SQL implementation. Since the adapter supports the other Database connections,
    /// it will be encapuslated into a DataTable to be used with the DataAdapter implemention on the higher level functions.
    /// </remarks>
    public sealed class DataConnection : BaseDataConnection, IProvidesMandatoryColumns,
        ISelfLicensable
    {
        #region Statics

        /// <summary>
        ///  The file exceptions by default considered when deciding whether to upload the file zipped or non zipped
        /// </summary>
        private const string DEFAULT_AUTO_ZIPPING_EXCEPTIONS = "pdf,xlsx,doc,docx,jpeg,jpg,txt";
        #endregion

        #region Private Variable

        /// <summary>
        /// The filter uses the current culture, so comparisons of text and numbers in a filter
        /// follow the machine's regional settings.
        /// </summary>
        readonly SqlTableFilter _sqlTableFilter = new SqlTableFilter(CultureInfo.CurrentCulture, false);
        private string _filter;

        /// <summary>
        /// The batch size.
        /// </summary>
        private int _batchSize = 50;

        /// <summary>
        /// The URL of the SharePoint app web used for app store licensing.
        /// </summary>

        private string _appWebUrl;

        /// <summary>
        /// used to hold username, domain and password of the SharePoint site.
        /// </summary>
        private IHttpWebRequestAuthentication _authentication;

        private string _folder;

        /// <summary>
        /// The AutoRenaming flag that determines whether or not to automatically rename invalid characters in field names when querying the data source.
        /// </summary>
        private bool? _autoRenaming;

        /// <summary>
        /// The minimum version to skip auto renaming.
        /// </summary>
        private System.Version _minVersionWithoutAutoRenaming = new System.Version(16, 0, 8405, 1236);

        /// <summary>
        /// App license
        /// </summary>
        /// <remarks>
        /// This is no licensing at connection level
        /// </remarks>
        private string _legacyAppStorelicense;

        /// <summary>
        /// SharePoint list has two many items this limit may cause problems to the adpater because since the adapter tries to
        /// consume all the items in the list including the paged items. If the adapter tries to ask for ext set the 
        /// SharePoint server would be prohibit the query. In those cases the adapter will log that odd behaviour then
        /// continue to work ignorint the rest of the statements previously defined.
        /// </summary>
        private int _listThrottlingLimit = 5000;

        /// <summary>
        /// The document list that has copy of SharePoint Document List to provide user interface to alter the list through
        /// standard .NET interfaces such as InsertCommand,UpdateCommand and DeleteCommand. Since this has SharePoint list in
        /// the memory, it can act as SqlDataReader class.
        /// </summary>
        private SharePointList _list;

        private string _listName;

        /// <summary>
        /// The scope of the enumeration to use in view selecting/forcing sub-folder server.
        /// </summary>
        private string _scope;

        /// <summary>
        /// The object used to communicate with SharePoint. It is the native API for this provider implementation.
        /// Every communication about SharePoint lists therefore passes from this type.
        /// </summary>
        private SharePointAccess _sharePointAccess;

        /// <summary>
        /// Holds the URL of the SharePoint site.
        /// </summary>

        private string _siteUrl;

        /// <summary>
        /// test license path to verify SharePoint App Licensing
        /// </summary>
        private string _testLicensePath;

        /// <summary>
        /// A list of the exceptions can be added to the autoZipping
        /// </summary>
        private IEnumerable<string> _neverBlockedExtensions;

        /// <summary>
        /// determines the view name of the SharePoint provider.
        /// </summary>

        private string _viewName;

        /// <summary>
        /// Determines the requests Timeout In ms
        /// </summary>
        private int _requestTimeout;

        /// <summary>
        /// Determines whether files are zipped on upload.
        /// </summary>
        private bool _autoZipping;

        /// <summary>
        /// Default values of AutoRenaming when it is not explicitly configured. It should be True for documents and False for list items.
        /// </summary>
        private bool _autoRenamingDefault;

        /// <summary>
        /// The supported record types of the backing source.
        /// </summary>
        private readonly SupportedRecordTypes _supportedRecordTypes;

        #endregion
        #region Propreties

        /// <summary>
        /// The name of the data base.
        /// </summary>
        public override string Database { get { return _listName; } }


        /// <summary>
        /// The batch size to execute create/update/delete operations on the SharePoint list. by default is 50.
        /// To make it more performable the batch size need to be increased.
        /// </summary>
        public int BatchSize { get { return _batchSize; } }

        /// <summary>
        /// Gets the URL or the path of the SharePoint site.
        /// </summary>
        public override string DataSource { get { return _siteUrl; } }

        /// <summary>
        /// Gets the SharePoint list for the data connection.
        /// </summary>
        public SharePointList List
        {
            // Requires Open to have run first, since the read goes through the access object that
            // Open creates.
            get
            {
                // The list is read only once per connection; changes to view, folder or scope
                // after the first read have no effect on the cached list.
                if (_list != null)
                    return _list;

                // Read the List and store it in the _list private variable.
                _list = _sharePointAccess.ReadList(_listName, _viewName, _listThrottlingLimit, _scope, _folder,
                    _autoZipping, _neverBlockedExtensions, this.GetAutoRenaming(), _supportedRecordTypes);

                /* 
                 * The connection has gathered a new disposable object and needs to dispose it later to leave 
                 * the resources that SharePoint access object held. 
                 * */
                AddResource(_list);

                /* Give it back. */
                return _list;
            }
        }

        /// <summary>
        /// Gets the version of the data source.
        /// </summary>
        public override string ServerVersion { get { return List.ServerLibraryVersion.ToString(); } }

        #endregion

        #region Constructor
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="supportedRecordTypes"></param>
        public DataConnection(SupportedRecordTypes supportedRecordTypes)
        {
            _supportedRecordTypes = supportedRecordTypes;
        }

        #endregion

        #region Public and private methods

        /// <summary>
        /// Gets the list of manadatory columns that should NOT be excluded by the user.
        /// </summary>
        public List<string> MandatoryColumns
        {
            // If the list is a document list, add the name of the "FileContent" field to the list of mandatory columns
            // to ensure it is always included.
            get
            {
                return _sharePointAccess.DetermineListType(_listName) == ListType.Document 
                    ? new List<string>() {"FileContent"} 
                    : new List<string>();
            }
        }

        /// <summary>
        /// Granting authentication, Gets the connection parameter and assinging the configuration values.
        /// </summary>
        /// <remarks>
        /// Instance construction class must be configured by the connection parser. The SharePoint provider uses a .NET web request authentication to authenticate itself into SharePoint framework.
        /// The configuration values will cause the parameters initialized to run the authenticated web channel between the class and the SharePoint framework.
        /// </remarks>
        protected override void ConfigureConnection(ConnectionStringParser parser)
        {
            // .NET web request authentication
            _authentication = ProviderAuthenticationFactory.GetWebRequestAuthentication(parser);

            // When the connection string has no List value, an empty string is passed so the URL
            // parser can take list, view and folder from the Url itself.
            var urlParser = new SharePointUrlParser(parser.GetValue("Url"), parser.GetValue("List", string.Empty));
            _siteUrl = urlParser.SiteAddress;

            // Explicit List, View and Folder settings win over the parts found in the Url, and
            // they are URL-decoded; the values from the Url parser are used as they stand.
            _listName = GetConfigurationValue(parser, urlParser, x => x.ListName, "List");
            _viewName = GetConfigurationValue(parser, urlParser, x => x.ViewName, "View");
            _folder = GetConfigurationValue(parser, urlParser, x => x.FolderPath, "Folder");

            // Checked after both sources are merged, so a list given only inside the Url is
            // enough.
            if (String.IsNullOrEmpty(_siteUrl) || String.IsNullOrEmpty(_listName))
            {
                throw new InvalidConnectionStringException(string.Format(ProviderTexts.InvalidUrlComponentErrorMessage, _siteUrl));
            }

            // Get AutoRenaming value
            this.GetAutoRenamingValueAndDefault(parser);

            SetupAutoZipping(parser);

            _scope = parser.GetValue("Scope", "RecursiveAll");

            // Any value other than "spappstore" leaves the app web URL and test licence path
            // unset, and IsLicensed then returns false without using them.
            _legacyAppStorelicense = parser.GetValue("License", "on-premise");
            // App Licensing is only necessary for SharePoint App web 
            if (_legacyAppStorelicense.Equals("spappstore", StringComparison.InvariantCultureIgnoreCase))
            {
                _appWebUrl = parser.GetValue("AppWebUrl");
                _testLicensePath = parser.GetValue("TestLicensePath", String.Empty);
            }

            /* 
             * SharePoint list has two many items this limit may cause problems to the adpater because 
             * since the adapter tries to consume all the items in the list including the paged items.
             * If the adapter tries to ask for ext set the SharePoint server would be prohibit the query
             */
            this.SetupThrottlingLimit(parser);

            // An empty BatchWriteItems leaves the default of 50; TryParse accepts zero and
            // negative numbers here.
            this.SetupBatchSize(parser);

            // Defaults to 600000 ms, which is ten minutes.
            _requestTimeout = parser.GetValue("RequestTimeout", 600000); 
        }

        /// <summary>
        /// Returns the AutoRenaming value from the connection string 
        /// </summary>
        /// <param name="parser"></param>
        private void GetAutoRenamingValueAndDefault(ConnectionStringParser parser)
        {
            // bool.Parse throws a FormatException for anything other than "true" or "false"
            // ignoring case, so a bad value fails configuration rather than falling back to the
            // default.
            _autoRenaming = parser.HasValue("AutoRenaming")
                ? bool.Parse(parser.GetValue("AutoRenaming"))
                : (bool?)null;

            // A missing AutoRenamingDefault counts as true.
            _autoRenamingDefault = !parser.HasValue("AutoRenamingDefault") || bool.Parse(parser.GetValue("AutoRenamingDefault"));
        }

        /// <summary>
        /// Determines if the auto renaming should be enabled or not. The value for SharePoint 2013 is different than SharePoint Online and above.
        /// </summary>
        private bool GetAutoRenaming()
        {
            // Makes a server call, so it needs an open connection and is evaluated only when the
            // list is first read.
            var serverLibraryVersion = _sharePointAccess.GetServerLibraryVersion();

            /* if it is NOT defined by the user, 
             * decide on the value based on if the SharePoint version supports it in general or not.
             */
            var autoRenaming = this._autoRenaming == null
                ? serverLibraryVersion < _minVersionWithoutAutoRenaming || _autoRenamingDefault
                : _autoRenaming.Value;

            Logger.Write(LoggingLevel.Report, String.Format("AutoRenaming is {0}.", autoRenaming));

            return autoRenaming;
        }

        /// <summary>
        /// Returns the configuration values in a URI-decoded format.
        /// </summary>
        /// <param name="parser">Connection string class used to obtain the connection parameter value</param>
        /// <param name="urlParser">The parser that is derived from the URL parameter.</param>
        /// <param name="parserValue">The parser value that is used to get the given value.</param>
        /// <param name="valueName">The value name.</param>
        /// <returns></returns>
        private string GetConfigurationValue(ConnectionStringParser parser, SharePointUrlParser urlParser,
            Func<SharePointUrlParser, string> parserValue, string valueName)
        {
            // The HasValue check matters: an explicit but empty setting returns an empty string
            // instead of the Url part.
            return !parser.HasValue(valueName) ? parserValue(urlParser) : HttpUtility.UrlDecode(parser.GetValue(valueName));
        }

        /// <summary>
        /// Setups the batch size from the connection parser(parameter returned by the parser).
        /// </summary>
        /// <param name="parser">Connection string class used to obtain the connection parameter value</param>
        private void SetupBatchSize(ConnectionStringParser parser)
        {
            string c = parser.GetValue("BatchWriteItems", string.Empty);
            if (string.IsNullOrEmpty(c))
            { 
                return;
            }

            /* By default, the batch size is 50. */
            if (!Int32.TryParse(c, out _batchSize))
            {
                throw new InvalidConnectionStringException("The connection string is invalid: The value '" + c +
                                                            "' is not a valid value for BatchWriteItems!");
            }
        }

        /// <summary>
        /// Setups the throttling limit.
        /// </summary>
        /// <param name="parser">The parser.</param>
        /// <exception cref="InvalidConnectionStringException">The connection string is invalid: The value ' + c + ' is not a valid value for BatchReadItems!</exception>
        private void SetupThrottlingLimit(ConnectionStringParser parser)
        {
            /* The limit value must be configured manually if it is needed to increase or decrease. */
            string c = parser.GetValue("BatchReadItems", string.Empty);
            if (string.IsNullOrEmpty(c))
            { 
                return;
            }

            /* By default, the throttling limit is 5000 */
            if (!Int32.TryParse(c, out _listThrottlingLimit))
            {
                throw new InvalidConnectionStringException("The connection string is invalid: The value '" + c +
                                                            "' is not a valid value for BatchReadItems!");
            }
        }

        /// <summary>
        ///  Determines whether the file uploaded zipped or not.
        /// </summary>
        /// <param name="parser"></param>
        /// <returns></returns>
        private void SetupAutoZipping(ConnectionStringParser parser)
        {
            string autoZippingString = parser.GetValue("AutoZipping", string.Empty);

            /* Validation: AutoZipping=TRUE is no longer supported */
            if (!string.IsNullOrEmpty(autoZippingString) && string.Equals(autoZippingString, "true", StringComparison.InvariantCultureIgnoreCase))
            {
                Logger.Write(LoggingLevel.Warning, ProviderTexts.AutoZippingNotSupportedWarningMessage);
                autoZippingString = "false"; // AutoZipping=TRUE is treated as FALSE
            }

            SetAutoZipping(autoZippingString);

            string autoZippingExceptions = parser.GetValue("AutoZippingExceptions", DEFAULT_AUTO_ZIPPING_EXCEPTIONS);
            // Extensions are lower-cased and empty entries are dropped, so "PDF,,txt" becomes
            // "pdf" and "txt". The sequence is lazy and is split again each time it is enumerated.
            _neverBlockedExtensions = autoZippingExceptions.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.ToLower());
        }

        /// <summary>
        /// Set the auto zipping value of true or false.
        /// </summary>
        /// <param name="autoZipping">The option determines whether true or false</param>
        private void SetAutoZipping(string autoZipping)
        {
            // default value is true
            if (string.IsNullOrEmpty(autoZipping))
            {
                // An empty or missing AutoZipping turns zipping on, while an explicit "true" has
                // already been changed to false by the caller.
                _autoZipping = true;
                return;
            }

            // if autoZippin is set true or false explicitly then it acts the user value 
            bool isAutoZippingSet;
            if (!Boolean.TryParse(autoZipping, out isAutoZippingSet))
            {
                throw ErrorHandling.CreateException("The value '{0}' is neither 'true' or 'false' and not valid for the AutoZipping setting.", autoZipping);
            }

            this._autoZipping = isAutoZippingSet;
        }

        /// <summary>
        /// Creates the command instance for SharePoint provider.
        /// </summary>
        /// <returns></returns>
        protected override DbCommand CreateCommandInternal()
        { return new ReadCommand(); }


        /// <summary>
        /// Open the connection with specified options.
        /// </summary>
        /// <remarks>
        /// The mission of opening the connection can be simply stated as logging into to the SharePoint framework, The
        /// access object will pack the credentials, send the SharePoint server and initialize the SharePoint framework.
        /// 
        /// </remarks>
        public override void Open()
        {
            // A fresh access object is created on every Open, but a list cached by an earlier open
            // is kept.
            _sharePointAccess = new SharePointAccess();
            _sharePointAccess.Connect(_siteUrl, _authentication, _requestTimeout);
            base.Open();
        }

        /// <summary>
        /// Checks if the license is valid.
        /// </summary>
        /// <returns></returns>
        public bool IsLicensed()
        {
            // Returns false instead of throwing for non-app-store licences, so callers must treat
            // false as "not licensed here" and not as a failed check.
            if (!_legacyAppStorelicense.Equals("spappstore", StringComparison.InvariantCultureIgnoreCase))
            { 
                // when license not set as spappstore
                return false;
            }

            VerifyEntitlementTokenResponse verificationResponseObject;
            string licenseToken;
            string verificationResponse = String.Empty;

            // Each stage wraps its failure in an exception whose message starts "App license check
            // failed", with the original exception kept as the inner exception.
            try
            {
                // license check
                if (!IsAppWebUrlBelongsSharepointInstance(_siteUrl, _appWebUrl))
                {
                    // error
                    throw new ArgumentException("The given app url '" + _appWebUrl + "' does not belong to the sharepoint site url '" + _siteUrl + "'");
                }

                Logger.Write(LoggingLevel.Verbose, "Getting license token from app site {0}.", _appWebUrl);
                licenseToken = AppLicense.GetLicenseToken(_appWebUrl, _authentication);
                Logger.Write(LoggingLevel.Verbose, "License token successfully read.");
                Logger.Write(LoggingLevel.Info, "App license token retrieved from app web site. {0}", _appWebUrl);
            }
            catch (Exception lex)
            {
                Logger.Write(LoggingLevel.Error, "Unable to obtain license token from app site '{0}'. Details:{1} ",
                    _appWebUrl, lex);
                throw new Exception(String.Format("App license check failed. '{0}'", lex.Message), lex);
            }

            try
            {
                // verify the taken from office verification service.

                Logger.Write(LoggingLevel.Report, "Verifying token against office verification service.");
                // The raw response text is set through the out parameter before parsing, so it is
                // available for the error log if deserialisation fails.
                verificationResponseObject = AppLicense.VerifyToken(licenseToken, out verificationResponse);
                Logger.Write(LoggingLevel.Report, "Verfification completed successfully.", verificationResponseObject.RawXml);
                Logger.Write(LoggingLevel.Verbose, "Got verification service response: {0}", verificationResponseObject.RawXml);
                // log the acguired license token
                Logger.Write(LoggingLevel.Info, "Verification response retrieved from office verification service.");
            }
            catch (Exception vex)
            {
                Logger.Write(LoggingLevel.Error, "License verification failed. Verification Respose:{1}. Details:{0} ",
                    vex, verificationResponse);
                throw new Exception(String.Format("App license check failed. '{0}'", vex.Message), vex);
            }
            
            // Throws an exception if the supplied license does not validate against current environment
            try
            {
                // Test licences are accepted only when a local test licence file with edition
                // "internal" is present.
                AppLicense.ValidateResponse(verificationResponseObject, IsTestEnvironment());
            }
            catch (LicenseExpiredException lex2)
            {
                Logger.Write(LoggingLevel.Error, "Invalid license token: '{0}'. ", lex2);
                throw new Exception(String.Format("App license check failed. '{0}'", lex2.Message), lex2);
            }
            catch (AppLicenseValidateException lvex)
            {
                Logger.Write(LoggingLevel.Error, "License token cannot be validated: '{0}'. ", lvex);
                throw new Exception(String.Format("App license check failed. '{0}'", lvex.Message), lvex);
            }
            catch (Exception exx)
            {
                Logger.Write(LoggingLevel.Error,"Unexpected error occurred during licence validation. Details: {0} ", exx);
                throw new Exception(string.Format("App license check failed. '{0}'", exx.Message), exx);
            }

            return true;
        }

        /// <summary>
        /// Checks if the given App URL belongs to the SharePoint hosts domain.
        /// It does only check the host URL combination. 
        /// </summary>
        /// <param name="spHostUrl">SharePoint host url</param>
        /// <param name="appWebUrl">App Web url</param>
        /// <returns></returns>
        /// <example>
        /// Example: if spHostUrl is http://tenant.sharepoint.com/ and appWebUrl 
        /// is http://tenant-1a2b3c.sharepoint.com/AppWeb then it returns true.
        /// If spHostUrl is http://tenant.anything.com/ and appWebUrl 
        /// is http://tenant-1a2b3c.sharepoint.com/AppWeb then it returns false.
        /// spHostUrl domain part should match the domain of AppWebUrl. 
        /// </example>
        public static bool IsAppWebUrlBelongsSharepointInstance(string spHostUrl,string appWebUrl)
        {
            Uri spHostUri, appWebUri;
            try
            {
                 // Null or relative URLs throw here and make the method return false rather than
                 // throw.
                 spHostUri = new Uri(spHostUrl);
                 appWebUri = new Uri(appWebUrl);
            }
            catch (Exception exception)
            {
                // uri format error
                Logger.Write(LoggingLevel.Warning, "Invalid url format: {0}", exception);
                return false;
            }

            // sharepoint url parts
            string[] spParts = spHostUri.Host.Split(new[] { '.' });
            // app web url parts
            string[] appParts = appWebUri.Host.Split(new[] { '.' });

            Logger.Write(LoggingLevel.Report,"Checking if appweb url {0} is belong to SharePoint host {1}", appWebUrl, spHostUrl);

            // Hosts must have the same number of dot-separated labels, so "tenant.sharepoint.com"
            // never matches an app host with an extra label.
            if (spParts.Length == 0 || appParts.Length == 0 || appParts.Length != spParts.Length)
            {
                return false;
            }
            
            // appweb url always should be in same domain like: appweb.site.com 
            var key = appParts[0].Split(new[] {'-'}).FirstOrDefault();
            
            // first part of app url host should be same like myappweb.site.com
            if(string.IsNullOrEmpty(key))  
                return false;
            
            if (!key.Equals(spParts[0], StringComparison.CurrentCultureIgnoreCase))
                return false;
           
            // check if url part is same {*.site.com}
            for (int i = 1; i < spParts.Length; i++)
            {
                if (!spParts[i].Equals(appParts[i], StringComparison.InvariantCultureIgnoreCase))
                    return false;
            }
            return true;
        }


      
        /// <summary>
        /// Determines whether the given row suits to the filter predicate.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns>false if the row does not fit the filter</returns>
        public bool IsRowInFilter(DataRow row)
        {
            // An empty or unset filter lets every row through.
            return String.IsNullOrEmpty(_filter) || _sqlTableFilter.IsRowInFilter(row, _filter);
        }

        /// <summary>
        /// Parses the select statement and keeps its filter.
        /// </summary>
        /// <param name="selectStatement">The select statement.</param>
        public void ParseSelectStatement(string selectStatement)
        {
            // An empty statement clears any filter kept from an earlier call.
            if (String.IsNullOrEmpty(selectStatement))
            {
                this._filter = String.Empty;
                return;
            }

            var statement = SqlSelectStatement.Parse(selectStatement);
            this._filter = statement.Filter;
        }

        #endregion

        #region Licensing specific methods
        /// <summary>
        /// Determines whether the instance is a test environment or not. Usually local environment is such an
        /// environment. It reads the test license file given in the connection string. 
        /// If the test license file not available, then the method assumes that it is a production environment.
        /// </summary>
        /// <returns>true if a test licence file is found</returns>

        private bool IsTestEnvironment()
        {
            Logger.Write(LoggingLevel.Report, "Checking if there is a valid local test license file at {0}.",
                _testLicensePath);
            // A null or empty path fails File.Exists, so the result is not a test environment.
            var licenseFile = GetTestLicense(_testLicensePath);

            string edition = (licenseFile == null ? string.Empty : licenseFile.ProductEdition);
            Logger.Write(LoggingLevel.Verbose, "A {0} license found.", edition);

            // Any edition other than "internal", including when no file is found, counts as
            // production.
            return edition.Equals("internal", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Returns the test license file.
        /// </summary>
        /// <param name="licenceFilePath">The licence file path.</param>
        /// <returns></returns>
        private static Data.Licensing.License GetTestLicense(string licenceFilePath)
        {
            if (!File.Exists(licenceFilePath))
            {
                Logger.Write(LoggingLevel.Report, "No test license file exists at path '{0}'.", licenceFilePath);
                return null;
            }

            Logger.Write(LoggingLevel.Report, "Initializing test license for Syrilix Cloud Connector");

            // 1st Attempt - Stored file.
            try
            {
                // Obtain the version of the loaded assembly.
                var assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;

                // The licence is checked against this assembly's version.
                var licenseFile = new Data.Licensing.License(licenceFilePath, assemblyVersion);
                licenseFile.Validate(true); // throws an exception if something wrong with file

                return licenseFile;
            }
            catch (Exception)
            {
                Logger.Write(LoggingLevel.Warning,
                    "No test license has been applied to the Syrilix Cloud Connector The application will be run in shareware-mode.");
            }

            return null;
        }

        #endregion
    }
}
