/*
 * Holds an opened XML source behind the provider's connection. ConfigureConnection reads the Url
 * and the authentication from the connection string, Open loads the documents at that location
 * into an XmlTableSource, and ExecuteQuery forwards query text to it. Queries and schema requests
 * are refused until the connection is open.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Net;
using Syrilix.CloudConnector.Common;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.Web;

namespace Syrilix.Xml
{
    public sealed class DataConnection : BaseDataConnection
    {
        private IHttpWebRequestAuthentication _authentication;
        private string              _filePath;
        private XmlTableSource      _xmlTableSource;

        /// <summary>
        /// ReadCommand calls this. It throws while State is anything but Open, because
        /// _xmlTableSource is only built in Open.
        /// </summary>
        internal  DataTable ExecuteQuery (string query)
        {
            if (State != ConnectionState.Open)
                throw new InvalidOperationException ("Connection is not opened yet.");

            return _xmlTableSource.ExecuteQuery (query);
        }

        public override string DataSource
        {
            get { return _filePath; }
        }

        /// <summary>
        /// A fresh source is built and loaded on every Open, and base.Open runs only after loading
        /// succeeds, so a missing path or unreadable XML stops before it.
        /// </summary>
        public override void Open ()
        {
            _xmlTableSource = new XmlTableSource (_authentication, new XDocumentLoader (), new CloudConnector.Common.FileSystem ());
            _xmlTableSource.Load (_filePath);

            base.Open();
        }

        public DataTable GetSchemaDataTable ()
        {
            var schema = new DataTable ("Schema");

            if (State != ConnectionState.Open)
                throw new InvalidOperationException ("Current connection state is not open");

            return schema.Copy();
        }


        protected override void ConfigureConnection (ConnectionStringParser parser)
        {
            // Handle special connection string extensions
            _authentication = ProviderAuthenticationFactory.GetWebRequestAuthentication (parser);
            _filePath = parser.GetValue ("Url");

            // WebRequest.Create only checks the Url value here. Its exception, such as for a
            // malformed URI, becomes an InvalidConnectionStringException that keeps the original
            // as its inner exception.
            try
            {
                WebRequest.Create (_filePath);
            }
            catch (Exception exception)
            {
                throw new InvalidConnectionStringException ("The connection string is invalid: " + exception.Message, exception);
            }
        }

        protected override DbCommand CreateCommandInternal ()
        {
            return new ReadCommand ();
        }
    }
}
