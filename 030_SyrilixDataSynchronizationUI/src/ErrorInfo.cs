/*
 * Describes an error, or its absence: the default value has Occurred false and null Message and
 * Error, while the constructor sets all three from an exception.
 */
using System;

namespace Syrilix.Data.Synchronization.UI
{
	public struct ErrorInfo
	{
		/// <summary>
		/// The exception must not be null, because its Message is read.
		/// </summary>
		public ErrorInfo(Exception error) : this() {
			Occurred = true;
			Error = error;
			Message = error.Message;
		}

		public string Message { get; private set; }

		public Exception Error { get; private set; }

		public bool Occurred { get; private set; }
	}
}
