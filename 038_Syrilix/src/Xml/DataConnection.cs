/*
 * Connection that loads a whole XML document from the URL in the connection string and keeps it in
 * memory for read commands to query through XmlDocument. ConfigureConnection sets the path and
 * authentication that Open later uses to load the document, and Close drops the document before
 * the base closes.
 */
using Syrilix.Web;
using Syrilix.Data;
using System;
using System.Data;
using System.Net;
using System.Data.Common;
using System.Xml.Linq;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Xml
{
	internal sealed class DataConnection : BaseDataConnection
	{
		private string _filePath;
		private XDocument _xPathDocument;
		private IHttpWebRequestAuthentication _authentication;

		internal XDocument XmlDocument
		{
			get 
			{
				if (_xPathDocument == null && this.State != ConnectionState.Open)
					throw new InvalidOperationException("Connection is not opened yet.");

				return _xPathDocument; 
			}
		}

		public override string DataSource
		{
			get { return _filePath; }
		}
		
		public override void Close()
		{
			_xPathDocument = null;
			base.Close();
		}

		public override void Open()
		{
			var loader = new XDocumentLoader();
			// The document is loaded before base.Open, so if loading throws, the connection is
			// never marked open.
			_xPathDocument = loader.Load(_filePath, _authentication);
			
			base.Open();
		}

		public DataTable GetSchemaDataTable()
		{
			var data = new DataTable("Schema");

			if (this.State != ConnectionState.Open)
				throw new InvalidOperationException("Current connection state is not open");
			
			return data.Copy();
		}

		protected override void ConfigureConnection(ConnectionStringParser parser)
		{
            _authentication = ProviderAuthenticationFactory.GetWebRequestAuthentication(parser);
			_filePath = parser.GetValue("Url");
			
			//Setup test creation which will throw an ArgumentException if no or invalid
			try
			{
				WebRequest.Create(_filePath);
			}
			catch (Exception ex)
			{
				// Any failure, not only ArgumentException, is rewrapped as an invalid connection
				// string, and the original is kept as the inner exception.
				throw new InvalidConnectionStringException(string.Format("The connection string is invalid: {0}", ex.Message), ex);
			}
		}

		protected override DbCommand CreateCommandInternal()
		{
			return new ReadCommand();
		}
	}
}
