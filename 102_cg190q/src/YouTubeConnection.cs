using System;
using System.Data;
using System.Data.Common;
using System.Data.CData.YouTube;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Raldarex.Data.Mbc.AdoWrapper;

/// <summary>
/// Using inheritance as it is the recommended option for reconnecting with resurrected connections in ADO.Net API
/// </summary>
public class YouTubeConnection : System.Data.CData.YouTube.YouTubeConnection
{
	/// <summary>
	/// The connection string passes unchanged to the base class. The keys the wrapper adds are
	/// appended only when Open is called.
	/// </summary>
	public YouTubeConnection(string connStr) : base(connStr)
	{

	}

	public override void Open()
	{
		// Exceptions from parsing, from the base Open or from logging reach the caller unchanged.
		try
		{
			//capture sensitive info in mapping
			System.Data.CData.Common.CDataConnectionStringBuilder propertyHolder = new System.Data.CData.YouTube.YouTubeConnectionStringBuilder
			{
				ConnectionString = base.ConnectionString
			};

			// Always add the EnableMultiPagination=true, i.e. will query all pages - if required
			if (base.ConnectionString.IndexOf("enablemultipagination", StringComparison.OrdinalIgnoreCase) == -1)
				base.ConnectionString = $"{base.ConnectionString};EnableMultiPagination=true";

			// Make sure unless the ReturnOneCopyOfObjectsFront=false is specified to return only one copy of objects (useful for just getting properties and ignoring copies)
			if (base.ConnectionString.IndexOf("ReturnOneCopyOfObjectsFront", StringComparison.OrdinalIgnoreCase) == -1)
				base.ConnectionString = $"{base.ConnectionString};ReturnOneCopyOfObjectsFront=True";

			//overriding Cache to be held in memory
			if ((base.ConnectionString.IndexOf("cache", StringComparison.OrdinalIgnoreCase) == -1))
				base.ConnectionString = $"{base.ConnectionString};Cache=memory://";

			//overriding AutoCache to always be TRUE
			if ((base.ConnectionString.IndexOf("autocache", StringComparison.OrdinalIgnoreCase) == -1))
				base.ConnectionString = $"{base.ConnectionString};AutoCache=true";

			// calling YouTube Connection's open if connection is not open.
			if (this.State != System.Data.ConnectionState.Open)
				base.Open();

			//override logged sensitive info
			this.LogMessage(propertyHolder.ConnectionString, System.Data.CData.YouTube.LogLevel.Information, "ADO YouTubeConnection 2022.0.8886 (Distributed) - ");
		}
		catch
		{
			throw;
		}
	}
}
