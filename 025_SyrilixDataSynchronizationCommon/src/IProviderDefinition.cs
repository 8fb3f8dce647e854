using System.Collections.Generic;

namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// The contract implemented by ProviderDefinition.
    /// </summary>
    public interface IProviderDefinition
    {
        string InvariantName { get; }

        /// <summary>
        /// Is true if the provider supports arbitrary select statements, false if just the entity itself is supported.
        /// </summary>
        bool IsSelectStatementSupported { get; }

        string Description
        {
            get;
            set;
        }

        string HelpLink
        {
            get;
        }

        string[] Tags { get; }

        string FaqLink
        {
            get;
        }

        /// <summary>
        /// Tells whether the features of the provider is explicitly documented or not.
        /// If set to false, the provider is still working as usual, but it should not appear in any exchange formats.
        /// </summary>
        bool IsExplicitlyDocumented
        {
            get;
        }

        ConnectionStringValidation ConnectionStringValidation
        {
            get;
        }

        /// <summary>
        /// Extra capabilities above ADO.NET.
        /// </summary>
        IEnumerable<string> ProvidedExtendedMetadata
        {
            get;
        }

        /// <summary>
        /// Marks a provider whose entities are only written.
        /// </summary>
        bool IsWriteOnlyEntity
        {
            get;
        }

        /// <summary>
        /// Marks a provider that requires the enterprise edition.
        /// </summary>
        bool IsEnterpriseOnly
        {
            get;
        }

        /// <summary>
        /// Returns false for a mode the provider cannot handle, as with KeepBoth.
        /// </summary>
        bool SupportsConflictResolution(ConflictResolutionMode conflictResolution);
    }
}
