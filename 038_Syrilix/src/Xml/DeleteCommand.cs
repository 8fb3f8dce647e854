/*
 * Delete command whose execution always throws NotSupportedException, so the XML source is never
 * changed.
 */
using Syrilix.Data.ProviderBase;
using System;

namespace Syrilix.Xml
{
	internal class DeleteCommand : BaseDataCommand
	{
	    public override int ExecuteNonQuery()
	    {
			throw new NotSupportedException("Delete against source is not supported.");
	    }
	}
}
