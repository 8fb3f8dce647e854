/*
 * Connection configured from a connection string. ConfigureConnection reads the URL, collection,
 * entity type, batching, update verb, IEEE754 and date-time settings into fields. Open later packs
 * these, together with the base Authentication, into an access configuration. It creates the data
 * access inside ExecuteInThread, waits for it, initializes the base with the batch size and that
 * source, and only then marks the connection open. Database reports the URL and DataSource reports
 * the collection.
 */
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data;
using Syrilix.Data.Sdr.Operations.Ado;

namespace Syrilix.OData
{
	public sealed class DataConnection : RecordDataConnection
	{
		private string _url = string.Empty;
		private string _entityTypeName = string.Empty;
		private string _collection = string.Empty;
		private int _batchSize;
		private Batching _batching;
		private string _updateVerb;
		private string _dateTimeFormatString;
		private Ieee754Compatibility _ieee754Compatibility;

		public override string Database
		{
			get { return _url; }
		}

		public override string DataSource
		{
			get { return _collection; }
		}

		public override string ServerVersion
		{
			get { return string.Empty; }
		}

		protected override void ConfigureConnection(ConnectionStringParser parser)
		{
			base.ConfigureConnection(parser);

			_url = parser.GetValue("Url");
			_collection = parser.GetValue("Collection", string.Empty);
			_entityTypeName = parser.GetValue("EntityType", string.Empty);
			// Defaults apply when a key is absent: 500 records per batch, automatic batching, an
			// automatic update verb and automatic IEEE754 handling.
			_batchSize = parser.GetValue("BatchSize", 500);
			_batching = parser.GetValue("Batching", Batching.Auto);
			_updateVerb = parser.GetValue("UpdateVerb", "Auto");
			_ieee754Compatibility = parser.GetValue("IEEE754Compatible", Ieee754Compatibility.Auto);
			_dateTimeFormatString = GetDefaultDateTimeFormatString(parser);
		}

		/// <summary>
		/// An explicit DateTimeFormat wins. Otherwise, an Authentication value that contains the
		/// checked token (case-insensitive) selects the format without the trailing Z, and every
		/// other value gets the Z suffix.
		/// </summary>
		private static string GetDefaultDateTimeFormatString(ConnectionStringParser parser)
		{
			var format = parser.GetValue("DateTimeFormat", default(string));

			if (format != null)
			{
				return format;
			}

			var authentication = parser.GetValue("Authentication", default(string));

			if (authentication != null && authentication.ContainsCaseInsensitive("SAPCsrfHeader"))
			{
				return "yyyy-MM-ddTHH:mm:ss";
			}

			return "yyyy-MM-ddTHH:mm:ssZ";
		}

		public override void Open()
		{
			var configuration = new ODataAccessConfiguration(_url, _collection)
			                    {
				                    EntityTypeName = _entityTypeName,
				                    UpdateVerb = _updateVerb,
				                    Batching = _batching,
				                    Authentication = Authentication,
				                    Ieee754Compatibility = _ieee754Compatibility,
				                    DateTimeFormatString = _dateTimeFormatString
			                    };

			ExecuteInThread(() =>
			                {
				                var source = ODataAccess.Create(configuration)
				                                        .WaitFor();

				                // The same source object fills both source arguments; if creation
				                // throws, SetOpen is never reached.
				                Initialize(_batchSize, source, source);
				                SetOpen();
			                });
		}
	}
}
