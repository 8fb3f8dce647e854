/*
 * Turns a connection string into a SharePointRecordSourceConfiguration held by the connection,
 * then on Open wraps that configuration in a SharePointRecordSource and hands it to the base
 * class. Open relies on ConfigureConnection having filled the configuration first. Library, folder
 * and view are read from explicit keys when present (URL-decoded) and otherwise from the parsed
 * Url. Every numeric and flag setting falls back to a default when its key is absent.
 */
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.Data.Sdr.Operations;
using Syrilix.Data.Sdr.Operations.Ado;
using Syrilix.Web;
using System.Data;

namespace Syrilix.SharePoint.FastFileUpload
{
    public sealed class DataConnection : RecordDataConnection
    {
        /// <summary>
        /// Filled by ConfigureConnection and passed to the record source in Open.
        /// </summary>
        private readonly SharePointRecordSourceConfiguration _configuration = new SharePointRecordSourceConfiguration();

        /// <summary>
        /// Reports the site address, not the library name.
        /// </summary>
        public override string Database
        {
            get { return _configuration.SiteUrl; }
        }

        public override string DataSource
        {
            get { return ""; }
        }

        public override string ServerVersion
        {
            get
            {
                string result = "";

                return result;
            }
        }

        protected override void ConfigureConnection(ConnectionStringParser parser)
        {
            // A missing List key becomes an empty string. The parser's SiteAddress, ListName,
            // FolderPath and ViewName are used below wherever the matching key is absent.
            SharePointUrlParser parsedUrl = new SharePointUrlParser(parser.GetValue("Url"), parser.GetValue("List", string.Empty));
            
            _configuration.SiteUrl = parsedUrl.SiteAddress;
            _configuration.ListName = GetConfigurationValue(parser, parsedUrl, x => x.ListName, "List");

            if (string.IsNullOrWhiteSpace(_configuration.ListName))
            {
                // An empty or whitespace library name from either source stops configuration here,
                // before any other setting is read.
                throw new System.ArgumentException("No library name found. Please specify the 'Library' parameter in the connection string or use the full Url to the library.");
            }

            string folderPath = GetConfigurationValue(parser, parsedUrl, x => x.FolderPath, "Folder");
            // A folder is rejected whether it comes from the Folder key or from a Url that points
            // below the library.
            if (!string.IsNullOrEmpty(folderPath))
            {
                throw new System.ArgumentException("This provider does not support specifying a folder as data source. Please adjust the connection string to point to a document library.");
            }

            _configuration.ViewName = GetConfigurationValue(parser, parsedUrl, x => x.ViewName, "View");

            // Defaults are 100 records per writing batch and 5000 per reading batch.
            _configuration.WritingBatchSize = parser.GetValue<int>("WritingBatchSize", 100);
            _configuration.ReadingBatchSize = parser.GetValue<int>("ReadingBatchSize", 5000);

            _configuration.RequestTimeout = parser.GetValue<int>("RequestTimeout", 300000);

            _configuration.Authentication = ProviderAuthenticationFactory.GetAuthentication(parser);

            // These megabyte values have defaults of 238, 10000, 200 and 250. ExecutionSession
            // turns them into the per-file size limit and the byte limits of its three uploader
            // configurations.
            _configuration.ChunkSizeInMB = parser.GetValue<double>("ChunkSize", 238);
            _configuration.MaxFileSizeInMB = parser.GetValue<double>("MaxFileSize", 10000);
            _configuration.SmallFilesMaxSizeInMB = parser.GetValue<double>("SmallFilesMaxSize", 200);
            _configuration.MediumFilesMaxSizeInMB = parser.GetValue<double>("MediumFilesMaxSize", 250);

            // Only the order of the two limits is checked, and equal values pass. For example,
            // Small=300 with Medium=250 throws, while 250 with 250 is accepted.
            if (_configuration.SmallFilesMaxSizeInMB > _configuration.MediumFilesMaxSizeInMB)
            {
                throw new System.ArgumentException($"The specified max size for small files ('{_configuration.SmallFilesMaxSizeInMB}') is larger than the max size for medium files ('{_configuration.MediumFilesMaxSizeInMB}'). Please correct this using the 'SmallFilesMaxSize' and/or 'MediumFilesMaxSize' settings in the connection string.");
            }

            // One thread count per size class, each defaulting to 3.
            _configuration.SmallFilesThreadCount = parser.GetValue<int>("SmallFilesThreadCount", 3);
            _configuration.MediumFilesThreadCount = parser.GetValue<int>("MediumFilesThreadCount", 3);
            _configuration.LargeFilesThreadCount = parser.GetValue<int>("LargeFilesThreadCount", 3);

            // Both values go into the SharePointConnectionConfiguration built for each session.
            _configuration.RetryCount = parser.GetValue<int>("RetryCount", 5);
            _configuration.RetryPeriod = parser.GetValue<int>("RetryPeriod", 5000);

            // When false, successful uploads are finished at once instead of being passed to the
            // metadata updater.
            _configuration.UpdateMetadata = parser.GetValue<bool>("UpdateMetadata", true);
        }

        /// <summary>
        /// An explicit key wins and is URL-decoded. For example, "Shared%20Documents" becomes
        /// "Shared Documents". Otherwise the value from the parsed Url is returned unchanged.
        /// </summary>
        private static string GetConfigurationValue(ConnectionStringParser parser, SharePointUrlParser urlParser, System.Func<SharePointUrlParser, string> parserValue, string valueName)
        {
            if (!parser.HasValue(valueName))
            {
                return parserValue(urlParser);
            }

            return System.Web.HttpUtility.UrlDecode(parser.GetValue(valueName));
        }

        public override bool DoIncludeParameter(DataRow row, DataParameter parameter)
        {
            // IsFolder is always included, since ExecutionSession.CreateFileOrFolder reads it to
            // tell folders from files. Every other parameter follows the base rule.
            return parameter.ParameterName.Equals("IsFolder") || base.DoIncludeParameter(row, parameter);
        }

        public override void Open()
        {
            // The same source object fills both parameters of Initialize, and the connection is
            // marked open only after that.
            SharePointRecordSource source = new SharePointRecordSource(_configuration);

            base.Initialize(source, source);

            SetOpen();
        }
    }
}
