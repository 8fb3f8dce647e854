/*
 * Describes a provider from just a name, invariant name and description, giving every other
 * IProviderDefinition member a fixed value: no links, tags or extended metadata, enterprise-only,
 * no connection string validation, and select statements supported.
 */
using System.Collections.Generic;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.UI
{
	public class UnknownProviderDefinition : IProviderDefinition
	{
		public UnknownProviderDefinition(string name, string invariantName, string description)
		{
			DisplayName = name;
			InvariantName = invariantName;
			Description = description;
		}

		public string InvariantName { get; }
		public string DisplayName { get; }
		public string Description { get; set; }
		public string HelpLink => string.Empty;
		public string FaqLink => string.Empty;
		/// <summary>
		/// A new empty array is built on each read, here and in ProvidedExtendedMetadata.
		/// </summary>
		public string[] Tags => new string[0];
		public bool IsExplicitlyDocumented => false;
		public bool IsEnterpriseOnly => true;
		public ConnectionStringValidation ConnectionStringValidation => ConnectionStringValidation.None;
		public IEnumerable<string> ProvidedExtendedMetadata => new string[0];
		public bool IsWriteOnlyEntity => false;
		public bool IsSelectStatementSupported => true;

		public bool SupportsConflictResolution(ConflictResolutionMode conflictResolution)
		{
			// Every conflict resolution mode except NewestWins is reported as supported.
			return conflictResolution != ConflictResolutionMode.NewestWins;
		}
	}
}
