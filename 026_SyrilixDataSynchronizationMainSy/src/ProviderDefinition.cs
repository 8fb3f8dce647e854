/*
 * Holds the fixed capabilities and documentation links of one data provider. The constructor sets
 * them once, and only Description stays publicly settable afterwards. Identity rests on
 * InvariantName alone: equality and hashing both compare it ignoring case under the invariant
 * culture, so names differing only in case match in sets and dictionaries. Conflict-resolution
 * support comes from one stored flag.
 */
using System;
using System.Collections.Generic;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.MainSystem
{
    public class ProviderDefinition : IProviderDefinition
    {
        /// <summary>
        /// Kept private and read only by SupportsConflictResolution, which consults it for the
        /// KeepBoth mode alone.
        /// </summary>
        private readonly bool _supportsKeepBoth;

        public override int GetHashCode()
        {
            // Uses the same case-insensitive comparison as Equals so equal definitions share a
            // hash; a null name hashes to 0.
            return InvariantName == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(InvariantName);
        }

        public ProviderDefinition(
            string invariantName, string description, bool isSelectStatementSupported, 
            bool isAutoIncrementSupported, bool supportsKeepBoth, bool isExplicitlyDocumented, 
            string faqLink, string helpLink, ConnectionStringValidation connectionStringValidation,
            IEnumerable<string> providedExtendedMetadata, bool isWriteOnlyEntity)
        {
            _supportsKeepBoth = supportsKeepBoth;
            InvariantName = invariantName;
            Description = description;
            IsSelectStatementSupported = isSelectStatementSupported;
            IsAutoIncrementSupported = isAutoIncrementSupported;
            IsExplicitlyDocumented = isExplicitlyDocumented;
            FaqLink = faqLink;
            HelpLink = helpLink;
            ConnectionStringValidation = connectionStringValidation;
            ProvidedExtendedMetadata = providedExtendedMetadata;
            IsWriteOnlyEntity = isWriteOnlyEntity;
        }

        public string DisplayName { get; private set; }
        public string InvariantName { get; }

        public bool IsSelectStatementSupported { get; private set; }
        public string Description { get; set; }
        public string HelpLink { get; private set; }
        public string FaqLink { get; private set; }
        public bool IsAutoIncrementSupported { get; private set; }
        public bool IsExplicitlyDocumented { get; private set; }
        public ConnectionStringValidation ConnectionStringValidation { get; private set; }
        public IEnumerable<string> ProvidedExtendedMetadata { get; private set; }
        public bool IsWriteOnlyEntity { get; private set; }
        /// <summary>
        /// An empty array that no member of this class assigns.
        /// </summary>
        public string[] Tags { get; } = new string[0];
        public bool IsEnterpriseOnly { get; private set; }

        public bool SupportsConflictResolution(ConflictResolutionMode conflictResolution)
        {
            // Every mode other than KeepBoth is accepted; KeepBoth passes only when the
            // constructor flag was true, so KeepBoth with supportsKeepBoth false returns false.
            return (conflictResolution != ConflictResolutionMode.KeepBoth || _supportsKeepBoth);
        }

        public override bool Equals(object obj)
        {
            // Accepts any IProviderDefinition, not only this class, so another implementation with
            // the same name compares equal from this side.
            IProviderDefinition other = obj as IProviderDefinition;
            if (other == null)
                return false;

            return InvariantName.Equals(other.InvariantName, StringComparison.InvariantCultureIgnoreCase);
        }

        public override string ToString()
        {
            return InvariantName;
        }
    }
}
