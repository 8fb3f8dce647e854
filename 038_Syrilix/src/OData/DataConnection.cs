/*
 * Connection for the OData provider. ConfigureConnection reads the connection string settings into
 * fields, and Open relies on those fields: it builds an access configuration and creates the data
 * access on a worker through ExecuteInThread.
 */
using System.Diagnostics.CodeAnalysis;
using Syrilix.Common;
using Syrilix.Data;
using Syrilix.Data.Sdr;
using Syrilix.Data.Sdr.Operations.Ado;

namespace Syrilix.OData
{
	internal sealed class DataConnection : RecordDataConnection
	{
		#region Private Fields

		private        string _url = string.Empty;
		private string _entityTypeName = string.Empty;
		private string _collection = string.Empty;
		private int _batchSize;
		private Batching _batching;
		private string _updateVerb;
		private Ieee754Compatibility _ieee754Compatibility;
		private string _dateTimeFormatString;

		#endregion

		#region Properties

		public override string Database => _url;
		public override string DataSource => _collection;
		public override string ServerVersion => "";

		#endregion

		protected override void ConfigureConnection(ConnectionStringParser parser)
		{
			base.ConfigureConnection(parser);

			_url = parser.GetValue("Url");
			_collection = parser.GetValue("Collection", string.Empty);
			_entityTypeName = parser.GetValue("EntityType", string.Empty);
			// Defaults when a key is absent: 500 records per batch, automatic batching, an update
			// verb of Auto and an automatic IEEE 754 mode.
			_batchSize = parser.GetValue("BatchSize", 500);
			_batching = parser.GetValue("Batching", Batching.Auto);
			_updateVerb = parser.GetValue("UpdateVerb", "Auto");
			_ieee754Compatibility = parser.GetValue("IEEE754Compatible", Ieee754Compatibility.Auto);
			_dateTimeFormatString = GetDefaultDateTimeFormatString(parser);
		}

		/// <summary>
		/// An explicit DateTimeFormat wins. Otherwise, an Authentication value containing the
		/// marker tested below gives a format without the trailing Z, and any other or missing
		/// value gives one ending in Z.
		/// </summary>
		private static string GetDefaultDateTimeFormatString(ConnectionStringParser parser)
		{
			string result = parser.GetValue("DateTimeFormat", null);
			if (result != null) return result;

			string authentication = parser.GetValue("Authentication", null);
			return (authentication != null && authentication.ContainsCaseInsensitive("SAPCsrfHeader"))
				? "yyyy-MM-ddTHH:mm:ss"
				: "yyyy-MM-ddTHH:mm:ssZ";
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
				// The access object is awaited on the worker. The connection is marked open only
				// after that object has been passed to Initialize with the batch size.
				var dataAccess = ODataAccess.Create(configuration).WaitFor();
				Initialize(_batchSize, dataAccess, dataAccess);
				SetOpen();
			});
		}
	}
}
