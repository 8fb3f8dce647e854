/*
 * Exception that only passes a caller-supplied message to the base Exception.
 */
using System;

namespace Syrilix.OData
{
	internal class NoEntityUrlException : Exception
	{
		#region Constructors

		public NoEntityUrlException(string message) : base(message)
		{
		}

		#endregion
	}
}
