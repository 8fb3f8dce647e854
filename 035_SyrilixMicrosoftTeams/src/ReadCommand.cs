/*
 * Declares every requested field as a string column, keyed by its name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Data;
using Syrilix.Data.WebHooks;

namespace Syrilix.MicrosoftTeams
{
	public class ReadCommand : BaseWebHookProviderReadCommand
	{
		protected override Dictionary<string, Type> GetColumnDefinitions(IEnumerable<SqlIdentifier> fields)
		{
			// Two fields with the same name make ToDictionary throw ArgumentException.
			return fields.Select(x => x.Name).ToDictionary(fieldDefinition => fieldDefinition, fieldDefinition => typeof(string));
		}
	}
}
