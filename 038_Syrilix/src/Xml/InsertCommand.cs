/*
 * Insert command whose execution always throws NotSupportedException, so the XML source is never
 * changed.
 */
using Syrilix.Data.ProviderBase;
using System;

namespace Syrilix.Xml
{
	internal class InsertCommand : BaseDataCommand
	{
	    public override int ExecuteNonQuery()
		 {
			throw new NotSupportedException("Insert against source is not supported.");
	    }
	}
}
