/*
 * Describes a data provider to the rest of the system: its invariant name, description, links,
 * tags, capability flags, how its connection strings are validated and which extended metadata it
 * offers. Two constructors fill the same properties. The second one derives
 * ProvidedExtendedMetadata from a single JSON-schema flag and always uses ReadOneRecord
 * validation. Equality and hashing rest on InvariantName alone, and SupportsConflictResolution
 * reads the private KeepBoth flag.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.Data.Synchronization.Common
{
    public class ProviderDefinition : IProviderDefinition
    {
        /// <summary>
        /// Not exposed as a property; only SupportsConflictResolution reads it.
        /// </summary>
        private readonly bool _supportsKeepBoth;

        public string InvariantName
        {
            get;
        }

        public bool IsSelectStatementSupported
        {
            get;
        }

        public string Description
        {
            get;
            set;
        }

        public string HelpLink
        {
            get;
        }

        public string FaqLink
        {
            get;
        }

        public string[] Tags
        {
            get;
        }

        public bool IsEnterpriseOnly
        {
            get;
        }

        public bool IsExplicitlyDocumented
        {
            get;
        }

        public ConnectionStringValidation ConnectionStringValidation
        {
            get;
        }

        public IEnumerable<string> ProvidedExtendedMetadata
        {
            get;
        }

        public bool IsWriteOnlyEntity
        {
            get;
        }

        /// <summary>
        /// Only call this constructor when implementing a provider for Syrilix's integration platform. For third-party providers, use the other constructors.
        /// </summary>
        public ProviderDefinition(
            string id,
            string description,
            bool isSelectStatementSupported,
            bool isWriteOnlyEntity,
            bool isEnterpriseOnly,
            bool supportsKeepBoth,
            bool isExplicitlyDocumented,
            string faqLink,
            string helpLink,
            ConnectionStringValidation connectionStringValidation,
            IEnumerable<string> providedExtendedMetadata,
            string[] tags)
        {
            // Every argument is stored exactly as given, so links, tags and metadata may be null.
            _supportsKeepBoth = supportsKeepBoth;
            InvariantName = id;
            Description = description;
            IsEnterpriseOnly = isEnterpriseOnly;
            IsSelectStatementSupported = isSelectStatementSupported;
            IsExplicitlyDocumented = isExplicitlyDocumented;
            FaqLink = faqLink;
            HelpLink = helpLink;
            ConnectionStringValidation = connectionStringValidation;
            ProvidedExtendedMetadata = providedExtendedMetadata;
            IsWriteOnlyEntity = isWriteOnlyEntity;
            Tags = tags;
        }

        public ProviderDefinition(
            string id,
            string description,
            bool isSelectStatementSupported,
            bool isWriteOnlyEntity,
            bool isEnterpriseOnly,
            bool supportsKeepBoth,
            bool supportsJsonSchema,
            bool isExplicitlyDocumented,
            string faqLink,
            string helpLink,
            string[] tags)
        {
            InvariantName = id;
            Description = description;
            IsSelectStatementSupported = isSelectStatementSupported;
            IsWriteOnlyEntity = isWriteOnlyEntity;
            IsEnterpriseOnly = isEnterpriseOnly;
            _supportsKeepBoth = supportsKeepBoth;
            // Example: a true supportsJsonSchema gives the list ["JsonSchema"] and a false one
            // gives an empty list, so this overload never leaves the metadata null.
            ProvidedExtendedMetadata = supportsJsonSchema ? new List<string> { "JsonSchema" } : new List<string>();
            HelpLink = helpLink;
            FaqLink = faqLink;
            IsExplicitlyDocumented = isExplicitlyDocumented;
            Tags = tags;
            // This value is fixed because this overload takes no validation argument.
            ConnectionStringValidation = ConnectionStringValidation.ReadOneRecord;
        }

        /// <summary>
        /// A null InvariantName hashes to 0.
        /// </summary>
        public override int GetHashCode() => InvariantName?.GetHashCode() ?? 0;

        public override bool Equals(object obj)
        {
            // Any IProviderDefinition can compare equal, not only this class.
            var otherProvider = obj as IProviderDefinition;

            if (otherProvider == null)
                return false;

            // This instance's InvariantName must be non-null here; a null name on the other side
            // yields false. Example: "System.Data.SqlClient" equals "system.data.sqlclient".
            return InvariantName.Equals(otherProvider.InvariantName, StringComparison.InvariantCultureIgnoreCase);
        }

        public override string ToString() => InvariantName;

        /// <summary>
        /// Only KeepBoth depends on the provider, and every other mode returns true. Example:
        /// KeepBoth returns false when the provider was built with supportsKeepBoth false.
        /// </summary>
        public bool SupportsConflictResolution(ConflictResolutionMode conflictResolution) => conflictResolution != ConflictResolutionMode.KeepBoth || _supportsKeepBoth;
    }
}
