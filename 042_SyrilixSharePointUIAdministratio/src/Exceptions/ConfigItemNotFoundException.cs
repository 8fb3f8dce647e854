/*
 * Defines an exception that can carry the list and web identifiers of a configuration item that
 * was not found, alongside the standard exception constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.SharePoint.UI.Administration.Lists.Exceptions
{
	[Serializable]
	public class ConfigItemNotFoundException : Exception
	{
		public string ListId { get; set; }

		public string WebId { get; set; }

		public ConfigItemNotFoundException()
		{
		}

		/// <summary>
		/// Only this constructor sets ListId and WebId. No message is passed to the base, so
		/// Message keeps the default text from Exception.
		/// </summary>
		public ConfigItemNotFoundException(string listId, string webId)
		{
			this.ListId = listId;
			this.WebId = webId;
		}

		public ConfigItemNotFoundException(string message) : base(message)
		{
		}

		public ConfigItemNotFoundException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected ConfigItemNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
