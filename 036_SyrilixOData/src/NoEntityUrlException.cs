/*
 * Exception that only forwards its message to the base Exception.
 */
using System;

namespace Syrilix.OData
{
	internal class NoEntityUrlException : Exception
	{
		public NoEntityUrlException(string message)
			: base(message)
		{
		}
	}
}
